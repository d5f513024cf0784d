using UnityEngine;

/// <summary>
/// The run: its score, its clock and the camera's look, shown through the in-game HUD. The clock starts at
/// startTime seconds and counts down while the runner runs; at 0 the run ends and gameOverPanel comes in.
/// </summary>
public class TdRunnerGame : MonoBehaviour
{
	static TdRunnerGame Instance;
	
	public int startTime = 60;
	public float trackLength = 450;
	public SmoothLookAt cameraLook;
	public string gameOverPanel = "Panel Game Over";
	
	int _score;
	float _time;
	bool _over;
	Vector3 _start;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		_time = startTime;
		_start = TdRunner.CurrentPos;
		GameMenuManager.SetScore( 0 );
		GameMenuManager.SetTime( startTime );
		GameMenuManager.SetZoin( ServiceManager.GetCoins() );
		GameMenuManager.SetProgress( 0 );
	}
	
	void Update()
	{
		if( _over || !TdRunner.Running ) return;
		_time -= Time.deltaTime;
		GameMenuManager.SetProgress( Vector3.Distance( _start, TdRunner.CurrentPos ) / trackLength );
		if( _time <= 0 )
		{
			_time = 0;
			_over = true;
			TdRunner.EndRun();
			GameMenuManager.BringOutGameHUD();
			GameMenuManager.BringIn( gameOverPanel );
		}
		GameMenuManager.SetTime( Mathf.FloorToInt( _time ) );
	}
	
	/// <summary>
	/// The callers that pass bonus true show their own bonus message.
	/// </summary>
	public static void AddScore( int points, bool bonus )
	{
		Instance._score += points;
		GameMenuManager.SetScore( Instance._score );
	}
	
	public static void AddTime( int seconds, bool bonus )
	{
		Instance._time += seconds;
		GameMenuManager.SetTime( Mathf.FloorToInt( Instance._time ) );
	}
	
	/// <summary>
	/// Coins go to the player's account at once.
	/// </summary>
	public static void AddCoin( int coins )
	{
		ServiceManager.UpdateCoins( coins );
		GameMenuManager.SetZoin( ServiceManager.GetCoins() );
	}
	
	public static void EnableSmoothLookFollow( bool on )
	{
		Instance.cameraLook.smooth = on;
	}
	
	public static void SetCameraLookAt( Transform target )
	{
		Instance.cameraLook.target = target;
	}
}
