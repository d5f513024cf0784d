/*
 * Drives the avatar's legacy Animation component with a small cue state machine. Cue only stores
 * the next clip and speed. Play runs from Update once triggerCue has set runCue; triggerCue is
 * fired by events that Start adds at 0.1 s and 0.5 s to six clips, so a new cue starts at the next
 * event of the clip already playing. Play queues any transition clip and then the cued clip and
 * records it as currentState, while the dribble clips slide the transform along x.
 */
using UnityEngine;
using System.Collections.Generic;

public class Avatar3DAnimController : MonoBehaviour {
	
	private float dribbleLeft_Move = 0f;
	private float dribbleRight_Move = 0f;

	public string currentState;
	
	private AnimationState clip2Play;
	private AnimationState transition2Play;
	
	public string cuedClip;
	private float cuedClipSpeed;
	public bool cuedClipLoop;
	
	//set animation data
	private int animFPS = 24;
	private Dictionary <string, int>framesInAnim = new Dictionary <string, int>();
	private Dictionary <string, float>animDistance = new Dictionary <string, float>();
	
	public float defIdle = 1;
	
	public bool runCue = true;
	
	
	// Use this for initialization
	void Start () {
		//initialize animation data
		framesInAnim.Add("dribbleLeft",23);
		framesInAnim.Add("dribbleRight",23);
		
		animDistance.Add("dribbleLeft",.54f);
		animDistance.Add("dribbleRight",.54f);
		
		//get movement values
		dribbleLeft_Move = -1f* framesInAnim["dribbleLeft"]/animFPS* animDistance["dribbleLeft"];
		dribbleRight_Move = 1f* framesInAnim["dribbleRight"]/animFPS* animDistance["dribbleRight"];
		
		
		// One event object is added to every clip, so each pass through a clip gives two chances,
		// at 0.1 s and 0.5 s, to let a pending cue through.
		AnimationEvent event1 = new AnimationEvent();
		event1.functionName = "triggerCue";
		event1.time = .1f;
		animation["idleShort"].clip.AddEvent(event1);
		animation["dribbleLeft"].clip.AddEvent(event1);
		animation["dribbleRight"].clip.AddEvent(event1);
		animation["kick"].clip.AddEvent(event1);
		animation["kickScissor"].clip.AddEvent(event1);
		animation["kickVolley"].clip.AddEvent(event1);
		
		AnimationEvent event2 = new AnimationEvent();
		event2.functionName = "triggerCue";
		event2.time = .5f;
		animation["idleShort"].clip.AddEvent(event2);
		animation["dribbleLeft"].clip.AddEvent(event2);
		animation["dribbleRight"].clip.AddEvent(event2);
		animation["kick"].clip.AddEvent(event2);
		animation["kickScissor"].clip.AddEvent(event2);
		animation["kickVolley"].clip.AddEvent(event2);
		
		Cue("idleShort", defIdle);
	}
	
	// Update is called once per frame
	void Update () {
		
		// runCue starts true so the first frame plays idleShort; after that triggerCue sets it
		// again.
		if (runCue )
			Play ();
		
		
		MoveIf ("dribbleLeft", dribbleLeft_Move);
		MoveIf ("dribbleRight", dribbleRight_Move);
		
		if (!animation.isPlaying)
			Cue ("idleShort", defIdle);
	}
	
	private void triggerCue()
	{
		runCue = true;
	}

	
	/// <summary>
	/// Only records the request; nothing changes until Play runs on a later frame.
	/// </summary>
	public void Cue(string name, float speed) //animation trigger
	{
		cuedClip = name;
		cuedClipSpeed = speed;
	}
	
	void Play()
	{	
		runCue = false;
		
		// On the first Play, currentState is null, so this branch runs with cuedClip idleShort,
		// matches no inner case, and only the final PlayQueued starts idleShort.
		if (currentState != "idleShort") {
			
			if (cuedClip == "idleShort") 
			{
				if (currentState == "dribbleLeft") 
				{
					clip2Play = animation.CrossFadeQueued ("dribbleLeft2Default", .15f, QueueMode.CompleteOthers);
					clip2Play.speed = cuedClipSpeed;
				}

				if (currentState == "dribbleRight") 
				{
					clip2Play = animation.CrossFadeQueued ("dribbleRight2Default", .15f, QueueMode.CompleteOthers);
					clip2Play.speed = cuedClipSpeed;
				}
			}
			
			// Entering a dribble from a clip that is neither idle nor a dribble queues the
			// matching default2Dribble intro; switching straight between the two dribbles queues
			// no transition.
			if (currentState != "dribbleLeft" && currentState != "dribbleRight" )
			{
				if (cuedClip == "dribbleLeft") 
				{
					clip2Play = animation.PlayQueued ("default2DribbleLeft"); 
					clip2Play.speed = cuedClipSpeed;
				}
				
				if (cuedClip == "dribbleRight")
				{
					clip2Play = animation.PlayQueued ("default2DribbleRight"); 
					clip2Play.speed = cuedClipSpeed;
				}
			}
		}
		else if (cuedClip != "idleShort") { //currentState == idleShort	
			
			//cuedClip == "Left" or "Right"
			if (cuedClip == "dribbleRight" || cuedClip == "dribbleLeft")
			{
				if (cuedClip == "dribbleLeft") 
				{
					clip2Play = animation.CrossFadeQueued ("default2DribbleLeft", 0.1f, QueueMode.CompleteOthers);
					// From idle the intro runs at a fixed 1.5 rather than the cued speed.
					clip2Play.speed = 1.5f;
				}
				if (cuedClip == "dribbleRight")
				{
					clip2Play = animation.CrossFadeQueued ("default2DribbleRight", 0.1f, QueueMode.CompleteOthers); 
					clip2Play.speed = 1.5f;
				}
			}
			
			//cuedClip != "dribbleRight" && != "dribbleLeft"
			else 
			{ 	
				clip2Play = animation.CrossFadeQueued("defaultPose", .1f, QueueMode.CompleteOthers);
				clip2Play.speed = cuedClipSpeed;
			}
		}

		//move dribbles back to defaultPose
		if (currentState == "dribbleLeft" ||  currentState == "dribbleRight") {
			// Leaving a dribble for any clip other than idle or a dribble queues its outro here;
			// the idle case was handled above.
			if (cuedClip != "idleShort" && cuedClip != "dribbleLeft" && cuedClip != "dribbleRight") 
			{
				if  (currentState == "dribbleLeft")
				{
					clip2Play = animation.PlayQueued ("dribbleLeft2Default"); 
					clip2Play.speed = cuedClipSpeed;
				}
				else 
				{ 
					clip2Play = animation.PlayQueued ("dribbleRight2Default"); 
					clip2Play.speed = cuedClipSpeed;
				}
			}
		}
			
		//play animation
		clip2Play = animation.PlayQueued (cuedClip); 
		// clip2Play ends as this queued state, so MoveIf scales movement by the cued speed.
		clip2Play.speed = cuedClipSpeed;
		
		currentState = cuedClip;
		
		//if animation not looping reset back to idle		
		if (cuedClip == "dribbleLeft" ||  cuedClip == "dribbleRight")
		{
			cuedClipLoop = true;
		} else 
		{
			cuedClipLoop = false;
		}
		
		// Dribbles keep their cue so each trigger queues them again; every other clip is one-shot
		// and leaves idleShort at defIdle as the next cue.
		if (!cuedClipLoop) {
			cuedClip = "idleShort";
			cuedClipSpeed = defIdle;
		}
	}
	
	/// <summary>
	/// Moves along local x by distance times the speed of the last queued clip, e.g. 0.5175 at
	/// speed 1.5 is about 0.78 units per second; the outros and idle stop the movement.
	/// </summary>
	private void MoveIf(string name, float distance)
	{
		//only move while the dribble is playing
		if (animation.IsPlaying(name)  && !animation.IsPlaying("dribbleLeft2Default") &&  !animation.IsPlaying("dribbleRight2Default") && !animation.IsPlaying("idleShort"))
			transform.Translate(clip2Play.speed*distance*Time.deltaTime,0,0);
	}
	
	/// <summary>
	/// Sets the speed that later idle cues use, including the reset at the end of Play.
	/// </summary>
	void DefaultIdle(float speed) //animation trigger
	{
		defIdle = speed;
	}
}
