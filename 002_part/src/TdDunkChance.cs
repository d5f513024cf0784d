/*
 * Scores a controlled dunk. When the runner reaches the strike trigger in the alternate position,
 * the obstacle takes over the runner's body and tweens it to the hoop target. After fixed delays
 * it plays the hoop effect and then hands control back. HitStage replaces the base logic entirely,
 * so this obstacle runs no periodic strike check and gives no finish scoring. Update drives the
 * timed follow-ups from _triggerTime.
 */
using UnityEngine;

public class TdDunkChance : TdObstacle
{
	public GameObject lookAt;
	public Transform target;
	public Transform start;
	public Transform JumpPad;
	public float dunkHeight = 25;
	public float dunkDistance = 0.6f;
	GameObject _main, _body;
	bool _dunked = false;
	bool _dunkedCall = false;
	float _triggerTime;
	bool _cameraReset;

	public float time = 1;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public float delay = .1f;
	
	public SpriteText HoopScoreTxt;
	public AudioClip[] SoundClips;
	
	public override void ResetGame()
	{
		base.ResetGame();
		_dunked = false;
		_dunkedCall = false;
		_cameraReset = false;
	}
	
	protected override void HitStage(Stage st)
	{
		// Once _dunked is set, every later stage is ignored, including Finished, so the tutorial
		// is not dismissed after a successful dunk.
		if( _stage == st || _dunked ) return;
		_stage = st;
		switch( _stage )
		{
			case Stage.Readied:
				if(!PlayerPrefs.HasKey("TdTutorialDunk"))
				{
					TdHUD.BringInDunkTutorial( "Panel Tutorial Dunk",JumpPad);
					PlayerPrefs.SetInt("TdTutorialDunk",1);
				}
				break;
			case Stage.Striking:
				
				
				// This only fires when the obstacle's requiredAction is Controlled, and altAction
				// is the position the runner must be in at the strike trigger. A miss does nothing
				// here: no hit and no score.
				if( requiredAction == TdRunner.State.Controlled && TdRunner.isInCorrectPosition(altAction) )
				{
					Debug.Log("TdDunkChance "+requiredAction+" "+TdRunner.CurrentState);
					_dunked = true;
					TdRunnerGame.AddScore( score, false );
					if( message != string.Empty ) TdHUD.BonusMessage(message);
					audio.PlayOneShot( SoundClips[1] );
					// AssumeControl hands back the runner objects. _main is what Leap tweens, and
					// control is released again from Update.
					TdRunner.AssumeControl( out _main, out _body );
					_triggerTime = Time.time;
					Leap();
					TdRunner.ShowDunk( TdRunner.State.Controlled, avatarAction, target.localPosition );
				}
				break;
			case Stage.Finished:
				TdHUD.DismissTutorial();
				break;
		}
	}
	
	void Update()
	{
		// After the dunk, the effect plays at 0.9 s and control and camera are released at 1.2 s.
		// The release check runs first, so if one frame jumps past 1.2 s before the 0.9 s check
		// ever passed, PlayEffect is skipped because _cameraReset is already true.
		if(_dunked && Time.time - _triggerTime >= 1.2f && !_cameraReset)
		{
			_cameraReset = true;
			EndLeapHelper();
		}
		
		if( _dunked && Time.time - _triggerTime >= 0.9f && !_cameraReset && !_dunkedCall)
		{
			_dunkedCall = true;
			PlayEffect();
		}
	}
	
	void Leap()
	{
		Debug.Log( "Leap" );
		// The tween lasts 0.8 s, so the runner reaches the target before the effect at 0.9 s.
		iTween.MoveTo (_main, iTween.Hash ("position", target.position, "time", 0.8f, "islocal", false, "easetype", easeType, "name", "DunkLeap"));
		if(lookAt != null)
		{
			TdRunnerGame.EnableSmoothLookFollow(false);
			TdRunnerGame.SetCameraLookAt(lookAt.transform);
		}
	}
	
	void EndLeap()
	{
		Debug.Log( "EndLeap" );
	}	
	
	void EndLeapHelper()
	{	
		TdRunner.ReleaseControl();
		TdRunner.ResetCameraLookAt();	
	}
		
	void PlayEffect()
	{
		if(HoopScoreTxt != null) HoopScoreTxt.Text = "1";		
		TdHUD.DunkingBall = true;
		TdRunnerGame.AddTime(4, true);
		audio.PlayOneShot(SoundClips[0]);
	}
	void EndCamLookAt()
	{
	}
}
