using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the ramp between Close (0) and Open (1). The request is held rather than reset, so the
/// ramp stays in the last state asked for.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TD_Ramptilian_Anim_Controller : MonoBehaviour {

	public int			stateToRequest;
	public float		animSpeed;
	
	private Animator anim;						// player animator
	private AnimatorStateInfo currentBaseState;
	
	//states
	
	private static int Open = Animator.StringToHash("Base Layer.Open");
	private static int Close = Animator.StringToHash("Base Layer.Close");
	
	
	private Dictionary<string, int> animState = new Dictionary<string, int>();
	
	void Start () {

		anim = GetComponent<Animator>();	
		
		// initialize a dictionary for the manual setting of animation states
		animState.Add("Open", 1);
		animState.Add("Close", 0);
		
		
		stateToRequest = 0; // my idle state :/
		animSpeed = 1.0f;
		
	}
	
	
	void FixedUpdate () {
		
		anim.SetInteger("RequestedState",stateToRequest);
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);

	}
	
	void Update () {
	}
		
	void LateUpdate(){
		// anim playback position sometimes drifts after a certain amount of time playing
		// this hard sets the position back immediately after the animation stuff.. works!
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	
	public void MecState(string anim2play) {
		MecState(anim2play, 1.0f);
	}
	
	public void MecState(string anim2play, float speed) {
		   
		animSpeed = speed;
		
		// An unknown name throws from the dictionary lookup.
		stateToRequest = animState[anim2play];
		
	}
	
	
}
