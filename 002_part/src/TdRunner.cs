using UnityEngine;

/// <summary>
/// The runner. It runs forward at speed while running, and on the player's input it changes lane (three
/// lanes at x = -1, 0 and 1 of its avatar), jumps over or ducks. Obstacles, power-ups, friends and the
/// avatar's animator reach it through the static API over Instance. It is also the in-game HUD's player
/// (GameMenuManager.PlayerRef), which pauses and resumes it.
/// </summary>
public class TdRunner : MonoBehaviour
{
	/// <summary>
	/// What the runner is doing: running, one of the moves, or Controlled while a dunk carries it.
	/// </summary>
	public enum State
	{
		Run,
		Duck,
		Jump,
		DodgeLeft,
		DodgeRight,
		Controlled,
	}
	
	public enum TrackPosition
	{
		Left,
		Center,
		Right,
	}
	
	public static TdRunner Instance;
	public static State CurrentState;
	public static int Health;
	public static int BaseHealth;
	public static float BasePower;
	public static float DodgeTime;
	public static float DodgeTimeEllapsed;
	public static TrackPosition TrackPos;
	public static TrackPosition TrackPosGoTo;
	
	public float speed = 10;
	public float acceleration = 2;
	public int baseHealth = 100;
	public float dodgeTime = 0.2f;
	public float startDelay = 1;
	public float boostTime = 5;
	public float boostSpeed = 1.5f;
	
	public TD_Avatar_Anim_Controller avatar;
	public GameObject ball;
	public Transform cameraTarget;
	public AudioClip[] pickUpSounds;
	public AudioSource excitedSound;
	public ParticleSystem sphereHitEffect;
	
	float _speed;
	float _boostEnd = -1;
	bool _running, _stopped, _paused;
	Vector3 _ballHome, _controlStart;
	float _angle, _angleFrom, _angleTo, _turnTime, _turnEllapsed;
	
	public static Vector3 CurrentPos
	{
		get { return Instance.transform.position; }
	}
	
	/// <summary>
	/// True while the run goes on: not before the start, not while a tutorial holds the runner, not after
	/// the end.
	/// </summary>
	internal static bool Running
	{
		get { return Instance._running; }
	}
	
	internal static bool Waiting
	{
		get { return Instance._stopped; }
	}
	
	internal static bool Paused
	{
		get { return Instance._paused; }
	}
	
	void Awake()
	{
		Instance = this;
		GameMenuManager.PlayerRef = gameObject;
		CurrentState = State.Run;
		BaseHealth = baseHealth;
		Health = BaseHealth;
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		BasePower = a == null ? 0 : (float)a.AttributeMatrix.Power.GetValueOrDefault();
		DodgeTime = dodgeTime;
		DodgeTimeEllapsed = 0;
		TrackPos = TrackPosition.Center;
		TrackPosGoTo = TrackPosition.Center;
		_speed = speed;
		_ballHome = ball.transform.localPosition;
	}
	
	void Start()
	{
		GameMenuManager.SetHealth( Health );
		Invoke( "StartRunning", startDelay );
	}
	
	void StartRunning()
	{
		_running = true;
		_stopped = false;
		avatar.MecState( "Dribble", 1 );
	}
	
	void Update()
	{
		if( _running && CurrentState != State.Controlled )
		{
			// Speed lost to a slowdown comes back at acceleration units a second, each second.
			_speed = Mathf.Min( _speed + acceleration * Time.deltaTime, speed );
			transform.position += transform.forward * Speed() * Time.deltaTime;
		}
		// A lane change takes DodgeTime; the avatar's animator places it between the lanes meanwhile.
		if( TrackPos != TrackPosGoTo )
		{
			DodgeTimeEllapsed += Time.deltaTime;
			if( DodgeTimeEllapsed >= DodgeTime )
			{
				TrackPos = TrackPosGoTo;
				DodgeTimeEllapsed = 0;
			}
		}
		if( _angle != _angleTo )
		{
			_turnEllapsed += Time.deltaTime;
			_angle = _turnEllapsed >= _turnTime ? _angleTo : Mathf.Lerp( _angleFrom, _angleTo, _turnEllapsed / _turnTime );
			avatar.transform.localRotation = Quaternion.Euler( 0, _angle, 0 );
		}
	}
	
	float Speed()
	{
		return HasSpeedBoost() ? _speed * boostSpeed : _speed;
	}
	
	/// <summary>
	/// A move starts only from a plain run. A dodge also needs a lane on that side and the last lane change
	/// done; a jump or duck may start while the lane still changes.
	/// </summary>
	internal static bool Move( State move )
	{
		if( !Instance._running || CurrentState != State.Run ) return false;
		string anim;
		if( move == State.DodgeLeft || move == State.DodgeRight )
		{
			int lane = (int)TrackPos + ( move == State.DodgeLeft ? -1 : 1 );
			if( TrackPos != TrackPosGoTo || lane < 0 || lane > 2 ) return false;
			TrackPosGoTo = (TrackPosition)lane;
			DodgeTimeEllapsed = 0;
			anim = move == State.DodgeLeft ? "DodgeLF" : "DodgeRT";
		}
		else if( move == State.Jump ) anim = "JumpOver";
		else if( move == State.Duck ) anim = "Duck";
		else return false;
		CurrentState = move;
		// The animator calls DodgeComplete when the move has played, while condition is "Dodge".
		Instance.avatar.condition = "Dodge";
		Instance.avatar.MecState( anim, 1 );
		return true;
	}
	
	public static void DodgeComplete()
	{
		if( CurrentState != State.Controlled ) CurrentState = State.Run;
	}
	
	/// <summary>
	/// Dodges count from the start of the lane change: in or heading to that side's lane. Other moves count
	/// while the runner does them.
	/// </summary>
	public static bool isInCorrectPosition( State action )
	{
		if( action == State.DodgeLeft ) return TrackPos == TrackPosition.Left || TrackPosGoTo == TrackPosition.Left;
		if( action == State.DodgeRight ) return TrackPos == TrackPosition.Right || TrackPosGoTo == TrackPosition.Right;
		return CurrentState == action;
	}
	
	/// <summary>
	/// Holds the runner until TdRunnerInput sees the input a tutorial waits for and calls Resume.
	/// </summary>
	public static void StopRunning()
	{
		Instance._running = false;
		Instance._stopped = true;
		Instance.avatar.MecState( "Idle", 1 );
	}
	
	internal static void Resume()
	{
		Instance.StartRunning();
	}
	
	/// <summary>
	/// The run is over: the runner halts and its avatar idles.
	/// </summary>
	internal static void EndRun()
	{
		Instance._running = false;
		Instance.avatar.ForceIdleState();
	}
	
	/// <summary>
	/// A hit also takes down a tutorial left up, as the tap tutorial is when the pass is missed.
	/// </summary>
	public static void Hit( int damage, string hitLocation )
	{
		Health -= damage;
		TdHUD.DismissTutorial();
		GameMenuManager.SetHealth( Health, true );
	}
	
	public static void AddHealth( int amount, bool punch )
	{
		Health += amount;
		if( Health > BaseHealth ) Health = BaseHealth;
		GameMenuManager.SetHealth( Health, punch );
	}
	
	/// <summary>
	/// Scales the current speed; it comes back to full speed over time.
	/// </summary>
	public static void ApplySlowdown( float factor )
	{
		Instance._speed *= factor;
	}
	
	public static void ApplySpeedBoost()
	{
		Instance._boostEnd = Time.time + Instance.boostTime;
	}
	
	public static bool HasSpeedBoost()
	{
		return Time.time < Instance._boostEnd;
	}
	
	/// <summary>
	/// A dunk takes the runner over: main is the runner, moved to the hoop by the caller, body its avatar.
	/// </summary>
	public static void AssumeControl( out GameObject main, out GameObject body )
	{
		CurrentState = State.Controlled;
		Instance._controlStart = Instance.transform.position;
		main = Instance.gameObject;
		body = Instance.avatar.gameObject;
	}
	
	/// <summary>
	/// The runner lands back on the track where the dunk carried it, and runs on.
	/// </summary>
	public static void ReleaseControl()
	{
		CurrentState = State.Run;
		Vector3 p = Instance.transform.position;
		Instance.transform.position = new Vector3( Instance._controlStart.x, Instance._controlStart.y, p.z );
	}
	
	/// <summary>
	/// The simple dunk is asked for through the animator's condition, which requests it until it plays;
	/// any other dunk action is requested by name. The dunk is made, so its tutorial comes down.
	/// </summary>
	public static void ShowDunk( State state, string avatarAction, Vector3 targetLocalPosition )
	{
		CurrentState = state;
		TdHUD.DismissTutorial();
		if( avatarAction == "JumpDunkSimple" ) Instance.avatar.condition = avatarAction;
		else Instance.avatar.MecState( avatarAction, 1 );
	}
	
	/// <summary>
	/// Turns the avatar to angle (degrees about y) over time seconds.
	/// </summary>
	public static void OrientBodyTo( float angle, float time )
	{
		Instance._angleFrom = Instance._angle;
		Instance._angleTo = angle;
		Instance._turnTime = time;
		Instance._turnEllapsed = 0;
	}
	
	/// <summary>
	/// The ball leaves the runner's hand; the friend that asked for it moves it.
	/// </summary>
	public static GameObject PassBall( string side )
	{
		Instance.ball.transform.parent = null;
		return Instance.ball;
	}
	
	public static void ReturnBall( GameObject ball, string side )
	{
		ball.transform.parent = Instance.avatar.transform;
		ball.transform.localPosition = Instance._ballHome;
		ball.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Where the ball in the runner's hand will be after secondsAhead at the present speed.
	/// </summary>
	public static Vector3 GetReturnBallTarget( float secondsAhead )
	{
		Vector3 hand = Instance.avatar.transform.TransformPoint( Instance._ballHome );
		return hand + Instance.transform.forward * Instance.Speed() * secondsAhead;
	}
	
	public static void SetAvatarAnimation( string state, float speed )
	{
		Instance.avatar.MecState( state, speed );
	}
	
	public static void PlayPickUp( int index )
	{
		Instance.audio.PlayOneShot( Instance.pickUpSounds[index] );
	}
	
	public static void PlayExcitedSound( float delay )
	{
		Instance.excitedSound.PlayDelayed( delay );
	}
	
	public static void playSphereHitEffect()
	{
		Instance.sphereHitEffect.Play();
	}
	
	public static void ResetCameraLookAt()
	{
		TdRunnerGame.EnableSmoothLookFollow( true );
		TdRunnerGame.SetCameraLookAt( Instance.cameraTarget );
	}
	
	// The in-game HUD pauses the game (time scale 0) and tells its player; resuming is the player's part.
	void ClosePausePanel()
	{
		_paused = true;
		avatar.PauseItween();
	}
	
	void UnPause()
	{
		GUI_UnPause();
	}
	
	void GUI_UnPause()
	{
		Time.timeScale = 1;
		_paused = false;
		avatar.ResumeItween();
	}
}
