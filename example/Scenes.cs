// The scenes, built in code as the engine's scene files would hold them: game objects, children,
// components with their inspector fields, and blank placeholders for art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
class SceneAttribute : Attribute
{
	public readonly string Name;
	public SceneAttribute(string name) { Name = name; }
}

public static partial class Scenes
{
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
	public static IEnumerable<string> Names { get { if (builders.Count == 0) Register(); return builders.Keys; } }

	/// <summary>Starts the engine afresh with the named scene; the game's own level loads come back here.</summary>
	public static void Load(string name)
	{
		Engine.Reset();
		ServiceManager.Reset();
		Engine.SceneBuilder = Build;
		Engine.BuildScene(() => Build(name));
	}

	static void Build(string name)
	{
		if (builders.Count == 0) Register();
		if (builders.TryGetValue(name, out Action build)) build();
		else Engine.Out.WriteLine("no scene named " + name);
	}

	// Every method marked [Scene] builds the scene of that name.
	static void Register()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
			foreach (SceneAttribute a in m.GetCustomAttributes<SceneAttribute>()) builders[a.Name] = (Action)m.CreateDelegate(typeof(Action));
	}

	// Helpers for placeholders, as the imported assets would be.
	internal static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}
	internal static T Add<T>(GameObject g, Action<T> setup = null) where T : Component
	{
		T c = g.AddComponent<T>();
		setup?.Invoke(c);
		return c;
	}
	// A visible placeholder: an object with a renderer.
	internal static GameObject Shown(string name, Transform parent, Vector3 position = default)
	{
		GameObject g = Obj(name, parent, position);
		Rend(g);
		return g;
	}
	// A placeholder animator controller: (name, RequestedState value, length in s, loops, float curves over normalized time).
	internal static RuntimeAnimatorController Controller(params (string name, int requested, float length, bool loop, (string, Func<float, float>)[] curves)[] states) =>
		new RuntimeAnimatorController
		{
			states = states.Select(s => new RuntimeAnimatorController.State
			{
				name = s.name, requested = s.requested, length = s.length, loop = s.loop,
				curves = (s.curves ?? new (string, Func<float, float>)[0]).ToDictionary(c => c.Item1, c => c.Item2)
			}).ToList()
		};
	internal static Renderer Rend(GameObject g) => Add<Renderer>(g, r => r.sharedMaterial = new Material { name = g.name });
	internal static Texture2D Tex(string name) => new Texture2D { name = name };
	internal static AudioClip Sound(string name) => new AudioClip { name = name };
	internal static Animation Anim(GameObject g, params (string name, float length)[] clips)
	{
		Animation a = Add<Animation>(g);
		foreach (var (name, length) in clips) a.AddClip(new AnimationClip(name, length), name);
		return a;
	}

	/// <summary>The kicking practice: the player, the ball it kicks and a teammate that follows the ball.</summary>
	[Scene("Practice")]
	static void Practice()
	{
		Obj("SoccerPlayer", null, new Vector3(0, 0, -2));
		GameObject ball = Obj("Ball", null, new Vector3(0, 0.5f, 0));
		Rend(ball);
		Add<Rigidbody>(ball, r => r.useGravity = false);
		Add<SwipeDetector>(ball);
		Add<PlayerController>(ball, p => { p.strengthBar = Tex("strengthBar"); p.loftBar = Tex("loftBar"); });
		Add<BallHit>(ball);
		GameObject mate = Obj("Teammate", null, new Vector3(10, 0, 10));
		Add<AvatarFollower>(mate);
	}

	/// <summary>The avatar maker: an avatar in its idle loop with shirt, shorts, hair and body to change.</summary>
	[Scene("AvatarMaker")]
	static void AvatarMakerScene()
	{
		GameObject avatar = Obj("Avatar");
		Anim(avatar, ("InitialIdle", 2f));
		Add<AvatarCreatorMovement>(avatar);
		foreach (string part in new[] { "shirt", "short", "hair2", "body" }) Rend(Obj(part, avatar.transform));
		Add<AvatarMaker>(Obj("AvatarMaker"), m => m.jerseys = Enumerable.Range(0, 4).Select(i => (Texture)Tex("jersey" + i)).ToArray());
	}
}
