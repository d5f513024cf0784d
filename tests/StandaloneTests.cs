/*
 * Loads small single-purpose scenes in turn (screen tools, level colours, a JSON fetch, the older
 * keeper, a ball thrower, the menu avatar and the Mecanim rigs) and checks each component's
 * visible effect, then two plain helpers. In and the two Near overloads compare animator states,
 * colours and vectors, the latter within 0.01 of summed channel difference or distance. Dispose
 * clears the static StayIdle flag, which one test turns on and which would otherwise outlast it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class StandaloneTests : SceneTest, IDisposable
{
	/// <summary>
	/// xUnit builds and disposes a fresh instance per test, so this runs after every test in the
	/// class.
	/// </summary>
	public void Dispose() => CORE_Anim_Controller.StayIdle = false;

	static bool In(string obj, string state) => Get<Animator>(obj).GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + state);
	static Color ColorOf(string obj) => Engine.Find(obj).renderer.sharedMaterial.color;
	static void Near(Color want, Color got) => Assert.True(Math.Abs(want.r - got.r) + Math.Abs(want.g - got.g) + Math.Abs(want.b - got.b) + Math.Abs(want.a - got.a) < 0.01f, got.ToString());
	static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 0.01f, got.ToString());

	[Fact]
	public void AspectRatioLockLetterboxesTheCameraToSixteenByNine()
	{
		Start("ScreenToolsInEditor");
		Rect r = Get<Camera>("GameCamera").rect;
		Assert.Equal((0f, 0.05f, 1f, 0.9f), (r.x, (float)Math.Round(r.y, 3), r.width, (float)Math.Round(r.height, 3)));
	}

	[Fact]
	public void CameraConvertTakesTheImportedCamerasPoseParentAndAngle()
	{
		Start("ScreenToolsInEditor");
		Run("frames 1");
		Transform cam = Engine.Find("GameCamera").transform, maya = Engine.Find("MayaCamera").transform;
		Assert.Same(maya, cam.parent);
		Near(new Vector3(0, 5, 10), cam.position);
		Assert.True(Quaternion.Angle(maya.rotation * Quaternion.Euler(0, 180, 0), cam.rotation) < 0.1f);
		// The field of view is the imported angle scaled by 0.596: 54 * 0.596 = 32.184.
		Assert.Equal(54 * 0.596f, Get<Camera>("GameCamera").fov, 3);
	}

	[Fact]
	public void CustomResolutionLabelsEachResolutionAndTheScreenInTheEditor()
	{
		Start("ScreenToolsInEditor");
		Run("frames 1");
		Assert.Contains("[gui] Label \"320x240\"\n[gui] Box \"\"\n[gui] Label \"400x240\"", Screen.ToString());
		Assert.Contains("[gui] Label \"960x640\"\n[gui] Box \"\"\n[gui] Label \"1920x1200\"", Screen.ToString());
	}

	[Fact]
	public void SpriteSheetOffsetStepsThroughTheCellsAtItsFrameRate()
	{
		Start("ScreenTools");
		Run("frames 141");
		Vector2 offset = Engine.Find("SpriteSheet").renderer.material.GetTextureOffset("_MainTex");
		Assert.Equal((0.75f, 0.75f), (offset.x, offset.y));
	}

	[Fact]
	public void ScreenToolsOffTheirMainCase()
	{
		Start("ScreenTools");
		Run("set GameCamera CameraConvert.mayaCameraAngleOfView -1\nset SpriteSheet AnimatedAnimatedTextureExtendedUV.totalCells 0\nframes 1");
		// A player platform draws no markers; a negative angle keeps the field of view; no cells divide by zero.
		Assert.DoesNotContain("[gui]", Screen.ToString());
		Assert.Contains("ERROR: mayaCameraAngleOfView should be greater than 0. It's = -1", Screen.ToString());
		Assert.Equal(60f, Get<Camera>("GameCamera").fov);
		Assert.Contains("ERROR: DivideByZeroException", Screen.ToString());
		// A screen too short for 16:9 gets bars at the sides.
		UnityEngine.Screen.SetResolution(1920, 900, false);
		Run("load ScreenTools\nframes 1");
		Rect r = Get<Camera>("GameCamera").rect;
		Assert.Equal((0.083f, 0f, 0.833f), ((float)Math.Round(r.x, 3), r.y, (float)Math.Round(r.width, 3)));
	}

	[Fact]
	public void EnvLevelColorGivesTheObjectsTheHueOfTheSavedLevel()
	{
		Start("LevelColors");
		Run("pref PHASE_1 13\nframes 1");
		// Level 13: hue 0.33, saturation and brightness kept.
		Near(new Color(0.212f, 0.8f, 0.2f), ColorOf("Ground"));
		Near(new Color(0.408f, 0.8f, 0.4f), ColorOf("Sky"));
	}

	[Fact]
	public void EnvLevelColor2ColoursItsNamedPartsWithTheLevelHue()
	{
		Start("LevelColors");
		// SetLevelColor 25 gives every named part the same colour, so one expected value serves
		// all four.
		Run("frames 1\nclick Stage SetLevelColor 25");
		foreach (string part in new[] { "field", "row1_lf", "row5_rt", "stage2_banner_bg" }) Near(new Color(0.2f, 0.69f, 0.9f), ColorOf(part));
	}

	[Fact]
	public void LevelColourRules()
	{
		Start("LevelColors");
		Run("frames 1");
		// No saved level matches no band: the hue stays at its start, 0.
		Near(new Color(0.8f, 0.2f, 0.2f), ColorOf("Ground"));
		// A level past the bands keeps the last hue.
		Run("click Stage SetLevelColor 25\nclick Stage SetLevelColor 35");
		Near(new Color(0.2f, 0.69f, 0.9f), ColorOf("field"));
		// A missing part stops the loop there with the error the code meets.
		UnityEngine.Object.Destroy(Engine.Find("row4_lf"));
		// Level 5 recolours the field, then the loop meets the destroyed row4_lf and stops, so
		// stage2_banner_bg keeps its level 25 colour.
		Run("frames 1\nclick Stage SetLevelColor 5");
		Assert.Contains("ERROR: NullReferenceException", Screen.ToString());
		Near(new Color(0.2f, 0.9f, 0.9f), ColorOf("field"));
		Near(new Color(0.2f, 0.69f, 0.9f), ColorOf("stage2_banner_bg"));
	}

	[Fact]
	public void JsonQueryLogsTheRawResponseOfItsUrl()
	{
		// Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
		// HttpListener can take that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		using HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// Only the first request is answered, with a fixed JSON body.
		server.GetContextAsync().ContinueWith(t => { t.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"SubscriberMailingList\":[]}")); t.Result.Response.Close(); });
		Start("JSONQuery");
		Run("set JSONQuery JSONQueryTest.url http://127.0.0.1:" + port + "/lists");
		// The fetch completes on its own time, so the test polls up to 500 frames with 10 ms
		// sleeps until the body shows in the log.
		for (int i = 0; i < 500 && !Screen.ToString().Contains("Subscriber"); i++) { Run("frames 1"); Thread.Sleep(10); }
		Assert.Contains("******** raw string ********\n{\"SubscriberMailingList\":[]}\n", Screen.ToString());
	}

	[Fact]
	public void OlderKeeperLandsShakesTheCameraSweepsAndStops()
	{
		Start("OlderKeeper");
		Transform keeper = Engine.Find("Keeper").transform, cam = Engine.Find("Camera").transform, eye = Engine.Find("eyeLF").transform;
		Run("frames 1");
		// On the first frame the keeper lands: landing sound, blockFront clip and a camera shake
		// that moves the camera off its rest spot.
		Assert.Contains("[sound] landing", Screen.ToString());
		Assert.True(keeper.animation.IsPlaying("blockFront"));
		Assert.Equal(1, Get<cameraShake>("Camera").shake);
		Assert.NotEqual(new Vector3(0, 2, -12), cam.position);
		// Sixty frames in, the shake is over, the camera is back at (0, 2, -12) and the keeper
		// still at x 0.
		Run("frames 59");
		Assert.Equal(0, Get<cameraShake>("Camera").shake);
		Assert.Equal(new Vector3(0, 2, -12), cam.position);
		Assert.Equal(0f, keeper.position.x);
		// The sweep then reaches x about 1 after 60 frames and returns to about 0 after another
		// 60, with the eye aimed at the player.
		Run("frames 60");
		Assert.InRange(keeper.position.x, 0.95f, 1.01f);
		Run("frames 60");
		Assert.InRange(keeper.position.x, -0.1f, 0.1f);
		Assert.True(Vector3.Dot(eye.forward, (Engine.Find("Player").transform.position - eye.position).normalized) > 0.99f);
		Get<MonsterGoalAI1>("Keeper").StopAI();
		Run("frames 1");
		Assert.Equal(Vector3.zero, keeper.position);
		Assert.True(keeper.animation.IsPlaying("idle"));
	}

	[Fact]
	public void OlderKeeperBlocksRightThenCelebratesAndIdles()
	{
		Start("OlderKeeper");
		Transform keeper = Engine.Find("Keeper").transform, block = Engine.Find("Block").transform;
		// A block flag set mid-sweep is cleared by the sweep; the game stops the sweep first.
		Run("frames 90\nset Keeper MonsterGoalAI1.blockRight 1\nframes 1");
		Assert.Equal(0, Get<MonsterGoalAI1>("Keeper").blockRight);
		// With both move flags cleared the block stays set: after 61 frames the keeper is mirrored
		// (scale x -0.65) and the block object sits at x -2.
		Run("set Keeper MonsterGoalAI1.moveRight 0\nset Keeper MonsterGoalAI1.moveLeft 0\nset Keeper MonsterGoalAI1.blockRight 1\nframes 61");
		Assert.Equal((-0.65f, -2f), (keeper.localScale.x, block.position.x));
		Assert.True(keeper.animation.IsPlaying("blockRight"));
		Run("frames 70\nset Keeper MonsterGoalAI1.won 1\nframes 1");
		Assert.True(keeper.animation.IsPlaying("winInGame"));
		Run("frames 130");
		// Splitting on the roar text gives two pieces, so the win roared once; the mirror, block
		// and position are then undone.
		Assert.Equal(2, Screen.ToString().Split("[sound] roar").Length);
		Assert.Equal((0.65f, 0f, Vector3.zero), (keeper.localScale.x, block.position.x, keeper.position));
		Assert.True(keeper.animation.IsPlaying("idle"));
	}

	[Fact]
	public void OlderKeeperRunsOneGuardAtATime()
	{
		Start("OlderKeeper");
		Run("frames 90\nset Keeper MonsterGoalAI1.jumpRight 1\nframes 30");
		// The jump lands once, not once a frame.
		Assert.Equal(3, Screen.ToString().Split("[sound] landing").Length);
		Run("frames 100\nset Keeper MonsterGoalAI1.moveRight 0\nset Keeper MonsterGoalAI1.moveLeft 0\nset Keeper MonsterGoalAI1.blockLeft 1\nframes 150");
		// After the block and its hold the keeper shuffles on, with no late block replayed over it.
		Assert.True(Engine.Find("Keeper").animation.IsPlaying("shuffleRight"));
	}

	[Fact]
	public void LockOnTurnsToThePlayerAndThrowsOneBallPerRequest()
	{
		Start("LockOn");
		Transform thrower = Engine.Find("Thrower").transform;
		// makeBall is set after 60 frames of turning; the thrower faces (4, 0, -10) and one ball
		// spawns.
		Run("frames 60\nset Thrower LockOn.makeBall 1\nframes 1");
		Assert.True(Vector3.Dot(thrower.forward, (new Vector3(4, 0, -10) - thrower.position).normalized) > 0.99f);
		GameObject ball = Engine.Find("SoccerBall(Clone)");
		Assert.Equal(new Vector3(0, 2, -1), ball.transform.position);
		// The ball leaves with 8 forward and 6 up in the thrower's frame, and makeBall is cleared
		// so each request throws once.
		Near(thrower.TransformDirection(Vector3.forward * 8 + Vector3.up * 6), ball.GetComponent<Rigidbody>().velocity);
		Assert.Equal(0, Get<LockOn>("Thrower").makeBall);
		// The ball lives 89 further frames and is gone on the 90th; a destroyed Unity object
		// converts to false.
		Run("frames 89");
		Assert.True(ball);
		Run("frames 1");
		Assert.False(ball);
		Assert.Null(Engine.Find("SoccerBall(Clone)"));
	}

	[Fact]
	public void MenuAvatarAlternatesIdlesAndDancesAndSnapsBack()
	{
		Start("MenuAvatar");
		Transform avatar = Engine.Find("Avatar").transform;
		Animator anim = Get<Animator>("Avatar");
		Run("frames 30");
		// The avatar is moved away after 30 frames; by loop frame 50 it has snapped back to (1, 0,
		// 3).
		avatar.position = new Vector3(9, 9, 9);
		List<int> asked = new List<int>();
		for (int f = 0; f < 1200; f++)
		{
			Run("frames 1");
			int r = anim.GetInteger("RequestedState");
			// Only changes of RequestedState are recorded, and the first one only once it leaves
			// 0.
			if (asked.Count == 0 ? r != 0 : r != asked[asked.Count - 1]) asked.Add(r);
			// "Done" is normalized time: 0.6 of the 2 s idle is 1.2 s.
			if (f == 40) Assert.Empty(asked);
			if (f == 50) Near(new Vector3(1, 0, 3), avatar.position);
		}
		Assert.True(asked.Count >= 8, string.Join(",", asked));
		// The recorded requests alternate: even entries are idles 0 to 2, odd entries dances 4 to
		// 10.
		for (int i = 0; i < asked.Count; i++) Assert.InRange(asked[i], i % 2 == 0 ? 0 : 4, i % 2 == 0 ? 2 : 10);
	}

	[Fact]
	public void MenuAvatarStaysIdleOnRequestAndTakesMecStateSpeed()
	{
		Start("MenuAvatar");
		CORE_Anim_Controller avatar = Get<CORE_Anim_Controller>("Avatar");
		Run("frames 1\nset Avatar CORE_Anim_Controller.StayIdle True");
		avatar.MecState("MoonWalk", 1.5f);
		// MecState sets the request, 11 for MoonWalk, at once, but the speed of 1.5 only reaches
		// the animator on a later frame.
		Assert.Equal(11, avatar.stateToRequest);
		Assert.Equal(1f, Get<Animator>("Avatar").speed);
		for (int f = 0; f < 1200; f++)
		{
			Run("frames 1");
			// With StayIdle on, every one of the 1200 frames requests only an idle.
			Assert.InRange(Get<Animator>("Avatar").GetInteger("RequestedState"), 0, 2);
		}
		Assert.Equal(1.5f, Get<Animator>("Avatar").speed);
		// Left to dance, it goes next to the state asked for (MoonWalk is never a random pick).
		Run("set Avatar CORE_Anim_Controller.StayIdle False");
		avatar.MecState("MoonWalk", 1f);
		for (int f = 0; f < 600 && !In("Avatar", "MoonWalk"); f++) Run("frames 1");
		Assert.True(In("Avatar", "MoonWalk"));
	}

	[Fact]
	public void MecanimControllersPushRequestsAndFallBackFromOneShots()
	{
		Start("MecanimRigs");
		Run("frames 1");
		TD_Blocker_Anim_Controller blocker = Get<TD_Blocker_Anim_Controller>("Blocker");
		TD_Trunker_Anim_Controller trunker = Get<TD_Trunker_Anim_Controller>("Trunker");
		blocker.MecState("RightHigh", 1);
		Get<TD_Ramptilian_Anim_Controller>("Ramptilian").MecState("Open");
		trunker.MecState("Throw", 1);
		Engine.Find("Trunker").transform.localPosition = Vector3.one;
		Run("frames 2");
		Assert.True(In("Blocker", "RightHigh") && In("Ramptilian", "Open") && In("Trunker", "Throw"));
		// After the push the one-shot requests of the blocker and trunker are back to 0, while the
		// Ramptilian keeps 1.
		Assert.Equal((0, 1, 0), (blocker.stateToRequest, Get<TD_Ramptilian_Anim_Controller>("Ramptilian").stateToRequest, trunker.stateToRequest));
		Near(new Vector3(3, 0, 10), Engine.Find("Trunker").transform.position);
		int thrown = 0;
		for (int f = 0; f < 60; f++)
		{
			Run("frames 1");
			// ballThrown is true on exactly one of the 60 frames, when the BallThrown curve is
			// above 0.3.
			if (trunker.ballThrown) { thrown++; Assert.True(Get<Animator>("Trunker").GetFloat("BallThrown") > 0.3f); }
		}
		Assert.Equal(1, thrown);
		// Once the one-shots end the blocker and trunker fall back to Idle; the Ramptilian stays
		// Open.
		Assert.True(In("Blocker", "Idle") && In("Ramptilian", "Open") && In("Trunker", "Idle"));
	}

	[Fact]
	public void UnknownNamesAreKeptThrownOrNull()
	{
		Start("MecanimRigs");
		Run("frames 1");
		TD_Blocker_Anim_Controller blocker = Get<TD_Blocker_Anim_Controller>("Blocker");
		blocker.MecState("LeftLow", 1);
		blocker.MecState("Jump", 2);
		// After the unknown Jump the blocker's request reads 2 and its speed 2.
		Assert.Equal((2, 2f), (blocker.stateToRequest, blocker.animSpeed));
		// The other controllers throw KeyNotFoundException for a name they do not know.
		Assert.Throws<KeyNotFoundException>(() => Get<TD_Ramptilian_Anim_Controller>("Ramptilian").MecState("Jump"));
		Assert.Throws<KeyNotFoundException>(() => Get<TD_Trunker_Anim_Controller>("Trunker").MecState("Jump", 1));
		Start("MenuAvatar");
		Run("frames 1");
		Assert.Throws<KeyNotFoundException>(() => Get<CORE_Anim_Controller>("Avatar").MecState("Jump", 1));
		Start("PowerupSpawner");
		Assert.Null(Get<TdPowerupSpawner>("Spawner").Spawn("Rocket"));
	}

	[Fact]
	public void PowerupSpawnerPutsTheNamedPrefabAtItsOrigin()
	{
		Start("PowerupSpawner");
		Run("frames 1");
		GameObject shield = Get<TdPowerupSpawner>("Spawner").Spawn("Shield");
		Assert.Equal(("PowerupShield(Clone)", true), (shield.name, shield.activeInHierarchy));
		Assert.Same(Engine.Find("Spawner").transform, shield.transform.parent);
		// The clone is active, parented to the spawner and placed at its origin (0, 1, 30).
		Assert.Equal(new Vector3(0, 1, 30), shield.transform.position);
	}

	[Fact]
	public void HelpersTypeAnArrayListAndCopyGearStats()
	{
		Assert.Equal(new List<string> { "cap", "boots" }, new ArrayList { "cap", "boots" }.ToList<string>());
		// ToList<string> casts each element, so a non-string throws InvalidCastException.
		Assert.Throws<InvalidCastException>(() => new ArrayList { 7 }.ToList<string>());
		GearItem item = new GearItem { BodyDependancy = "female", GearDependancies = "TOP" };
		// Copy takes the four stats, ID and Type but leaves BodyDependancy and GearDependancies as
		// they were.
		item.Copy(new GearItem { Power = 1, Skill = 2, Speed = 3, Endurance = 4, ID = "cap", Type = GearItem.GearType.ACC, BodyDependancy = "male" });
		Assert.Equal((1f, 2f, 3f, 4f, "cap", GearItem.GearType.ACC, "female", "TOP"),
			(item.Power, item.Skill, item.Speed, item.Endurance, item.ID, item.Type, item.BodyDependancy, item.GearDependancies));
	}
}
