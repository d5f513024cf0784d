using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Script that controls the animation for each character that appears in Trunk-A-Dunk's scene
/// </summary>
[RequireComponent(typeof(Animator))]
public class CORE_Anim_Controller : MonoBehaviour {

    /// <summary>
    /// When set to true, this will cause the avatar to idle forever. Used in leaderboards
    /// </summary>
    public static bool StayIdle = false;

    /// <summary>
    /// Integer that references to the idle state
    /// </summary>
    public static int Idle = Animator.StringToHash("Base Layer.Idle");
    /// <summary>
    /// Integer that references to the super hand-eye state
    /// </summary>
    public static int Hand = Animator.StringToHash("Base Layer.Hand");
    /// <summary>
    /// Integer that references to the scouting/look state
    /// </summary>
    public static int Look = Animator.StringToHash("Base Layer.Look");
    /// <summary>
    /// Integer that references to the foot work state
    /// </summary>
    public static int Feet = Animator.StringToHash("Base Layer.Feet");
    /// <summary>
    /// Integer that references to the cat daddy dance state
    /// </summary>
    public static int CatDaddy = Animator.StringToHash("Base Layer.CatDaddy");
    /// <summary>
    /// Integer that references to the egyptian dance state
    /// </summary>
    public static int EgyptianDance = Animator.StringToHash("Base Layer.EgyptianDance");
    /// <summary>
    /// Integer that references to the highland dance state
    /// </summary>
    public static int HighlandDance = Animator.StringToHash("Base Layer.HighlandDance");
    /// <summary>
    /// Integer that references to the karate dance state
    /// </summary>
    public static int KarateMoves = Animator.StringToHash("Base Layer.KarateMoves");
    /// <summary>
    /// Integer that references to the running man dance state
    /// </summary>
    public static int RunningMan = Animator.StringToHash("Base Layer.RunningMan");
    /// <summary>
    /// Integer that references to the shadow boxing state
    /// </summary>
    public static int ShadowBoxing = Animator.StringToHash("Base Layer.ShadowBoxing");
    /// <summary>
    /// Integer that references to the hula dance state
    /// </summary>
    public static int HulaDance = Animator.StringToHash("Base Layer.HulaDance");
    /// <summary>
    /// Integer that references to the moon walk dance state
    /// </summary>
    public static int MoonWalk = Animator.StringToHash("Base Layer.MoonWalk");

    /// <summary>
    /// 0 is Idle
    /// </summary>
    private int idleCheck = 0;

    /// <summary>
    /// Used to specify which state we want it to go next
    /// </summary>
    public int stateToRequest = 0;
    /// <summary>
    /// Hash table that pairs string names to dance states
    /// </summary>
    Dictionary<string,int>  animState = new Dictionary<string,int> ();
    /// <summary>
    /// game object that is attached to this script
    /// </summary>
    public GameObject avatar;
    /// <summary>
    /// Animator class inside of this object
    /// </summary>
    private Animator anim;

    /// <summary>
    /// used for random avatar state when avatar transitions to a new state
    /// </summary>
    public int newState;
    /// <summary>
    /// When a random state is found, this is to be set to true
    /// </summary>
    public bool randFound = false;
    /// <summary>
    /// Used to say when the transition to the next animation state is able to begin
    /// </summary>
    public bool readyForStateChange = false;
    
    /// <summary>
    /// Speed at which the animation will be played
    /// </summary>
    public float animSpeed = 1.0f;
    /// <summary>
    /// the avatar's initial location at the beginning of a dance
    /// </summary>
    private Vector3 avatarLoc;


    /// <summary>
    /// Used to retrieve the dance state of an animation.
    /// </summary>
    private AnimatorStateInfo currentBaseState;

    /// <summary>
    /// State seen on the previous frame; compared each frame so the position is reset only when the
    /// state changes.
    /// </summary>
    private AnimatorStateInfo prevState;
    
    /// <summary>
    /// When avatar first starts
    /// </summary>
    void Start () {
		// assigns the anim class variable to the Animator class in the avatar
		anim = GetComponent<Animator>();
        // These integers are sent as the animator's RequestedState parameter. The numbers need not
        // follow list order (KarateMoves is 9, RunningMan is 7). MecState throws
        // KeyNotFoundException for any name not added here.
        animState.Add("Idle", 0);
        animState.Add("Hand", 1);
        animState.Add("Look", 2);
        animState.Add("Feet", 3);
        animState.Add("CatDaddy", 4);
        animState.Add("EgyptianDance", 5);
        animState.Add("HighlandDance",6);
        animState.Add("KarateMoves",9);
        animState.Add("RunningMan", 7);
        animState.Add("ShadowBoxing", 8);
        animState.Add("HulaDance", 10);
        animState.Add("MoonWalk", 11);
        // Captured once at Start; every later reset snaps back to this point, so moving the object
        // after Start means updating it.
        avatarLoc = this.transform.position;
	}

    #region "Regular Update"
    /// <summary>
    /// Runs every frame: pick a random dance, wait until the clip reports it is done, then request
    /// the next state, alternating between idle variants and dances.
    /// </summary>
    void Update () {
        
        // used to store the current state of animation , used to figure out if finished
        currentBaseState = anim.GetCurrentAnimatorStateInfo(0);

        // checks to see if the current state is the same of the previous
        //  makes sure the avatars center does not drift and disturb randomness
        if (currentBaseState.nameHash != prevState.nameHash)
        {
            // Snap back to the start point whenever the animator enters a different state, so one
            // dance's root motion does not carry into the next.
            this.transform.position = avatarLoc;
            prevState = currentBaseState;
        }

        //------AVATAR 'AI' STUFF HERE-----

        // grabs a random dance state that is 4-10, by the end of the loop,
        // the avatar will be in a random state until a trigger sets it back to idle.

        if (!randFound)
        {
            // Range(int,int) excludes the max, so this yields 4 to 10 and MoonWalk (11) is never
            // picked at random. It is retried each frame until the pick differs from the current
            // request.
            newState = UnityEngine.Random.Range(4, 11);
            if (newState != stateToRequest)
            {
                randFound = true;
            }
        }

        // if we want the avatars to idle forever until set back, false.
        if (StayIdle)
        {
            // Overrides the random pick after it is made, so while the flag is set, non-idle turns
            // request state 0.
            stateToRequest = 0;
            newState = 0;
        }

        // used to exit animation and the loop to go back to idle
        if (anim.GetFloat("Done") >= 0.6f)
        {
            // "Done" is a float parameter driven by the animator; at 0.6 or above the current clip
            // counts as finished.
            readyForStateChange = true;
        }

        // if we're ready for a change from one state to the next
        if (readyForStateChange && randFound) 
        {
            // store the new state that we want to go into (4-10, or the one MecState asked for)
            stateToRequest = newState;
            
            // if we're in idle state
            if (idleCheck == 0)
            {
                // randomly idle between 0 and 2
                // this is to make the time spent in idle more natural
                stateToRequest = UnityEngine.Random.Range(0, 3);

                // move on to the new state
                anim.SetInteger("RequestedState", stateToRequest);
                
                // toggles idle check to move on when over
                idleCheck = 1;
            }
            else // if idle have us move on afterwards
            {
                // this is where the avatar will start to move around
                anim.SetInteger("RequestedState", stateToRequest);
                // Each change flips idleCheck, so requests alternate: an idle variant (0 to 2),
                // then the random dance, then idle again.
                idleCheck = 0;
            }
            

            anim.speed = animSpeed;
            FixDrift();

            // Clearing both flags restarts the cycle: a new random pick next frame, then another
            // wait for Done to reach 0.6.
            randFound = false;
            // reset these to want to change the state
            // basically go back to beginning of code
            readyForStateChange = false;
        }
    }

    /// <summary>
    /// LateUpdate runs after the animator has moved the avatar this frame, so this reset overrides
    /// the travel in these two dances.
    /// </summary>
    private void LateUpdate()
    {
        // if we're dancing to a song with lots of world center movements
        //  make sure to bring him back to whereever he was before!
        if (currentBaseState.nameHash == HighlandDance || currentBaseState.nameHash == RunningMan)
        {
            this.transform.position = avatarLoc;
        }
    }

    /// <summary>
    /// takes in a string variable to select which state we want to go to next and the speed we want to play the animation at
    /// this is used to trigger the animations via code instead of in editor.
    /// </summary>
    public void MecState(string anim2play,float speed)
    {
        // Only stores values; the state, as the next pick, and animSpeed are applied at the next
        // state change in Update.
        animSpeed = speed; // sets the g'vars to specified values
        stateToRequest = animState[anim2play];
        newState = stateToRequest;
        randFound = true;
        idleCheck = 1;
    }

    private void FixDrift()
    {
        // originally for fixing the avatars not being centered after completing a state
        
        Vector3.Lerp(this.transform.localPosition, Vector3.zero, Time.deltaTime * 10.0f);
        // Resetting rotation at each state change undoes any turn built up during a dance.
        this.transform.localRotation = Quaternion.identity;
    }
#endregion 
}
