/*
 * A dunk obstacle built around the Ramptilian animation. A controlled jump in the alternate
 * position tweens the runner to the target, plays the score effect 0.6 s later and returns control
 * 1.2 s after the trigger. HitStage replaces the base logic, so a miss neither hits nor scores
 * here.
 */
using UnityEngine;

public class TdRamp : TdObstacle
{
	public TD_Ramptilian_Anim_Controller ramp;
	public GameObject lookAt;
	public Transform target;
	public Transform start;
	public Transform JumpPad;
	public float dunkHeight = 25;
	public float dunkDistance = 0.6f;
	GameObject _main, _body;
	bool _dunked = false;
	public TdRampHit HitController;
	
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
		_cameraReset = false;
	}
	
	protected override void HitStage(Stage st)
	{
		// _dunked freezes the stages after a dunk until ResetGame.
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
				
				if( requiredAction == TdRunner.State.Controlled && TdRunner.isInCorrectPosition(altAction) )
				{
					audio.PlayOneShot( SoundClips[1] );
					// The score effect runs 0.6 s after the strike, while the leap tween is still
					// moving.
					Invoke("RamptilianDunk", 0.6f);
					// Setting Ignore stops the TdRampHit mouth reaction if its strike stage has
					// not run yet.
					HitController.Ignore = true;
					_dunked = true;
					TdRunnerGame.AddScore( score, false );
					if( message != string.Empty ) TdHUD.BonusMessage(message);
					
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
	
	void Leap()
	{
		Debug.Log( "Leap" );
		// The tween starts 0.2 s late and lands at 1.0 s, before control is released at 1.2 s.
		iTween.MoveTo (_main, iTween.Hash ("position", target.position, "time", 0.8f, "islocal", false, "easetype", easeType,"delay", 0.2, "name", "RampLeap"));
		if(lookAt != null)
		{
			TdRunnerGame.EnableSmoothLookFollow(false);
			TdRunnerGame.SetCameraLookAt(lookAt.transform);
		}
	}
	
	void Update()
	{
		if(_dunked && Time.time - _triggerTime >= 1.2f && !_cameraReset)
		{
			_cameraReset = true;
			EndLeapHelper();
		}
	}
	
	void RamptilianDunk()
	{
		if(HoopScoreTxt != null) HoopScoreTxt.Text = "1";
		
		TdHUD.DunkingBall = true;
		TdRunnerGame.AddTime(4, true);
		
		audio.PlayOneShot(SoundClips[0]);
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
		
	void OpenMouth()
	{
		ramp.MecState("Open");
	}
	
	void CloseMouth()
	{
		ramp.MecState("Close");
	}
}
