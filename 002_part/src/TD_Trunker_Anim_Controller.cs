using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a trunker's states and reports throw, shot and catch moments as one-frame flags.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TD_Trunker_Anim_Controller : MonoBehaviour {

	public int			stateToRequest;
	public float		animSpeed = 1.0f;
	
	private Animator anim;						// player animator
	private AnimatorStateInfo currentBaseState;
	
	// ball throw control variables
	private bool 	ballThrowTriggered;		// boolean to tell when the ball has been thrown by the mecanim
	public bool 		ballThrown;
	
	// ball catch control variables
	private bool 	ballCatchTriggered;		// boolean to tell when the ball has been caught by the mecanim
	public bool 		ballCaught;
	
	// ball shoot control variables
	private bool 	ballShootTriggered;		// boolean to tell when the ball has been shooted by the mecanim
	public bool 		ballShot;
	
	
	//states
	
	private static int Run = Animator.StringToHash("Base Layer.Run");
	private static int Walk = Animator.StringToHash("Base Layer.Walk");

	private static int Idle = Animator.StringToHash("Base Layer.Idle");
	private static int Celebrate = Animator.StringToHash("Base Layer.Celebrate");
	private static int Catch = Animator.StringToHash("Base Layer.Catch");
	private static int Throw = Animator.StringToHash("Base Layer.Throw");
	private static int Shoot = Animator.StringToHash("Base Layer.Shoot");
	private static int Dunk = Animator.StringToHash("Base Layer.Dunk");
	
	
	private Dictionary<string, int> animState = new Dictionary<string, int>();
	
	void Start () {

		anim = GetComponent<Animator>();	
		
		// initialize a dictionary for the manual setting of animation states
		animState.Add("Idle", 0);
		animState.Add("Walk", 1);
		animState.Add("Run", 2);
		animState.Add("Celebrate", 3);
		animState.Add("Catch", 4);
		animState.Add("Throw", 5);
		animState.Add("Shoot", 6);
		animState.Add("Dunk", 7);
		
		
	}
	
	
	void FixedUpdate () {
		
		anim.SetInteger("RequestedState",stateToRequest);
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);														
																														
		// These states play once. Once the animator is inside one, the request falls back to Idle
		// (0).
		if(currentBaseState.nameHash == Shoot ||
		   currentBaseState.nameHash == Throw ||
		   currentBaseState.nameHash == Catch ||
		   currentBaseState.nameHash == Dunk ||
		   currentBaseState.nameHash == Celebrate  ){
			
			stateToRequest = 0;
		}
		
	}
	
	void Update () {
		// Each flag is true for one frame. The latch holds it off until the animator leaves the
		// matching state. Thresholds are 0.3 for the throw, 0.4 for the shot and 0.25 for the
		// catch.
		if(anim.GetFloat("BallThrown") > 0.3f && ballThrowTriggered == false) {
			ballThrown = true;
			ballThrowTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != Throw)  {
			ballThrowTriggered = false;
	  	}
		
		else{
			ballThrown = false;
		}
		
		if(anim.GetFloat("BallShot") > 0.4f && ballShootTriggered == false) {
			ballShot = true;
			ballShootTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != Shoot)  {
			ballShootTriggered = false;
	  	}
		
		else{
			ballShot = false;
		}
		if(anim.GetFloat("BallCaught") > 0.25f && ballCatchTriggered == false) {
			ballCaught = true;
			Debug.Log("Ball caught = " + ballCaught);
			ballCatchTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != Catch)  {
			ballCatchTriggered = false;
	  	}
		
		else{
			ballCaught = false;
			Debug.Log("Ball caught = " + ballCaught);
		}
	}
	
	void LateUpdate(){
		// anim playback position sometimes drifts after a certain amount of time playing
		// this hard sets the position back immediately after the animation stuff.. works!
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	
	
	public void MecState(string anim2play, float speed) {
		   
		animSpeed = speed;
		

		// An unknown name throws from the dictionary lookup.
		stateToRequest = animState[anim2play];
		
	}
	
	
}
