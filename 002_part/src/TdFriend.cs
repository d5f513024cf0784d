/*
 * A teammate that catches and returns the ball. BecomeActive starts its animation and arms its
 * collider, and RecievePass takes the ball from the runner and tweens it to the hands. BallCaught
 * parents the ball and schedules ReturnPass, which tweens it back, and CompleteReturn gives it to
 * the runner. _ball is held only between pass and return, while _passed records for the owning
 * TdPassObstacle that a pass happened. A speed boost doubles the pass speed, skips the catch wait
 * and speeds up the return.
 */
using UnityEngine;

public class TdFriend : MonoBehaviour
{
	public Transform hands;
	public string Side;
	public Collider ColliderObject;
	public TdPassObstacle Obstacle;
	public SmoothLookAt RobotLookAt;
	
	public GameObject RobotArm;
	public GameObject hitEffect;
	GameObject _ball;
	bool _passed;
	
	public float passSpeed = 12;
	
	public void BecomeActive()
	{
		// Every clip of the legacy animation plays at triple speed.
		foreach( AnimationState s in animation )
		{
			s.speed = 3;	
		}
		animation.Play();
		// The collider is switched on one second later and off again by ResetGame. _passed is
		// cleared so a new pass can be received.
		Invoke ("EnableCollider",1);
		_passed = false;
	}
	
	void EnableCollider()
	{
		ColliderObject.enabled = true;
	}
	
	public void RecievePass()
	{
		// The call is ignored while a ball is in flight or held, after a pass since BecomeActive,
		// or once the obstacle has already hit the runner.
		if( _ball != null || _passed || Obstacle.IsEffectApplied()) return;
		if(hitEffect != null) hitEffect.SetActive(true);
		
		_ball = TdRunner.PassBall( Side );
		_ball.gameObject.SetActive( true );	
		_passed = true;
		
		if( TdRunner.HasSpeedBoost() )
		{
			// Under a speed boost the ball moves at twice passSpeed.
			iTween.MoveTo( _ball, iTween.Hash("position", hands.position, "speed", passSpeed * 2, "easetype", iTween.EaseType.linear, "delay", 0.0f, "oncomplete", "BallCaught", "oncompletetarget", gameObject ) );
		}
		else
		{
			iTween.MoveTo( _ball, iTween.Hash("position", hands.position, "speed", passSpeed, "easetype", iTween.EaseType.linear, "delay", 0.0f, "oncomplete", "BallCaught", "oncompletetarget", gameObject ) );
		}
		Obstacle.HideLaser();
	}
	
	public void BallCaught()
	{
		Debug.Log("TdFriend: Ball Caught: " + _ball);
		_ball.transform.parent = hands.transform;
		RobotLookAt.enabled = true;
		RobotLookAt.target = TdRunner.Instance.transform;
		// The arm swings 70 degrees after 0.6 s. Without a boost, ReturnPass runs at 0.4 s.
		iTween.RotateAdd( RobotArm, iTween.Hash("x", 70, "time", 0.25f, "delay", 0.6f, "easetype", iTween.EaseType.easeInBack ) );
		if( TdRunner.HasSpeedBoost() )
		{
			ReturnPass();
		}
		else
		{
			Invoke("ReturnPass", 0.4f);
		}
	}
	
	public void ReturnPass()
	{
		Vector3 t = TdRunner.GetReturnBallTarget(0);
		float dist = (t - hands.position).magnitude;
		float time = 1;
		float animTime = 1;
		if( TdRunner.HasSpeedBoost() ) animTime = 0.5f;
		// Side picks the runner's catch animation; any value other than "right" uses the left one.
		if( Side == "right" )
		{
			TdRunner.SetAvatarAnimation("CatchRT", animTime);
		}
		else
		{
			TdRunner.SetAvatarAnimation("CatchLF", animTime);
		}
		_ball.transform.parent = null;
		// With a boost the ball flies at speed 150 to the target for argument 0; otherwise it
		// flies at 80 to the target for argument time, which is 1.
		if( TdRunner.HasSpeedBoost() )
		{
			iTween.MoveTo( _ball, iTween.Hash("position", TdRunner.GetReturnBallTarget(0), "speed", 150f, "delay", 0.0, "easetype", iTween.EaseType.linear, "oncomplete", "CompleteReturn", "oncompletetarget", gameObject ) );
		}
		else
		{
			iTween.MoveTo( _ball, iTween.Hash("position", TdRunner.GetReturnBallTarget(time), "speed", 80f, "delay", 0f, "easetype", iTween.EaseType.linear, "oncomplete", "CompleteReturn", "oncompletetarget", gameObject ) );
		}
	}
	
	public void ResetGame()
	{
		ColliderObject.enabled = false;
	}
	
	void CompleteReturn()
	{
		Debug.Log("TdFriend:Return ball: ");
		TdRunner.ReturnBall(_ball, Side);
		// Clearing _ball still leaves _passed set, so the next RecievePass goes through only after
		// BecomeActive.
		_ball = null;
	}
	
	public bool BallPassed()
	{
		return _passed;
	}
}
