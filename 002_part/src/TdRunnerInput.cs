using UnityEngine;

/// <summary>
/// The player's input to the runner: keys or swipes left and right dodge, up jumps, down ducks; a tap
/// (space) passes the ball to a friend that is ready for it. While a tutorial holds the runner only the
/// move in tutorialToCheck counts: it takes the tutorial down and the runner runs on with that move.
/// </summary>
public class TdRunnerInput : MonoBehaviour
{
	public static TdRunner.State tutorialToCheck;
	
	public TdFriend[] friends;
	
	void OnEnable()
	{
		FingerGestures.OnSwipe += Swipe;
	}
	
	void OnDisable()
	{
		FingerGestures.OnSwipe -= Swipe;
	}
	
	void Update()
	{
		if( Input.GetKeyDown("a") || Input.GetKeyDown("left") ) Act( TdRunner.State.DodgeLeft );
		if( Input.GetKeyDown("d") || Input.GetKeyDown("right") ) Act( TdRunner.State.DodgeRight );
		if( Input.GetKeyDown("w") || Input.GetKeyDown("up") ) Act( TdRunner.State.Jump );
		if( Input.GetKeyDown("s") || Input.GetKeyDown("down") ) Act( TdRunner.State.Duck );
		if( Input.GetKeyDown("space") ) Tap();
	}
	
	void Swipe( Vector2 start, FingerGestures.SwipeDirection direction, float velocity )
	{
		switch( direction )
		{
		case FingerGestures.SwipeDirection.Left: Act( TdRunner.State.DodgeLeft ); break;
		case FingerGestures.SwipeDirection.Right: Act( TdRunner.State.DodgeRight ); break;
		case FingerGestures.SwipeDirection.Up: Act( TdRunner.State.Jump ); break;
		case FingerGestures.SwipeDirection.Down: Act( TdRunner.State.Duck ); break;
		}
	}
	
	void Act( TdRunner.State move )
	{
		if( TdRunner.Paused ) return;
		if( TdRunner.Waiting )
		{
			if( move != tutorialToCheck ) return;
			TdHUD.DismissTutorial();
			TdRunner.Resume();
		}
		TdRunner.Move( move );
	}
	
	/// <summary>
	/// A friend takes a pass once it is active and its collider is on (a second after it activates).
	/// </summary>
	void Tap()
	{
		if( TdRunner.Paused ) return;
		for( int i = 0; i < friends.Length; i++ )
		{
			if( friends[i].gameObject.activeInHierarchy && friends[i].ColliderObject.enabled )
			{
				friends[i].RecievePass();
				TdHUD.DismissTutorial();
			}
		}
	}
}
