// Stand-in for the 2D Toolkit (tk2d) sprite animator: tk2dAnimatedSprite plays clips of frames from its clip
// library (set by the scene; clip clipId from the start when playAutomatically) at each clip's frame rate in
// scaled time, calls animationEventDelegate on entering a frame that carries an event (eventInt not 0) and
// animationCompleteDelegate when the clip ends.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public int eventInt;
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 30;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dAnimatedSprite : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] library = new tk2dSpriteAnimationClip[0];
	public Action<tk2dAnimatedSprite, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame, int> animationEventDelegate;
	public Action<tk2dAnimatedSprite, int> animationCompleteDelegate;
	// The clip playing, or (set by the scene with playAutomatically) the one to play from the start.
	public int clipId;
	public bool playAutomatically;
	tk2dSpriteAnimationClip clip;
	int nextFrame, plays;
	float time;

	public void Play(string name) => Play(name, 0);
	public void Play(string name, float clipStartTime)
	{
		int id = Array.FindIndex(library, c => c != null && c.name == name);
		if (id < 0) Debug.LogError("tk2dAnimatedSprite " + this.name + ": no clip \"" + name + "\"");
		else Play(id, clipStartTime);
	}
	public void Play(int id, float clipStartTime)
	{
		if (id < 0 || id >= library.Length) { Debug.LogError("tk2dAnimatedSprite " + name + ": no clip " + id); return; }
		clip = library[id];
		clipId = id;
		time = clipStartTime;
		nextFrame = (int)(time * clip.fps);
		plays++;
	}

	void Start() { if (playAutomatically) Play(clipId, 0); }

	void Update()
	{
		if (clip == null || clip.fps <= 0) return;
		time += Time.deltaTime;
		int play = plays, n = clip.frames.Length;
		while (play == plays && clip != null && nextFrame <= time * clip.fps)
		{
			int k = nextFrame++;
			if (k >= n) { clip = null; animationCompleteDelegate?.Invoke(this, clipId); return; }
			tk2dSpriteAnimationFrame frame = clip.frames[k];
			if (frame != null && frame.eventInt != 0) animationEventDelegate?.Invoke(this, clip, frame, k);
		}
	}
}
