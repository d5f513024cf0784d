/*
 * Sequences a sprite monster that steps sideways, throws from either hand and spawns moles when it
 * lands. While lost is 0, Update hooks frameEventManager and animCueManager to the sprite's
 * frame-event and completion delegates and keeps the idle and pause flags current. On each
 * completed clip animCueManager picks the next one. Frame events carry integer codes that move the
 * monster, arm a hand's LockOn throw, spawn moles, shake the camera or play the jump sound.
 */
using UnityEngine;
using System.Collections;

/*
 * 
 * Class that handles throwing balls and creating moles.
 * 
 */

public class MonsterAnimController : MonoBehaviour {
    
    /// <summary>
    /// targets and playerTargets are indexed like balls: slot i aims at one or the other depending
    /// on its code.
    /// </summary>
    public GameObject[] targets;
    public GameObject[] playerTargets;
    
    public int throwStrength;
   
    public Quaternion  aimRotation;
    
    public class levels : MonoBehaviour {
        public int sec;
        public int spawn;
        public int mole1;
        public int mole2;
        public int mole3;
        public int mole4;
        public int mole5;
        public int ball1;
        public int ball2;
        public int ball3;
        public int ball4;
        public int ball5;
    }
    
    public levels[]   tomoLevels;
    
    public int          maxSteps = 2;
    /// <summary>
    /// moles and balls hold one code per slot and are read at indexes 0 to 4.
    /// </summary>
    public int[]        moles;
    public int[]        balls;
    public float        jumpTimer;
    /// <summary>
    /// Clip ids that animCueManager draws from: index 4 when stepCount is exactly 2, and any entry
    /// other than 3 in the random branch.
    /// </summary>
    public int[]        holder;
    public int          holderIndex;
    public float        jumpDelay;
    public GameObject   leftHand;
    public GameObject   rightHand;
    /// <summary>
    /// Spawn positions for the five mole slots, indexed like moles.
    /// </summary>
    public Vector3[]    triPatternsHolder;
    
    // AnimationManager
    tk2dAnimatedSprite anim;
    tk2dSpriteAnimationFrame frame;
    
    public int currentClip, nextClip;
    public bool isIdle = true, forceClip;
    public string clipToForce;
    public int ballThrown, stepCount;
    public float spritePosX;
    
    // Throwing Framework
    public GameObject  ballToThrow;
    public GameObject  soccerBall;
    public float       ballPosX;
    
    public Transform throwTo;
    
    public int frameEvent;

    /// <summary>
    /// Set by Update while gameSpeed is positive; the next completed idle clip then plays
    /// Monster_BreakIdle and forces Monster_Jump after it.
    /// </summary>
    public bool breakIdle;
    public int flurryAmt = 3;
    public int lastMove = 3;
    public float gameSpeed;
    /// <summary>
    /// Holds the previous frame's gameSpeed so Update can spot a drop from positive to 0.
    /// </summary>
    public float oldSpeed;
    public bool suddenPause;
    public int lost;
    
    GameObject specialBall;
    public GameObject specialBallClone;
    GameObject monster;
    public GameObject moleClone;
    public GameObject[] moleClass;
    public int randomMoleTimer = 0;
    public int pattern = 0;
    public float strength = 0.5f, str = 5;
    public int i;
    GameObject jumpPoof;
    GameObject maincam;
    public int randomPattern;
    public int patternBegin;
    public int patternEnd;
    public AudioClip monsterThrow;
    public AudioClip monsterJump;
    public AudioClip[] monsterGrowls;
    
    
    public GameObject player;
    public Quaternion targetRotation;

    void Start()
    {
        anim = GetComponent<tk2dAnimatedSprite>();
        monster      = GameObject.Find("Monster");
        jumpPoof     = transform.Find("monster_poof").gameObject;
        maincam      = GameObject.Find("Camera-1");
        player       = GameObject.Find("Avatar");
        leftHand     = GameObject.Find("HandLeft");
        rightHand    = GameObject.Find("HandRight");
    }
    
    void LockOnPlayer() 
    {
        targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
        str = Mathf.Min (strength * Time.deltaTime * 10);
        transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, str);
    }
    
    IEnumerator delay()
    {
        yield return new WaitForSeconds(1f);
    }
    
    /// <summary>
    /// As the completion delegate: outside idle it plays a forced or chosen next clip, then snaps
    /// the sprite to spritePosX and moves ballToThrow to z -10. In idle it repeats Monster_Idle or,
    /// once breakIdle is set, plays Monster_BreakIdle and leaves idle with Monster_Jump queued as
    /// the forced clip.
    /// </summary>
    void animCueManager(tk2dAnimatedSprite sprite, int clipId)
    {

        if (!isIdle)
        {
            if (forceClip)
            {
                delay();
                anim.Play(clipToForce, 0);
                forceClip = false;
            }
            else
            {
                // Strictly inside ±maxSteps clip 3 plays, e.g. stepCount 1 with maxSteps 2. At
                // exactly 2 the clip is holder[4]; at -2 or beyond, a random holder entry other
                // than 3.
                if (stepCount < maxSteps && stepCount > -1*maxSteps)
                {
                    nextClip = 3;
                }
                else if (stepCount == 2)
                {
                    holderIndex = Random.Range(4, 4);
                    nextClip = holder[holderIndex];
                }
                else
                {
                    
                    do
                    {
                        // Any slot; the loop ends at the first pick whose clip is not 3.
                        holderIndex = Random.Range(0,holder.Length); // randomize the hold array for randomized animations.
                        nextClip = holder[holderIndex];
                    } while (nextClip == 3);
                    
                }
                anim.Play(nextClip, 0);
            }
            
            // Each completed clip outside idle snaps the sprite to the x tracked by step events,
            // at fixed y and z.
            transform.position = new Vector3(spritePosX, 0.96f, 23.5f);
            ballToThrow.transform.position = new Vector3 (0,0,-10);
        }
        else
        {
            if (!breakIdle)
            {
                anim.Play("Monster_Idle");
            } else
            {
                anim.Play("Monster_BreakIdle");
                breakIdle = false;
                isIdle = false;
                forceClip = true;
                clipToForce = "Monster_Jump";
            }
                
        }

    }
    
    /// <summary>
    /// Acts on the frame's eventInt only outside idle. Codes come in ± pairs; the sign matters only
    /// for steps, where it is the direction, and throws, where it is the hand.
    /// </summary>
    void frameEventManager(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        
        if (!isIdle)
        {
            frameEvent = frame.eventInt;
            // for monster shuffle animations. 1 / -1 give the step direction
            if (frameEvent == 1 || frameEvent == -1)
            {
                if (stepCount < maxSteps && stepCount > -1*maxSteps)// keeps him from stepping too far
                {
                    stepCount = stepCount + frameEvent;
                    spritePosX = spritePosX + frameEvent * 0.45f;
                }
                else if ((stepCount == maxSteps && frameEvent == -1) || (stepCount == -1*maxSteps && frameEvent == 1))
                {
                    stepCount = stepCount + frameEvent;
                    spritePosX = spritePosX + frameEvent * 0.45f;
                }
            }
        
            // for Monster throwing animations
            if (frameEvent == 2 || frameEvent == -2)  // 2 = left hand  || -2 = right hand
            {
                // Integer Random.Range excludes its upper bound, so only monsterGrowls[0] or [1]
                // is picked.
                audio.PlayOneShot(monsterGrowls[Random.Range(0,2)]);
                if (frameEvent == 2)
                    ballPosX = spritePosX + 0.8f;
                else
                    ballPosX = spritePosX + -0.8f;
            
                // Scans five slots: 1 aims at targets[i] and 2 at playerTargets[i]; each hit
                // overwrites the same hand's LockOn, so the last marked slot sets the aim.
                LockOn hand = (frameEvent == 2 ? leftHand : rightHand).GetComponent("LockOn") as LockOn;
                for (i = 0; i < 5; i++)
                {
                    if (balls[i] == 1)
                    {
                        hand.throwStrength = this.throwStrength;
                        hand.player = targets[i];
                        audio.PlayOneShot(monsterThrow, 1.0f);
                        // makeBall only arms the hand; LockOn spawns the ball while its throwMode
                        // is 1. The throw sound plays once per marked slot.
                        hand.makeBall = 1;
                    } else if (balls[i] == 2)
                    {
                        hand.throwStrength = this.throwStrength;
                        hand.player = playerTargets[i];
                        audio.PlayOneShot(monsterThrow, 1.0f);
                        hand.makeBall = 1;
                    }
                        
                }
                Destroy(soccerBall, 1.5f);
            }

            // Landing code: plays the poof particles and spawns a mole for each of the five slots
            // whose code maps to a prefab.
            if (frameEvent == 32 || frameEvent == -32)
            {
                jumpPoof.particleSystem.Play();
            
                patternBegin = 0;
                patternEnd = 5;
            
                for (i = patternBegin; i < patternEnd; i++)
                {
                    // Codes 1 to 5 map to moleClass[0] to [4], 8 to [5] and 9 to [6]; any other
                    // code leaves the slot empty.
                    if (moles[i] == 1)
                    {
                        Instantiate(moleClass[0], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }
                    if (moles[i] == 2)
                    {
                        Instantiate(moleClass[1], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }
                    if (moles[i] == 3)
                    {
                        Instantiate(moleClass[2], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }
                    if (moles[i] == 4)
                    {
                        Instantiate(moleClass[3], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }
                    if (moles[i] == 5)
                    {
                        Instantiate(moleClass[4], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }	
                    if (moles[i] == 8)  // short tapper
                    {
                        Instantiate(moleClass[5], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }	 
                    if (moles[i] == 9)  // tap twice
                    {
                        Instantiate(moleClass[6], new Vector3(triPatternsHolder[i].x, triPatternsHolder[i].y, triPatternsHolder[i].z), monster.transform.rotation);
                    }
                }
                
                Debug.Log ("Monster landed!");
            }
        
            // Code 25 starts a camera shake by setting shake on the main camera's cameraShake
            // component.
            if (frameEvent == 25 || frameEvent == -25)
                (maincam.GetComponent("cameraShake") as cameraShake).shake = 1;
        
        
            if (frameEvent == 13 || frameEvent == -13)
            {
                audio.PlayOneShot(monsterJump, 0.3f);
            }
        }
    }
    
    void Update()  // will use this script to store basic game and animation variables
    {
        
        jumpTimer -= 1 * Time.deltaTime;
        
        // A drop from positive gameSpeed to 0 between frames marks a sudden pause, which the else
        // branch below handles once.
        if (oldSpeed > 0 && gameSpeed == 0)
        {
            suddenPause = true;
        } 

        // Any positive speed asks the next idle completion to break out of idle; zero keeps the
        // monster idle and clears that request.
        if (gameSpeed > 0)
        {
            breakIdle = true;
        } else
        {
            // e.g. gameSpeed 1 then 0: suddenPause is set, spritePosX and position reset,
            // Monster_Idle plays, and the flag clears so the reset runs only once.
            if (suddenPause){
                spritePosX = 0;
                transform.position = new Vector3(spritePosX, 0.96f, 23.5f); // vital for position resets
                anim.Play("Monster_Idle");
                suddenPause = false;
            }
            breakIdle = false;
            isIdle = true;
        }
        
        // The delegates are reassigned every frame while lost is 0; once lost is nonzero this
        // method stops reassigning them and oldSpeed stops updating.
        if (lost == 0)
        {
            anim.animationEventDelegate = frameEventManager;
            anim.animationCompleteDelegate = animCueManager;
            oldSpeed = gameSpeed;
        }
    }
}
