/*
 * Drives a blocker's Animator through an integer RequestedState parameter: MecState turns a state
 * name into its number, FixedUpdate hands that number to the animator each physics step, and once
 * the base layer leaves Idle the request drops back to 0, so each requested move plays once before
 * the blocker returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class TD_Blocker_Anim_Controller : MonoBehaviour {

	public int			stateToRequest;
	public float		animSpeed = 1.0f;
	
	private Animator anim;						// player animator
	private AnimatorStateInfo currentBaseState;
	
	// ball throw control variables
	private bool 	ballThrowTriggered;		// boolean to tell when the ball has been thrown by the mecanim
	public bool 		ballThrown;
	
	//states
	
	private static int Idle = Animator.StringToHash("Base Layer.Idle");
	private static int LeftHigh = Animator.StringToHash("Base Layer.LeftHigh");
	private static int LeftLow = Animator.StringToHash("Base Layer.LeftLow");
	private static int RightHigh = Animator.StringToHash("Base Layer.RightHigh");
	private static int RightLow = Animator.StringToHash("Base Layer.RightLow");
	private static int FrontHigh = Animator.StringToHash("Base Layer.FrontHigh");
	private static int FrontLow = Animator.StringToHash("Base Layer.FrontLow");
	private static int StepOn = Animator.StringToHash("Base Layer.StepOn");
	
	
	private Dictionary<string, int> animState = new Dictionary<string, int>();
	
	void Start () {

		anim = GetComponent<Animator>();	
		
		// initialize a dictionary for the manual setting of animation states
		animState.Add("Idle", 0);
		animState.Add("LeftHigh", 1);
		animState.Add("LeftLow", 2);
		animState.Add("RightHigh", 3);
		animState.Add("RightLow", 4);
		animState.Add("FrontHigh", 5);
		animState.Add("FrontLow", 6);
		animState.Add("StepOn", 7);
		
	}
	
	
	void FixedUpdate () {
		
		anim.SetInteger("RequestedState",stateToRequest);
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);														
		
		// Pins the blocker at its parent's origin every step so the animation cannot shift it.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		if(currentBaseState.nameHash != Idle ){
			
			stateToRequest = 0;
		}
		
	}
	
	
	public void MecState(string anim2play, float speed) {
		   
		animSpeed = speed;
		
		// Names missing from the table, including any sent before Start fills it, leave the
		// request unchanged, though animSpeed is still stored.
		if(animState.ContainsKey(anim2play)){
			stateToRequest = animState[anim2play];
		}
		
		
	}
	
	
}
