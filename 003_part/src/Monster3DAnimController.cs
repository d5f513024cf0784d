/*
 * Runs the monster's legacy animation cues. Start sets block and shuffle distances, adds an event
 * at 0.1 s that calls triggerCue to ten clips, and cues idle. Update calls Play while runCue is
 * set and slides the transform during a block. Cue crossfades block clips at once; other cues wait
 * for Play, which queues any transition and the cued clip and clears runCue until the next event.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster3DAnimController : MonoBehaviour {
	private float shuffleLeft_Move = 0f;
	private float shuffleRight_Move = 0f;
	private float blockLeft_Move = 0f;
	private float blockRight_Move = 0f;

	public string currentState;
	
	private AnimationState clip2Play;
	
	public string cuedClip;
	private float cuedClipSpeed;
	
	//set animation data
	private int animFPS = 24;
	private Dictionary <string, int>framesInAnim = new Dictionary <string, int>();
	private Dictionary <string, float>animDistance = new Dictionary <string, float>();
	
	public float defIdle = 1;
	
	bool runCue = true;
	
	
	// Use this for initialization
	void Start () {
		//initialize animation data
		framesInAnim.Add("shuffleLeft",19);
		framesInAnim.Add("shuffleRight",19);
		framesInAnim.Add("blockLeft",21);
		framesInAnim.Add("blockRight",21);
		
		animDistance.Add("shuffleLeft",0f);
		animDistance.Add("shuffleRight",0f);
		animDistance.Add("blockLeft",3f);
		animDistance.Add("blockRight",3f);
		
		//get movement values
		shuffleLeft_Move = 0f;
		shuffleRight_Move = 0f;
		// -1f*21/24*3 gives -2.625 units per second at speed 1; the shuffles are set to 0 and are
		// never passed to MoveIf.
		blockLeft_Move = -1f* framesInAnim["blockLeft"]/animFPS* animDistance["blockLeft"];
		blockRight_Move = 1f* framesInAnim["blockRight"]/animFPS* animDistance["blockRight"];
		
		AnimationEvent event1 = new AnimationEvent();
		event1.functionName = "triggerCue";
		event1.time = .1f;
		animation["shuffleLeft"].clip.AddEvent(event1);
		animation["shuffleRight"].clip.AddEvent(event1);
		animation["idle"].clip.AddEvent(event1);
		animation["throwLeft"].clip.AddEvent(event1);
		animation["throwRight"].clip.AddEvent(event1);
		animation["blockLeft"].clip.AddEvent(event1);
		animation["blockRight"].clip.AddEvent(event1);
		animation["blockFront"].clip.AddEvent(event1);
		animation["winInGame"].clip.AddEvent(event1);
		animation["loseInGame"].clip.AddEvent(event1);
		
		
		Cue("idle", defIdle);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (runCue )
			Play ();
		
		MoveIf ("blockLeft", blockLeft_Move);
		MoveIf ("blockRight", blockRight_Move);
	}
	
	void triggerCue()
	{
		runCue = true;
	}
	
	public void Cue(string name, float speed) //animation trigger
	{
		cuedClip = name;
		cuedClipSpeed = speed;
		
		if (cuedClip == "blockLeft") {
			animation.CrossFade("blockLeft", .1f); 					
		}
		if (cuedClip == "blockRight") {
			animation.CrossFade("blockRight", .1f); 					
		}
		
	}
	
	void Play()
	{
		// Block cues skip all queuing and leave runCue set, so Play runs every frame but only
		// updates currentState.
		if (cuedClip != "blockLeft" && cuedClip != "blockRight") 
		{
			runCue = false;
		
			// Returning to idle from any other clip queues the default2Idle transition first.
			if (currentState != "idle" && cuedClip == "idle")
				animation.PlayQueued ("default2Idle");						

			else 
			{
				if (cuedClip != "idle" && currentState == "idle") 
				{
					// Leaving idle: a shuffle queues idle2Default with a 0.3 s crossfade, while
					// any other clip starts at once with Play, cutting the idle short.
					if (cuedClip != "shuffleLeft" &&  cuedClip != "shuffleRight" ){
                      animation.Play(cuedClip);
					}
						else 
					{
						animation.CrossFadeQueued ("idle2Default", .3f);

					}
				}

				if (cuedClip != "idle" ) 
				{
					// After a throw, a cue that is not a shuffle also starts at once instead of
					// waiting in the queue.
					if (currentState == "throwLeft" || currentState == "throwRight") 
					{
						if (cuedClip != "shuffleLeft" &&  cuedClip != "shuffleRight" )
                    		animation.Play(cuedClip);
					}
				}
			}
			
			clip2Play = animation.PlayQueued (cuedClip);
			clip2Play.speed = cuedClipSpeed;
		}
		currentState = cuedClip;
	}
		
	
	private void MoveIf(string name, float distance)
	{
		// clip2Play stays null until Play first queues a clip, so no movement happens before that.
		if (clip2Play == null)
			return;
		
		// Scaled by the block state's own speed, e.g. 2.625 at speed 1 and 60 fps moves about
		// 0.044 units per frame.
		if (animation.IsPlaying(name) )
			
			transform.Translate(animation[name].speed*distance*Time.deltaTime,0,0);
	}
	
	void DefaultIdle(float speed) //animation trigger
	{
		defIdle = speed;
	}
}
