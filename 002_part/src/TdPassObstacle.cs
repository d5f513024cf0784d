/*
 * A laser door that the runner opens by passing the ball to a teammate. On the ready trigger it
 * activates the friend, animates the lasers and slides the doors and beam into place. The friend
 * calls HideLaser when it receives the pass, which sets Opened. The overridden CheckStrike hits
 * and slows the runner only while neither Opened nor a pass has happened.
 */
using UnityEngine;

public class TdPassObstacle : TdObstacle
{
	public GameObject[] lasers;
	public TdFriend friend;
	public GameObject laserBeam;
	
	public GameObject[] doors;
	public bool Opened = false;
	public float slowDown = 0.25f;
	
	public AudioSource sFX;
	
	public override void ResetGame()
	{
		Opened = false;
		base.ResetGame();
		friend.ResetGame();
	}
	
	void AnimLasers()
	{
		laserBeam.SetActive(true);
		for( int i = 0; i < lasers.Length; i++ )
		{
			lasers[i].animation.Play();
		}
		if(sFX)
			sFX.PlayDelayed(0.5f);
		
		// Both doors and the beam move after a 0.5 s delay, matching the delayed sound.
		iTween.MoveTo(doors[0], iTween.Hash("z", 3.5f, "time", 0.5f, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(doors[1], iTween.Hash("z", 4f, "time", 0.5f, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(laserBeam, iTween.Hash("x", 0f, "time", 0.25f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
	}
	
	protected override void HitStage( Stage st )
	{
		// Base HitStage still runs, so the strike check starts repeating; this switch only adds
		// the ready behaviour.
		if( _stage == st || _effectApplied ) return;
		base.HitStage(st);
		switch( _stage )
		{
			case Stage.Readied:
				if(!PlayerPrefs.HasKey("TdTutorialTap"))
				{
					TdHUD.BringInTapTutorial( "Panel Tutorial Tap",friend.hands);
					PlayerPrefs.SetInt("TdTutorialTap",1);
				}
				friend.BecomeActive();
				AnimLasers();
				break;
			case Stage.Finished:
				break;
		}
	}
	
	public void HideLaser()
	{
		Opened = true;
		iTween.MoveTo(laserBeam, iTween.Hash("x", 4f, "time", 0.2f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.linear));
	}
	
	protected override void CheckStrike()
	{
		// On a hit, the friend's collider is turned off so a late pass cannot open the gate. A
		// slowDown of 0.25 gives a speed factor of 0.75.
		if( !Opened && !friend.BallPassed() && !_effectApplied )
		{
			friend.ResetGame();
			_effectApplied = true;
			TdRunner.ApplySlowdown( 1f - slowDown );
			TdRunner.Hit( damage, "center" );
			CancelInvoke("CheckStrike");
		}
	}
}
