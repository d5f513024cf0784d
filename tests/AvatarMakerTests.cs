/*
 * Drives the AvatarMaker scene with scripted frames, button clicks and keys, then reads back the
 * shirt's jersey texture, the maker's counter and changeStage fields, the short's colour and the
 * avatar's clip. Each test starts the scene fresh, and each assertion sees the state after exactly
 * the frames scripted before it.
 */
using UnityEngine;
using Xunit;

public class AvatarMakerTests : SceneTest
{
	/// <summary>
	/// The ?. gives null when the material has no main texture, so the assertion fails on the value
	/// instead of throwing.
	/// </summary>
	static string Jersey() => Engine.Find("shirt").renderer.material.mainTexture?.name;

	[Fact]
	public void JerseysStepInOrderAtMostOncePerDelay()
	{
		Start("AvatarMaker");
		Run("frames 1\nbutton >\nframes 1");
		Assert.Equal("jersey1", Jersey());
		Run("button <\nframes 1\nkey d\nframes 10\nrelease d");
		Assert.Equal("jersey1", Jersey());
		Run("frames 120\nbutton >\nframes 121\nkey a\nframes 1\nrelease a\nframes 121");
		Assert.Equal("jersey3", Jersey());
		// From jersey3, two presses one frame apart end on jersey0 with counter 0: the list wraps
		// and the second press falls inside the delay.
		Run("button >\nframes 1\nbutton >\nframes 1");
		Assert.Equal(0, Get<AvatarMaker>("AvatarMaker").counter);
		Assert.Equal("jersey0", Jersey());
	}

	[Fact]
	public void ChangeStepsTheStageThenArrowsColourThatPart()
	{
		Start("AvatarMaker");
		Run("frames 1\nbutton Change\nframes 1");
		Assert.Equal(1, Get<AvatarMaker>("AvatarMaker").changeStage);
		Color before = Engine.Find("short").renderer.material.color;
		Run("frames 121\nkey d\nframes 1\nrelease d");
		Assert.NotEqual(before, Engine.Find("short").renderer.material.color);
		Run("frames 121\nkey w\nframes 1\nrelease w\nframes 121\nkey s\nframes 1\nrelease s\nframes 121\nbutton Change\nframes 1");
		Assert.Equal(0, Get<AvatarMaker>("AvatarMaker").changeStage);
	}

	[Fact]
	public void AvatarLoopsItsIdle()
	{
		Start("AvatarMaker");
		Run("frames 300");
		Assert.True(Engine.Find("Avatar").animation.IsPlaying("InitialIdle"));
	}
}
