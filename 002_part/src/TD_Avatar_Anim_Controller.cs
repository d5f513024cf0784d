using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the player's Mecanim state machine through the integer RequestedState parameter. It turns
/// animation curve values into one-frame event flags for the game, and places the player across the
/// three lanes and in the air.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TD_Avatar_Anim_Controller : MonoBehaviour {

	/// <summary>
	/// This is written to the animator's RequestedState every FixedUpdate. Values come from the
	/// animState table built in Start, e.g. 0 Dribble, 13 Idle, 22 ForceIdle.
	/// </summary>
	public int				stateToRequest;
	public GameObject		avatar;
	public float			animSpeed;
	
	private Animator anim;						// player animator
	private AnimatorStateInfo currentBaseState;
	private AnimatorStateInfo prevBaseState;
	
	// dunking control variables
	public bool 		startJumpDunk;
	private bool 	jumpTriggered;			// boolean to tell when it's ok to jump for dunk
	
	// rt pass - catch control variables
	public bool 		ballPassedRT;
	private bool 	ballPassTriggeredRT;		// boolean to tell when the ball has been passed by the mecanim
	public bool 		ballCaughtRT;
	private bool 	ballCatchTriggeredRT;		// boolean to tell when the ball has been caught by the mecanim
	
	// lf pass - catch control variables
	public bool 		ballPassedLF;
	private bool 	ballPassTriggeredLF;		// boolean to tell when the ball has been passed by the mecanim
	public bool 		ballCaughtLF;
	private bool 	ballCatchTriggeredLF;		// boolean to tell when the ball has been caught by the mecanim

	// throw control variables
	public bool 		ballThrown;
	private bool 	ballThrowTriggered;		// boolean to tell when the ball has been thrown by the mecanim
	
	// throw return catch control variables
	public bool 		ballCaughtForThrow;
	private bool 	ballCatchForThrowTriggered;		// boolean to tell when the ball has been caught after a throw by the mecanim

	// dunk dunking jump
	public bool jumpDunkBegun;
	private bool jumpDunkTriggered;
	
	private bool killTween = false;	// don't wanna kill tweens unless we need to
	public float jumpDunkSimpleHeight;
	public float jumpDunkHeight;
	public float jumpTrampHeight;
	public Vector3 jumpDunkSimplePosition;
	public GameObject jumpDunkSimpleObject;
	private float floor;
	private float jumpTime;
	private float airAnimTime;
	private float airAnimSpeed;
	public float timeFactor;
	public float speedFactor;
	
	
	//states
	public static int Dribble = Animator.StringToHash("Base Layer.Dribble");
	public static int Run = Animator.StringToHash("Base Layer.Run");
	public static int PassRT = Animator.StringToHash("Base Layer.PassRT");
	public static int PassLF = Animator.StringToHash("Base Layer.PassLF");
	public static int CatchRT = Animator.StringToHash("Base Layer.CatchRT");
	public static int CatchLF = Animator.StringToHash("Base Layer.CatchLF");
	public static int SlideBegin = Animator.StringToHash("Base Layer.SlideBegin");
	public static int Slide = Animator.StringToHash("Base Layer.Slide");
	public static int SlideEnd = Animator.StringToHash("Base Layer.SlideEnd");
	public static int DodgeLF = Animator.StringToHash("Base Layer.DodgeLF");
	public static int DodgeRT = Animator.StringToHash("Base Layer.DodgeRT");
	public static int Duck = Animator.StringToHash("Base Layer.Duck");
	public static int LeanLF = Animator.StringToHash("Base Layer.LeanLF");
	public static int LeanRT = Animator.StringToHash("Base Layer.LeanRT");
	public static int JumpOver = Animator.StringToHash("Base Layer.JumpOver");
	public static int Fall = Animator.StringToHash("Base Layer.Fall");
	public static int Idle= Animator.StringToHash("Base Layer.Idle");
	public static int Shoot = Animator.StringToHash("Base Layer.Shoot");
	public static int JumpTramp = Animator.StringToHash("Base Layer.JumpTramp");
	public static int JumpDunk = Animator.StringToHash("Base Layer.JumpDunk");
	public static int CatchForThrow = Animator.StringToHash("Base Layer.CatchForThrow");
	public static int CatchForThrowLeft = Animator.StringToHash("Base Layer.CatchForThrowLeft");
	public static int Watch= Animator.StringToHash("Base Layer.Watch");
	public static int ForceIdle = Animator.StringToHash("Base Layer.ForceIdle");
	public static int Celebrate = Animator.StringToHash("Base Layer.Celebrate");
	public static int JumpDunkSimple = Animator.StringToHash("Base Layer.JumpDunkSimple");
	
	public bool troubleShoot = false;
	
	public int GetCurrentState(){
		return currentBaseState.nameHash;
	}
	
	public string lastAnim;
	public  string transitionFrom;
	
	public bool allowPlay = false;
	public bool shootingPhaseComplete;
	public string condition;
	public bool landed;
	private int currentState;
	
	
	
	
	
	/// <summary>
	/// Hard reset to ForceIdle (22). It resumes a paused animator at normal speed, cancels a
	/// pending shoot-input enable, snaps the transform back to the origin, and clears every dunk,
	/// pass, catch and throw flag. That way no stale event fires after the reset.
	/// </summary>
	public void ForceIdleState(){
		
		Debug.Log("TD_Avatar_Anim: ForceIdleState() ");
		stateToRequest = 22;
		prevBaseState = currentBaseState;
		
			if(anim != null){
				ResumeItween();
				animSpeed = 1f;
				anim.speed = 1f;
				// Pushed at once instead of waiting for the next FixedUpdate.
				anim.SetInteger("RequestedState",stateToRequest);
				
			}
			condition = string.Empty;
			CancelInvoke("EnableShootInput");
			FixDrift();
			 isDunkingDown = false;
			isDunkingUp = false;
			jumpDunkBegun = false;
								jumpTriggered = false;
								
								// rt pass - catch control variables
								 ballPassedRT = false;
								 ballPassTriggeredRT = false;  // boolean to tell when the ball has been passed by the mecanim
								 ballCaughtRT = false;
								  ballCatchTriggeredRT = false;  // boolean to tell when the ball has been caught by the mecanim
								
								// lf pass - catch control variables
								 ballPassedLF = false;
								 ballPassTriggeredLF = false;  // boolean to tell when the ball has been passed by the mecanim
								 ballCaughtLF = false;
								 ballCatchTriggeredLF = false;  // boolean to tell when the ball has been caught by the mecanim

								// throw control variables
								 ballThrown = false;
								 ballThrowTriggered = false;  // boolean to tell when the ball has been thrown by the mecanim
								
								// throw return catch control variables
								 ballCaughtForThrow = false;
								 ballCatchForThrowTriggered = false;  // boolean to tell when the ball has been caught after a throw by the mecanim

	}
	
	public bool tweenActive;
	private bool centerAnim;
	public float startTime;
	public float duration;
	public float smoothTime;
	
	/// <summary>
	/// The numbers added to animState must match the RequestedState conditions in the animator
	/// controller. They are not in order (PassLF 19, LeanRT 17, CatchForThrowLeft 30), and Add
	/// throws on a duplicate name.
	/// </summary>
	void Start () {
		
		Debug.Log ("Start");
		
		anim = GetComponent<Animator>();	
		selfTrans = transform;
		
		// initialize a dictionary for the manual setting of animation states
		animState.Add("Dribble", 0);
		animState.Add("Run", 1);
		animState.Add("PassRT", 2);
		animState.Add("PassLF", 19);
		animState.Add("CatchRT", 3);
		animState.Add("CatchLF", 20);		
		animState.Add("SlideBegin", 4);
		animState.Add("Slide", 5);
		animState.Add("SlideEnd", 6);
		animState.Add("Duck", 7);
		animState.Add("DodgeRT", 8);
		animState.Add("DodgeLF", 9);
		animState.Add("JumpOver", 10);
		animState.Add("LeanLF", 11);
		animState.Add("LeanRT", 17);
		animState.Add("Fall", 12);
		animState.Add("Idle", 13);
		animState.Add("Shoot", 14);
		animState.Add("JumpTramp", 15);
		animState.Add("JumpDunk", 16);
		animState.Add("CatchForThrow", 18);
		animState.Add("Watch", 21);
		animState.Add("ForceIdle", 22);	
		animState.Add("Celebrate",23);
		animState.Add("JumpDunkSimple",24);
		animState.Add("CatchForThrowLeft", 30);	
		
		stateToRequest = 13;
		jumpDunkSimpleHeight = 1.0f;
		jumpDunkHeight = 2.0f;
		jumpTrampHeight = 0.55f;
		floor = 0f;
		animSpeed = 1.0f;
		
		// set default animation state
		stateToRequest = 13;
		
		// set control variables.
		
		jumpDunkBegun = false;
		jumpTriggered = false;
		
		// rt pass - catch control variables
		ballPassedRT = false;
		ballPassTriggeredRT = false;  // boolean to tell when the ball has been passed by the mecanim
		ballCaughtRT = false;
		
		ballCatchTriggeredRT = false;  // boolean to tell when the ball has been caught by the mecanim
		
		// lf pass - catch control variables
		ballPassedLF = false;
		ballPassTriggeredLF = false;  // boolean to tell when the ball has been passed by the mecanim
		ballCaughtLF = false;
		ballCatchTriggeredLF = false;  // boolean to tell when the ball has been caught by the mecanim

		// throw control variables
		ballThrown = false;
		ballThrowTriggered = false;  // boolean to tell when the ball has been thrown by the mecanim
		
		
		// throw return catch control variables
		ballCaughtForThrow = false;
		ballCatchForThrowTriggered = false;  // boolean to tell when the ball has been caught after a throw by the mecanim

		startTime = Time.time;
   
	}
	
	private Transform selfTrans;
	
	public bool isDunkingUp;
	public bool isDunkingDown;
	
	void FixedUpdate () {
		
		// While animSpeed is zero nothing is requested or tracked, so the flags and request stay
		// as they were.
		if( !enabled || animSpeed == 0.0f ) {
			return;
		}
		
		if(stateToRequest == 22){
			
			anim.SetInteger("RequestedState",stateToRequest);
			currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
			
		}
		
		
	
		anim.SetInteger("RequestedState",stateToRequest);
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);														
																														
		// These states play once. As soon as the animator is inside one, the request falls back to
		// 0 (Dribble) so it no longer points at the same state. The checks below can still
		// override it.
		if(currentBaseState.nameHash == Duck ||
		   currentBaseState.nameHash == JumpOver ||
	 	   currentBaseState.nameHash == CatchRT || 
	       currentBaseState.nameHash == CatchLF || 
		    currentBaseState.nameHash == DodgeLF || 
		    currentBaseState.nameHash == DodgeRT ||
		   	currentBaseState.nameHash == LeanLF ||
		    currentBaseState.nameHash == LeanRT ||
		   currentBaseState.nameHash == JumpDunkSimple ||
		   currentBaseState.nameHash == JumpDunk){  
			
			stateToRequest = 0;
		}
		
		
			// DodgeComplete fires on the first step back in Dribble after a jump-over, duck or
			// dodge, and only while condition is "Dodge". Clearing condition stops it firing
			// again. prevBaseState still holds the earlier state here because it is updated only
			// at the end of this method.
			if(currentBaseState.nameHash == Dribble && prevBaseState.nameHash == JumpOver && condition == "Dodge"){
				TdRunner.DodgeComplete();
				condition = string.Empty;
				
			}
			else if(currentBaseState.nameHash == Dribble && prevBaseState.nameHash == Duck && condition == "Dodge"){
				TdRunner.DodgeComplete();
				condition = string.Empty;
			}
			else if(currentBaseState.nameHash == Dribble && prevBaseState.nameHash == DodgeLF && condition == "Dodge"){
				TdRunner.DodgeComplete();
				condition = string.Empty;
			}
			else if(currentBaseState.nameHash == Dribble && prevBaseState.nameHash == DodgeRT && condition == "Dodge"){
				TdRunner.DodgeComplete();
				condition = string.Empty;
			}
		
				
			// Once a catch-for-throw state is entered, landed is cleared so the catch is not
			// requested again.
			if(currentBaseState.nameHash == CatchForThrow || currentBaseState.nameHash == CatchForThrowLeft) {
			  	landed = false;
		  	}
		
			
			// Priority order: a finished shooting phase asks for Watch (21), then a pending simple
			// dunk (24), then a landed catch (18 or 30 by shot side). Leaving Shoot, catch or
			// ForceIdle goes back to Idle (13).
			if(shootingPhaseComplete){
				stateToRequest = 21;
			}
			else if(condition == "JumpDunkSimple"){
				stateToRequest = 24;
			}
			
		
			else if(landed){
				if(TdShooterGame.shot_side){
						stateToRequest = 18;
				}
				else {
						stateToRequest = 30;
				}

			}
			else if(currentBaseState.nameHash == Shoot||currentBaseState.nameHash == CatchForThrow || currentBaseState.nameHash == CatchForThrowLeft || currentBaseState.nameHash == ForceIdle) {
			  	stateToRequest = 13;
		  	}
		
			if(currentBaseState.nameHash == Idle){
				if(prevBaseState.nameHash == CatchForThrow || prevBaseState.nameHash == CatchForThrowLeft){
					// On the first Idle step after a catch-for-throw, shoot input comes back 0.15
					// s later. ForceIdleState cancels this.
					Invoke("EnableShootInput",0.15f);
				}
			}

			// Near the end of the trampoline jump (curve above 0.95) the controller chains
			// straight into JumpDunk.
			if(currentBaseState.nameHash == JumpTramp && anim.GetFloat("JumpTramp") > 0.95f){
				MecState("JumpDunk", 1.0f);
			}
					
		
			// MecState accepts any request while PlayerInterrupt or SystemInterrupt is set, so
			// these lists decide which states can be cut short.
			if(currentBaseState.nameHash == Idle || 
		   currentBaseState.nameHash == Dribble ||
		   currentBaseState.nameHash == DodgeRT ||
		   currentBaseState.nameHash == DodgeLF ||
		   currentBaseState.nameHash == JumpTramp ||
		  	currentBaseState.nameHash == JumpDunkSimple 
		   ){
				
				anim.SetBool("PlayerInterrupt",true);
		}
		else{
			anim.SetBool("PlayerInterrupt",false);
		}
		
		
		if(currentBaseState.nameHash == Run ||
		currentBaseState.nameHash == Slide ||
		currentBaseState.nameHash == JumpTramp ||
		currentBaseState.nameHash == Watch ){
			
			anim.SetBool("SystemInterrupt",true);
			
			
		}
		else{
			
			anim.SetBool("SystemInterrupt",false);
		}
		
		if(anim.GetFloat("DribbleCycle")!= 0.0f){
		}
			
	
		// After this, prev equals current. On the next step it therefore holds the state seen one
		// fixed step earlier, which the transition checks above rely on.
		if(prevBaseState.nameHash != currentBaseState.nameHash)
		{
			
			prevBaseState = currentBaseState;
			
		}
		
	}
	
	void EnableShootInput(){
		TdShooterInput.Enable();
		
	}
	
	
	private float weight;
	
	
	private Dictionary<string, int> animState = new Dictionary<string, int>();
	
	
	// Update is called once per frame
	void Update () {
		
		if( !enabled || animSpeed == 0.0f ) {
			return;
		}
		
		// AnimateJumpAirTime in LateUpdate may override this speed later in the same frame.
		anim.speed = animSpeed;
		
		// Each event flag is true for one frame only. The private latch stops it firing again
		// while the curve or state persists, and the flag is cleared on the next frame still in
		// that state. The latch resets only after the animator leaves the matching state.
		if(currentBaseState.nameHash == JumpDunk &&  jumpTriggered == false) {
			startJumpDunk = true;
			jumpTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != JumpDunk)  {
			jumpTriggered = false;
	  	}
		else{
			startJumpDunk = false;
		}
		
		// Curve thresholds differ per event: 0.5 for passes, 0.7 for catches, 0.46 for the throw,
		// 0.07 for the dunk jump.
		if(anim.GetFloat("BallPassedRT") > 0.5f && ballPassTriggeredRT == false) {
			ballPassedRT = true;
			ballPassTriggeredRT = true;
	  	}
		
	  	else if(currentBaseState.nameHash != PassRT)  {
			ballPassTriggeredRT = false;
	  	}
		else{
			ballPassedRT = false;
		}
		
		
		if(anim.GetFloat("BallCaughtRT") > 0.7f && ballCatchTriggeredRT == false) {
			ballCaughtRT = true;
			ballCatchTriggeredRT = true;
	  	}
		
	  	else if(currentBaseState.nameHash != CatchRT)  {
			ballCatchTriggeredRT = false;
	  	}
	  	else{
			ballCaughtRT = false;
		}
		
		if(anim.GetFloat("BallPassedLF") > 0.5f && ballPassTriggeredLF == false) {
			ballPassedLF = true;
			ballPassTriggeredLF = true;
	  	}
		
	  	else if(currentBaseState.nameHash != PassLF)  {
			ballPassTriggeredLF = false;
	  	}
		else{
			ballPassedLF = false;
		}
		
		
		if(anim.GetFloat("BallCaughtLF") > 0.7f && ballCatchTriggeredLF == false) {
			ballCaughtLF = true;
			ballCatchTriggeredLF = true;
	  	}
		
	  	else if(currentBaseState.nameHash != CatchLF)  {
			ballCatchTriggeredLF = false;
	  	}
	  	else{
			ballCaughtLF = false;
		}
		
		if(anim.GetFloat("BallThrown") > 0.46f && ballThrowTriggered == false) {
			ballThrown = true;
			ballThrowTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != Shoot)  {
			ballThrowTriggered = false;
	  	}
		
		else{
			ballThrown = false;
		}
		
		if(anim.GetFloat("BallCaughtForThrow") > 0.5f && ballCatchForThrowTriggered == false) {
			ballCaughtForThrow = true;
			ballCatchForThrowTriggered = true;
	  	}
		
		// While this curve is above 0.9 neither branch runs, so the latch and the flag are left as
		// they are.
		if(anim.GetFloat("BallCaughtForThrow") > 0.9f ){}
	  	else if(currentBaseState.nameHash != Shoot)  {
			ballCatchForThrowTriggered = false;
	  	}
		
	  	else{
			ballCaughtForThrow = false;
		}
		
		if(anim.GetFloat("JumpDunkTest") > 0.07f && jumpDunkTriggered == false) {
			jumpDunkBegun = true;
			jumpDunkTriggered = true;
	  	}
		
	  	else if(currentBaseState.nameHash != JumpDunk)  {
			jumpDunkTriggered = false;
	  	}
		else{
			jumpDunkBegun = false;
		}
		
			
	}
	
	
	
	void LateUpdate(){
		if( !enabled || animSpeed == 0.0f ) {
			return;
		}
		// Any z offset from the animation or a tween is removed every frame.
		selfTrans.localPosition = selfTrans.localPosition.WithZ(0);
		
		// ForceIdle keeps whatever position FixDrift gave it.
		if(currentBaseState.nameHash == ForceIdle){}
		
		else if(currentBaseState.nameHash == Dribble || currentBaseState.nameHash == JumpOver ||currentBaseState.nameHash == Duck){

			float currentX = 0f;
			// spot is the fraction of the lane change done. Lanes sit at x = -1, 0 and 1. E.g.
			// Left to Center with 0.1 of a 0.2 DodgeTime elapsed gives spot 0.5 and x = -0.5. From
			// Left or Right only a move toward Center is interpolated.
			float spot = TdRunner.DodgeTimeEllapsed / TdRunner.DodgeTime;
			
			if(TdRunner.TrackPos == TdRunner.TrackPosition.Left){
				currentX = -1f;
				
				if(TdRunner.TrackPosGoTo == TdRunner.TrackPosition.Center){
					currentX += spot;
				}
				
			}
			else if(TdRunner.TrackPos == TdRunner.TrackPosition.Right){
				currentX = 1f;
				
				if(TdRunner.TrackPosGoTo == TdRunner.TrackPosition.Center){
					currentX -= spot;
				}
				
			}
			else if(TdRunner.TrackPos == TdRunner.TrackPosition.Center){
				currentX = 0f;
				
				if(TdRunner.TrackPosGoTo == TdRunner.TrackPosition.Right){
					currentX += spot;
				}
				else if(TdRunner.TrackPosGoTo == TdRunner.TrackPosition.Left){
					currentX -= spot;
				}
				
				
			}
			
			// Lerp clamps t to 1, so this sets x to currentX and y and z to 0 directly.
			selfTrans.localPosition = Vector3.Lerp(selfTrans.localPosition,new Vector3(currentX,0f,0f),10f);
		}
		else if(currentBaseState.nameHash == JumpTramp){
			
			// move towards center of track and don't loop
			Vector3 v3Pos = selfTrans.localPosition;
			// smoothTime is used as the interpolation fraction, so each frame moves x part of the
			// way to 0.
			float newX = Mathf.SmoothStep(selfTrans.localPosition.x, 0f, smoothTime);
			
			v3Pos.x = newX;
			selfTrans.localPosition = v3Pos;
		}
		
		// At the end of a fall, the player is sent back to Idle and parked 10 units below the
		// track.
		if(anim.GetFloat("Fall") > 0.95f) {
			stateToRequest = 13;
			transform.localPosition = new Vector3(0,-10,0);
	  	}
		if(anim.GetFloat("JumpDunkSimple") != 0.0f ) {
			
			
			// Rises to jumpDunkSimpleHeight while the curve is between 0.2 and 0.5, and drops to
			// floor between 0.5 and 0.8. The animator is slowed between 0.2–0.4 and 0.6–0.8.
			AnimateJumpAirTime("JumpDunkSimple",jumpDunkSimpleHeight,0.2f,0.5f,0.5f,0.8f,floor,0.2f,0.4f,0.6f,0.8f);
		
			
	  	}
		
		if(anim.GetFloat("JumpDunkTest") != 0.0f ) {
			
			if( killTween == false ) {
				
				// The rise is started once per MecState, since tweenActive is cleared. The descent
				// below is started again on every frame the curve is between 0.4 and 0.75.
				if( anim.GetFloat("JumpDunkTest") > 0.1f && anim.GetFloat("JumpDunkTest") < 0.4f && tweenActive){
					iTween.MoveTo( this.gameObject, iTween.Hash( "easetype", "easeOutSine", "y", jumpDunkHeight, "time", 0.3f, "islocal", true));
					
					tweenActive = false;
					killTween = false;
				}
				else if(  anim.GetFloat("JumpDunkTest") >= 0.4f && anim.GetFloat("JumpDunkTest") <= 0.75f ){
					iTween.MoveTo( this.gameObject, iTween.Hash( "easetype", "easeInSine", "y", 0.0f, "time", 0.35f, "islocal", true));
				}
				else if(anim.GetFloat("JumpDunkTest") > 0.75f) {
				}
			}
	  	}
		
		if(anim.GetFloat("JumpTramp") != 0.0f) {
			
			
			// The trampoline jump peaks at 1.2 × jumpTrampHeight and lands at jumpTrampHeight, not
			// the floor: 0.66 and 0.55 with the Start values.
			AnimateJumpAirTime("JumpTramp",jumpTrampHeight * 1.2f,0.35f,0.6f,0.6f,0.85f,jumpTrampHeight,0.1f,0.3f,0.5f,0.7f);
	  	}
	}
	
	
	/// <summary>
	/// All window bounds are values of the float parameter named by jumpAnim. Tweens are started
	/// when the value is strictly inside the up or down window, and the animator is slowed inside
	/// the speed windows.
	/// </summary>
	private void AnimateJumpAirTime( string jumpAnim, float jumpHeight, float heightAdjust_UpStart, float heightAdjust_UpEnd, float heightAdjust_DownStart, float heightAdjust_DownEnd, float landingHeight, float speedAdjust_UpStart, float speedAdjust_UpEnd, float speedAdjust_DownStart, float speedAdjust_DownEnd){
		
		switch (jumpAnim){
			
			case "JumpTramp":
				timeFactor = 0.25f;
				speedFactor = 0.5f;
				break;
			
			case "JumpDunkTest":
				timeFactor = 0.3f;
				speedFactor = 1.5f;
				break;
				
			case "JumpDunkSimple":
				timeFactor = 0.3f;
				speedFactor = 1f;
				// Clearing condition stops FixedUpdate from requesting JumpDunkSimple again.
				condition = string.Empty;
				break;
		}
		
		
		// Tween time grows with height and animator speed falls with it. E.g. tramp height 0.66
		// gives 0.66 × 0.25 = 0.165 s and speed 0.5 / 0.66 ≈ 0.76. A simple dunk of height 1 gives
		// 0.3 s at speed 1.
		airAnimTime = jumpHeight * timeFactor;
		
		airAnimSpeed = speedFactor / jumpHeight;
		
		if(anim.GetFloat(jumpAnim) > heightAdjust_UpStart && anim.GetFloat(jumpAnim) < heightAdjust_UpEnd && tweenActive){
			isDunkingUp = true;
			iTween.MoveTo( this.gameObject, iTween.Hash( "easetype", "easeOutSine", "y", jumpHeight, "time", airAnimTime, "islocal", true, "name", "dunk"));
			
			// Only the dunks clear tweenActive. For them the rise is started once, and the speed
			// windows below stop applying after that. The trampoline jump keeps restarting the
			// rise and stays slowed.
			if(jumpAnim == "JumpDunkSimple" || jumpAnim == "JumpDunkTest"){
			
				tweenActive = false;
			}
		
		}
		 if(anim.GetFloat(jumpAnim) > heightAdjust_DownStart && anim.GetFloat(jumpAnim) < heightAdjust_DownEnd){
			isDunkingDown = true;

			// When the descent finishes, iTween sends AnimateJumpAirTimeComplete to
			// jumpDunkSimpleObject.
			iTween.MoveTo( this.gameObject, iTween.Hash( "easetype", "easeInSine", "y", landingHeight, "time", airAnimTime, "islocal", true, "oncompletetarget", jumpDunkSimpleObject, "oncomplete", "AnimateJumpAirTimeComplete", "name", "dunk"));
			
		 	}
		else if(anim.GetFloat(jumpAnim) >= heightAdjust_DownEnd && landingHeight == 0.0f){
			
			}
		
		if((anim.GetFloat(jumpAnim) > speedAdjust_UpStart && anim.GetFloat(jumpAnim) < speedAdjust_UpEnd && tweenActive) || (anim.GetFloat(jumpAnim) > speedAdjust_DownStart && anim.GetFloat(jumpAnim) < speedAdjust_DownEnd && tweenActive)) {
			anim.speed = animSpeed * airAnimSpeed;
	  	}
		
		else{
			anim.speed = animSpeed;
		}
	}
	
	
	
	/// <summary>
	/// Requests a state by name, but only while allowPlay is true. An unknown name throws from the
	/// dictionary lookup. Calls made before Start has set anim are ignored.
	/// </summary>
	public void MecState(string anim2play, float speed) {
		   
		if(anim == null) {
			return;
		}
		
		tweenActive = true;
		
		Debug.Log("MecState:"+anim2play);
		
		// use only for UI images. going into idle runs the position reset and will break UI... or don't use coroutine positioning for UI :)
		if(anim2play == "ForceIdle"){
			centerAnim = true;
			allowPlay = true;
		}
		else{
			if(anim.GetBool("PlayerInterrupt"))
				allowPlay = true;
			
			if(anim.GetBool("SystemInterrupt"))
				allowPlay = true;
			
			// && binds tighter than ||, so a JumpDunk request is allowed whatever lastAnim is.
			if((lastAnim == "DodgeRT" || lastAnim == "DodgeLF" || lastAnim == "JumpDunkSimple" || lastAnim == "JumpTramp" || lastAnim == "JumpDunk") && anim2play == "SlideBegin" || anim2play == "JumpDunk"){ 
				centerAnim = false;
				allowPlay = true;
			}
			if(lastAnim == "DodgeLF" || lastAnim == "DodgeRT"){
				if(anim2play == "JumpDunkSimple" || anim2play == "JumpTramp")
				{
					centerAnim = false;
					allowPlay = true;
				}
			}
			if(lastAnim == "JumpDunkSimple" || lastAnim == "JumpDunk"){
				if(anim2play == "Dribble"){
					centerAnim = false;
					allowPlay = true;
				}
			}
		}
		
		

		if(allowPlay){
			if(centerAnim){
				// centerAnim is only true for ForceIdle, so only that request snaps the player
				// back to the origin.
				FixDrift();
			}
			stateToRequest = animState[anim2play];	
			animSpeed = speed;	
			transitionFrom = lastAnim;
			lastAnim = anim2play; // store name of animation being played
		}
		
		centerAnim = false;
		allowPlay = false;
		
	}
	
	/// <summary>
	/// Before Start, selfTrans is null and this does nothing.
	/// </summary>
	public void FixDrift(){
		if(selfTrans != null){
			selfTrans.localPosition = Vector3.zero;
			selfTrans.localRotation = Quaternion.identity;
		}
		
	}

	/// <summary>
	/// animSpeed keeps the requested speed while the animator is zeroed, so ResumeItween can restore
	/// it. Disabling the component stops its update methods. Needs Start to have run.
	/// </summary>
	public void PauseItween(){
		
		
		
		enabled = false;
		iTween.Pause(this.gameObject);
		prevBaseState = currentBaseState;
		anim.speed = 0;
		anim.SetFloat("Speed",0);
		
	
		
	}
	public void ResumeItween() {
		
		
		
		enabled = true;
		anim.speed = animSpeed;
		anim.SetFloat("Speed",1);
		iTween.Resume(this.gameObject);
		
	}

	
	
	public void OnEnable()
	{
		Debug.Log("enable " + weight + " " + currentState);
	}
	
	public void OnDisable()
	{
	}
	
	
}
