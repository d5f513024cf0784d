/*
 * Drives a goalkeeper monster. Start scales its shuffle, float, throw and animation speeds from
 * the saved level. Each Update ticks the timers, handles the freeze state and, while guard is set,
 * turns both eyes toward the target and runs GuardGoal. GuardGoal reads the player's
 * GoalPlayerMovement to choose between shuffling toward the player's x, standing idle and
 * throwing, blocking, or playing the win and lose reactions. The integer fields act as shared
 * flags, and monsterMoving records the current movement cue (-1 idle, 0 after a throw, 1
 * shuffleRight, 2 shuffleLeft) so a cue is only re-sent when it changes.
 */
using UnityEngine;

public class MonsterGoalAI : MonoBehaviour {
	
	
	public GameObject mainCam;
	public GameObject blocker;
	
	public int movementSpeed = 1;
	public int ballSpeed = 3;
	
	public float baseSpeed = 1.0f;
	
	public float freezeTimer = 2.0f;
	
	public Texture monsterTexture;
	
	public AudioClip landing;
	public AudioClip roar;
	public int roarCheck = 1;
	public AudioClip growl;
	public AudioClip fourStep;
	public AudioClip[] burps;
	public AudioClip iceCracking;
	public AudioClip throwingGrunt;
	public AudioClip throwingGrunt02;
	public AudioSource throwingGruntSource;
	
	public int burpCheck;
	
	public int freezeMode;
	
	public int idle;
	public int guard;
	public int guardMode;
	
	public int moveLeft;
	public int moveRight;
	public int jumpLeft;
	public int jumpRight;
	
	public int blockLeft;
	public int blockMiddle;
	public int blockRight;
	
	public Vector3 startPos;
	
	public int lost;
	public int won;
	
	public int monkey;
	
	//Pingpong
	public int pingpong;
	public int pingRight = 1;
	public int pingLeft;
	public float leftBoundary = 1.25f;
	public float rightBoundary = 1.25f;
	public int blockCheck;
	
	//Look At
	public Transform target;
	/// <summary>
	/// targetRotation and str hold a Quaternion and a float boxed as object, so turnToPlayer casts
	/// them back before the Lerp.
	/// </summary>
	public object targetRotation;
	public object str;
	public int strength = 1;
	public GameObject rightEye;
	public GameObject leftEye;
	
	//Balls
	public GameObject handLeft;
    public GameObject handRight;
    public int makeBall;
    public GameObject soccerBall;
    public GameObject soccerBallClone;
	
	public int throwStrength;
	
	public int ballThrown;
	public int ballLimit = 1;
	public float ballTimer = 5.0f;
	
	public float throwTimer = 2.0f;
    public float throwTimerTotal = 4.0f;
	public int ballCheck;
	
	//Floating
    public float floatDelay = 1.0f;
    /// <summary>
    /// Starting at 100, far above the floatDelay values Start produces for normal levels, makes the
    /// first tracking frame pick a shuffle direction at once.
    /// </summary>
    public float floatDelayCurrent = 100;
	
	public float currentlvl;
	
	public float throwSpeed = 1;
	
	
	
	public float shufflespeedMovement = 1;
	
	public int monsterMoving;
	
	public float shuffleSpeed;
	
	void Start ()
	{
		shuffleSpeed = 1.0f;
		// PlayerPrefs.GetInt returns 0 when the key is missing, which gives t = -1/19, a slight
		// extrapolation below the level 1 values.
		currentlvl = PlayerPrefs.GetInt("PHASE_1");
        // t maps level 1 to 0 and level 20 to 1; for example, level 11 gives 10/19 ≈ 0.53. Each
        // parameter below blends linearly from its start value to its end value by t, and levels
        // above 20 extrapolate past the end value.
        float t = (currentlvl - 1) / 19;
		
		// m stretches every range. For example, floatDelay runs from 4.0 * 1.3 = 5.2 s at level 1
		// to 1.5 * 1.3 = 1.95 s at level 20.
		float m = 1.3f;
		
		float startA = 4.0f;
		float endA = 1.5f;
		
		startA *= m;
		endA *= m;
		
		floatDelay = startA - (startA - endA) * t;
		
		float startD = 0.8f;
		float endD = 2.7f;
		
		startD = startD/m;
		endD = endD/m;
		
		// Shuffle movement rises from about 0.62 to 2.08 units per second across the level range.
		shufflespeedMovement = startD + (endD-startD)*t;
		
		float startC = 1.3f;
		float endC = 1.6f;
		
		startC = startC/m;
		endC = endC/m;
		
		shuffleSpeed = startC + (endC-startC)*t;
		
		float startE = 2.0f;
		float endE = 1.5f;
		
		startE = (startE*m);
		endE = (endE*m);
		
		throwTimerTotal = startE - (startE - endE) * t;
		
		// With throwTimer starting full, the first throw cannot come until a whole interval has
		// passed.
		throwTimer = throwTimerTotal;
		
		float startF = 1.0f;
		float endF = 2f;
		
		startF = startF*m;
		endF = endF*m;
		
		
		throwSpeed = startF + (endF-startF)*t;
		
		startPos = transform.position;
		
		// animController must be fetched here before any Cue call, because every later animation
		// cue goes through it.
		animController = (Monster3DAnimController) gameObject.GetComponent("Monster3DAnimController");
        animController.Cue("blockFront", 1);
		
		audio.PlayOneShot(landing);
		
		// guard = 1 lets Update call GuardGoal; guardMode stays 0 until Update sees the player's
		// scored at 0.
		guard=1;
		guardMode = 0;
		moveRight = 0;
	}
	
	public virtual void  playIce (){
		// Marking the monster idle (-1) makes GuardGoal choose a direction on its next tracking
		// frame instead of waiting out floatDelay.
		monsterMoving = -1;
		animation["idle"].speed = baseSpeed;
		animController.Cue("idle", baseSpeed);
		audio.PlayOneShot(iceCracking);
	}
	
	public virtual void  playBurp (){
		if (burpCheck == 0)
		{
			// Random.Range with int arguments excludes the upper bound, so only burps[0] or
			// burps[1] can play; burpCheck blocks further burps until it is set back to 0.
			int i = Random.Range(0,2);
			audio.PlayOneShot(burps[i], 1.0f);
			burpCheck = 1;
		}
	}
	
	public virtual void  turnToPlayer ( GameObject eye  ){
		targetRotation = Quaternion.LookRotation(target.position - eye.transform.position);
		// Mathf.Min with a single argument returns it unchanged, so the Lerp factor is strength *
		// deltaTime * 2, easing the eye part of the way toward the target each frame.
		str = Mathf.Min(strength*Time.deltaTime*2);
		eye.transform.rotation = Quaternion.Lerp(eye.transform.rotation, (Quaternion)targetRotation, (float)str);
	}

	public virtual void resetStates ()
	{
		idle = 0;
		jumpRight = 0;
		jumpLeft = 0;
		moveRight = 0;
		moveLeft = 0;
		blockLeft = 0;
		blockRight = 0;
		lost = 0;
		won = 0;
	}

	public virtual void celebrate ()
	{
		// roarCheck lets the three sounds play only on the first call; the idle branch of
		// GuardGoal sets it back to 1.
		if (roarCheck == 1){
			audio.PlayOneShot(fourStep);
			audio.PlayOneShot(growl);
			audio.PlayOneShot(landing);
		}
		roarCheck = 0;
	}
	
	public virtual void CreateBallLeft ()
	{
		if (freezeMode == 0){
	            // The ball spawns one unit back on z from the hand and gets throwStrength forward
	            // plus ballSpeed up in the hand's local frame. It is destroyed after 1.5 seconds,
	            // and nothing spawns while freezeMode is 1.
	            soccerBall = (GameObject)Instantiate(soccerBallClone, new Vector3(handLeft.transform.position.x , handLeft.transform.position.y, handLeft.transform.position.z - 1), handLeft.transform.rotation);
	            (soccerBall.GetComponent("Rigidbody") as Rigidbody).velocity = handLeft.transform.TransformDirection(Vector3.forward * throwStrength + Vector3.up*ballSpeed);
	                
	            Destroy(soccerBall, 1.5f);
				
				ballThrown++;
				
				monsterMoving = 0;
				
				throwingGruntSource.PlayOneShot(throwingGrunt);
		}
	}
	
	public virtual void throwBallLeft ()
	{
	
		playBurp();
	
	// Only the animation and a burp start here; the ball itself is spawned in CreateBallLeft.
	animation["throwLeft"].speed = throwSpeed;
		animController.Cue("throwLeft", throwSpeed);
        
		
	}
	
	public virtual void CreateBallRight ()
	{
		if (freezeMode == 0){
	            soccerBall = (GameObject)Instantiate(soccerBallClone, new Vector3(handRight.transform.position.x , handRight.transform.position.y, handRight.transform.position.z - 1), handRight.transform.rotation);
	            (soccerBall.GetComponent("Rigidbody") as Rigidbody).velocity = handRight.transform.TransformDirection(Vector3.forward * throwStrength + Vector3.up*ballSpeed);
	                
	            Destroy(soccerBall, 1.5f);
				
				ballThrown++;
				
				monsterMoving = 0;
				
				// Unlike CreateBallLeft, the right-hand spawn also restarts the throw countdown.
				throwTimer = throwTimerTotal;
				
				throwingGruntSource.PlayOneShot(throwingGrunt02);
		}
	}
	
	public virtual void throwBallRight ()
	{
	
		playBurp();
	
		animation["throwRight"].speed = throwSpeed;
		
		animController.Cue("throwRight", throwSpeed);
		
	}

	public virtual void GuardGoal ()
	{
		bool  hasShownGameOverCall = true;
		float xDist, xVar;
		
		// This branch puts the monster back at startPos with an x scale of 0.65, moves the blocker
		// to x 0, clears the block and result flags, and re-arms celebrate.
		if (idle == 1)
		{
			lost = 0;
			won = 0;
			blockLeft = 0;
			blockRight = 0;
			blockMiddle = 0;
			
			roarCheck = 1;
			
			
			xVar = 0.65f;
			transform.localScale = new Vector3(xVar, transform.localScale.y, transform.localScale.z);
			
			float xPos = 0;
			blocker.transform.position = new Vector3(xPos, blocker.transform.position.y, blocker.transform.position.z);
			
			transform.position = startPos;
			
			animation["idle"].speed = baseSpeed;
			
			animController.Cue("idle", baseSpeed);
		}
  
		  
		if (guardMode == 1)
		{
			// xDist is positive when the monster is right of the player; for example, a monster at
			// 0.2 and a player at 1.0 give -0.8.
			xDist = transform.position.x - player.transform.position.x;
			
			if ((player.GetComponent("GoalPlayerMovement") as GoalPlayerMovement).ShownEndGameCall() == hasShownGameOverCall)
			{
				StopAIMovement();
			}
			
			
			
			if (freezeMode != 1 && (player.GetComponent("GoalPlayerMovement") as GoalPlayerMovement).canKick == 1 && !(player.GetComponent("GoalPlayerMovement") as GoalPlayerMovement).ShownEndGameCall())
			{
				
				// Outside a 0.35 dead zone the monster tracks the player; inside it, the monster
				// stops and may throw.
				if (xDist > 0.35f || xDist < -0.35f)
				{
					
					
					if (monsterMoving != -1){
							// Movement follows the animation state currently playing: shuffleRight
							// decreases x and shuffleLeft increases it, each at
							// shufflespeedMovement per second.
							if (animController.currentState == "shuffleRight")
								{
									transform.position = new Vector3(transform.position.x - (Time.deltaTime*shufflespeedMovement), transform.position.y, transform.position.z);
								}
								
								if (animController.currentState == "shuffleLeft")
								{
									transform.position = new Vector3(transform.position.x + (Time.deltaTime*shufflespeedMovement), transform.position.y, transform.position.z);
								}
								
					}
					
					floatDelayCurrent += Time.deltaTime;
		            // A direction is chosen only every floatDelay seconds, or at once when idle,
		            // so the monster lags behind a fast player. In the example above (0.2 < 1.0)
		            // it cues shuffleLeft and then moves toward x 1.0.
		            if (floatDelayCurrent >= floatDelay || monsterMoving == -1)
		            {
		                floatDelayCurrent = 0;
						
						if (pingpong == 1)
						{
							//PINGPONG MOVEMENT BASED ON TIMER
							if (transform.position.x > player.transform.position.x)
							{
								// Cueing only when monsterMoving changes keeps the shuffle
								// animation from being re-cued on every decision tick.
								if (monsterMoving != 1){
									animation["shuffleRight"].speed = shuffleSpeed;
									
									animController.Cue("shuffleRight", shuffleSpeed);
									
									monsterMoving = 1;
								}
							}
							
							else if (transform.position.x < player.transform.position.x)
							{
								if (monsterMoving != 2){
									animation["shuffleLeft"].speed = shuffleSpeed;
									
									animController.Cue("shuffleLeft", shuffleSpeed);
									
									monsterMoving = 2;
								}
							}
						} 
		            }
				}
				
				else
				{
					if (monsterMoving != -1){
						monsterMoving = -1;
						
						
						animation["idle"].speed = baseSpeed;
		
						animController.Cue("idle", baseSpeed);
						
					}
					
					//Throw at player is they wait.
					if (throwTimer <= 0 && transform.position.x >= 0)
					{
						makeBall = 1;
		            	throwBallRight();
						throwTimer = throwTimerTotal;
					}
					
					if (throwTimer <= 0 && transform.position.x < 0)
					{
						makeBall = 1;
		            	throwBallLeft();
						throwTimer = throwTimerTotal;
					}
				}
				
				
				
				if (blockLeft == 1){
					idle = 0;
					moveRight = 0;
					moveLeft = 0;
					
					// blockCheck lets a block start only while it is 0. After the two assignments,
					// the blocker ends at the monster's own x.
					if (blockCheck == 0)
					{
						if (transform.position.x < 0.75f)
						{
							animation["blockLeft"].speed = baseSpeed;
							animation.CrossFade("blockLeft", baseSpeed);
					
							float yPos = transform.position.x + 1.00f;
							blocker.transform.position = new Vector3(yPos, blocker.transform.position.y, blocker.transform.position.z);
							blockCheck = 1;
							
							float zPos = transform.position.x;
							blocker.transform.position = new Vector3(zPos, blocker.transform.position.y, blocker.transform.position.z);
						}
						
					}
					
				}
				if (blockRight == 1){
					idle = 0;
					moveRight = 0;
					moveLeft = 0;
					
					if (blockCheck == 0){
						if (transform.position.x > -0.75f)
						{
							animation["blockRight"].speed = baseSpeed;
							animation.CrossFade("blockRight", baseSpeed);
							
							float yPos = transform.position.x - 1.00f;
							blocker.transform.position = new Vector3(yPos, blocker.transform.position.y, blocker.transform.position.z);
							blockCheck = 1;
							
							float zPos = transform.position.x;
							blocker.transform.position = new Vector3(zPos, blocker.transform.position.y, blocker.transform.position.z);
						}
						
					}
				}
				
			}
			
		}
		
		
		// lost and won are checked on every call, even when guardMode is 0; roarCheck inside
		// celebrate keeps the sounds from repeating each frame.
		if (lost == 1)
		{
			blockLeft = 0;
			blockRight = 0;
			

			animation["loseInGame"].speed = baseSpeed;
			
			animController.Cue("loseInGame", baseSpeed);
			
			celebrate();
		}

		
		if (won == 1)
		{
			blockLeft = 0;
			blockRight = 0;
			moveLeft = 0;
			moveRight = 0;

			animation["winInGame"].speed = baseSpeed;
			
			animController.Cue("winInGame", baseSpeed);
			
			celebrate();

			// Setting idle makes the next GuardGoal call reset the position and flags.
			idle = 1;
		}

	}
	
	public virtual void StopAIMovement ()
	{
		monsterMoving = -1;
	
	
		animation["idle"].speed = baseSpeed;
		
		animController.Cue("idle", baseSpeed);
	}

	void  Update (){
		
		// Both timers tick before the tutorial check, so they keep counting while "Panel Tutorial
		// 2" pauses everything else.
		freezeTimer -= 1 * Time.deltaTime;
		throwTimer -= Time.deltaTime;
		
		if (GameMenuManager.CurrentPanel == "Panel Tutorial 2")
		{
			return;
		}
		
		ballTimer -= 1 * Time.deltaTime;
        // After the first 5 seconds, ballThrown is cleared once every second.
        if (ballTimer <= 0)
        {
            ballThrown = 0;
            ballTimer = 1;
        }
        
		if (freezeMode == 1)
		{
			// Holding throwTimer full while frozen means no throw can come until a full interval
			// after the thaw.
			throwTimer = throwTimerTotal;
			
			if (freezeTimer < 0)
			{
				// Once freezeTimer drops below 0, the base speed and body texture are restored and
				// the monster resumes shuffling.
				baseSpeed = 1.0f;
				
				GameObject.Find("monster/body").renderer.material.mainTexture = monsterTexture;
				
				animation.Play("shuffleRight");
				
				freezeMode = 0;
		       }
		}
		if ((player.GetComponent("GoalPlayerMovement") as GoalPlayerMovement).canKick == 1)
 		{
 			pingpong = 1;
 			ballCheck = 0;
 			moveLeft = 0;
			moveRight = 0;
 		}
 			
 			
 			
		// guardMode becomes 1 whenever scored is 0 and is never cleared here.
		if ((player.GetComponent("GoalPlayerMovement") as GoalPlayerMovement).scored == 0)
        { 
        	guardMode = 1;
        }

        if (guard == 1)
        {
			turnToPlayer(leftEye);
			turnToPlayer(rightEye);
			
			GuardGoal();
		}
	}

	/// <summary>
	/// player must be assigned before the first Update, which reads its GoalPlayerMovement every
	/// frame.
	/// </summary>
	public GameObject player;
	public Monster3DAnimController animController;
}
