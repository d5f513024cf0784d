using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the example's own scene code and records what the engine prints.</summary>
public abstract class SceneTest
{
	protected readonly StringWriter Screen = new StringWriter();

	protected void Start(string scene)
	{
		Scenes.Load(scene);
		Engine.Out = Screen;
	}

	protected void Run(string commands) => Host.RunAll(commands);

	protected static T Get<T>(string obj) where T : Component => Engine.Find(obj).GetComponent<T>();
}
