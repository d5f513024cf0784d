// Scenes for the stand-alone scripts: camera and screen tools, level colours, the JSON query, the older
// keeper, the lock-on thrower, the menu avatar's dances, the runner's Mecanim rigs and the power-up spawner.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The game camera with the screen tools and the imported camera it matches; a sprite-sheet quad.
	/// Built on the screen and platform the host has (a 1024x768 player unless the host sets another).</summary>
	[Scene("ScreenTools")]
	static void ScreenToolsScene()
	{
		GameObject rig = Obj("MayaRig", null, new Vector3(0, 5, 0));
		GameObject maya = Obj("MayaCamera", rig.transform, new Vector3(0, 0, 10));
		maya.transform.localRotation = Quaternion.Euler(10, 0, 0);
		GameObject cam = Obj("GameCamera");
		Add<Camera>(cam);
		Add<AspectRatioLock>(cam);
		Add<CustomResolution>(cam);
		Add<CameraConvert>(cam, c => { c.mayaCamera = maya; c.mayaCameraAngleOfView = 54; });
		GameObject sheet = Obj("SpriteSheet", null, new Vector3(0, 0, 5));
		Rend(sheet).sharedMaterial.mainTexture = Tex("explosionSheet");
		Add<AnimatedAnimatedTextureExtendedUV>(sheet);
	}

	/// <summary>The same, seen in the editor's Game view: a Windows editor at 1920x1200.</summary>
	[Scene("ScreenToolsInEditor")]
	static void ScreenToolsInEditorScene()
	{
		Engine.Platform = RuntimePlatform.WindowsEditor;
		Screen.SetResolution(1920, 1200, false);
		ScreenToolsScene();
	}

	/// <summary>A goal-keeper environment coloured by EnvLevelColor and a stage whose named parts EnvLevelColor2 colours.</summary>
	[Scene("LevelColors")]
	static void LevelColorsScene()
	{
		GameObject sky = Obj("Sky"), ground = Obj("Ground");
		Rend(sky).sharedMaterial.color = new Color(0.4f, 0.6f, 0.8f);
		Rend(ground).sharedMaterial.color = new Color(0.8f, 0.4f, 0.2f);
		Add<EnvLevelColor>(Obj("Environment"), e => e.objectsToColor = new[] { sky, ground });
		GameObject stage = Obj("Stage");
		Add<EnvLevelColor2>(stage);
		Rend(Obj("field", stage.transform)).sharedMaterial.color = new Color(0.9f, 0.2f, 0.2f);
		GameObject stands = Obj("stands", stage.transform);
		Material seats = new Material { name = "seats", color = new Color(0.9f, 0.2f, 0.2f) };
		foreach (string side in new[] { "lf", "rt" })
			for (int row = 1; row <= 5; row++) Add<Renderer>(Obj("row" + row + "_" + side, stands.transform)).sharedMaterial = seats;
		Rend(Obj("stage2_banner_bg", Obj("stage2", stage.transform).transform)).sharedMaterial.color = new Color(0.9f, 0.2f, 0.2f);
	}

	/// <summary>The JSON query, pointed at a local server (python3 -m http.server 8000), never the address the code names.</summary>
	[Scene("JSONQuery")]
	static void JSONQueryScene()
	{
		Add<JSONQueryTest>(Obj("JSONQuery"), q => q.url = "http://127.0.0.1:8000/");
	}

	/// <summary>The older goal keeper (MonsterGoalAI1) in front of its goal, with the blocker, its eyes, the shaking camera and a player.</summary>
	[Scene("OlderKeeper")]
	static void OlderKeeperScene()
	{
		GameObject cam = Obj("Camera", null, new Vector3(0, 2, -12));
		Add<Camera>(cam);
		Add<cameraShake>(cam);
		GameObject player = Obj("Player", null, new Vector3(3, 0, -8));
		Obj("Block", null, new Vector3(0, 1, 1));
		GameObject keeper = Obj("Keeper", null, new Vector3(0, 0, 0));
		keeper.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
		Obj("eyeLF", keeper.transform, new Vector3(-0.3f, 2, -0.5f));
		Obj("eyeRT", keeper.transform, new Vector3(0.3f, 2, -0.5f));
		Anim(keeper, ("blockFront", 1), ("idle", 2), ("shuffleLeft", 0.5f), ("shuffleRight", 0.5f), ("blockLeft", 1), ("blockRight", 1), ("loseInGame", 2), ("winInGame", 2));
		Add<AudioSource>(keeper);
		Add<MonsterGoalAI1>(keeper, k => { k.landing = Sound("landing"); k.roar = Sound("roar"); k.target = player.transform; });
	}

	/// <summary>A ball thrower (LockOn) aimed at a player, with its ball prefab.</summary>
	[Scene("LockOn")]
	static void LockOnScene()
	{
		GameObject ball = Engine.Prefab(Obj("SoccerBall"));
		Rend(ball);
		Add<Rigidbody>(ball);
		GameObject player = Obj("Player", null, new Vector3(4, 0, -10));
		Add<LockOn>(Obj("Thrower", null, new Vector3(0, 2, 0)), l => { l.player = player; l.soccerBallClone = ball; l.throwStrength = 8; l.throwMode = 1; });
	}

	/// <summary>The menu avatar (CORE_Anim_Controller): idles 0-3 and dances 4-11, each reporting "Done" over its clip.</summary>
	[Scene("MenuAvatar")]
	static void MenuAvatarScene()
	{
		string[] names = { "Idle", "Hand", "Look", "Feet", "CatDaddy", "EgyptianDance", "HighlandDance", "RunningMan", "ShadowBoxing", "KarateMoves", "HulaDance", "MoonWalk" };
		(string, Func<float, float>)[] done = { ("Done", t => t) };
		GameObject avatar = Obj("Avatar", Obj("AvatarStand", null, new Vector3(0, 0, 3)).transform, new Vector3(1, 0, 0));
		Add<Animator>(avatar, a => a.runtimeAnimatorController = Controller(names.Select((n, i) => (n, i, i < 4 ? 2f : 3f, true, done)).ToArray()));
		Add<CORE_Anim_Controller>(avatar, c => c.avatar = avatar);
	}

	/// <summary>The runner's Mecanim rigs: a blocker, a ramptilian ramp and a trunker, each on its spot.</summary>
	[Scene("MecanimRigs")]
	static void MecanimRigsScene()
	{
		(string, Func<float, float>)[] none = new (string, Func<float, float>)[0];
		GameObject blocker = Obj("Blocker", Obj("BlockerSpot", null, new Vector3(-3, 0, 10)).transform);
		Add<Animator>(blocker, a => a.runtimeAnimatorController = Controller(
			new[] { "Idle", "LeftHigh", "LeftLow", "RightHigh", "RightLow", "FrontHigh", "FrontLow", "StepOn" }.Select((n, i) => (n, i, 1f, i == 0, none)).ToArray()));
		Add<TD_Blocker_Anim_Controller>(blocker);
		GameObject ramp = Obj("Ramptilian", Obj("RampSpot", null, new Vector3(0, 0, 20)).transform);
		Add<Animator>(ramp, a => a.runtimeAnimatorController = Controller(("Close", 0, 1f, true, none), ("Open", 1, 1f, true, none)));
		Add<TD_Ramptilian_Anim_Controller>(ramp);
		// Each state drives the three ball curves: zero but in the state that throws, shoots or catches.
		Func<string, (string, Func<float, float>)[]> ball = curve =>
			new[] { "BallThrown", "BallShot", "BallCaught" }.Select(c => (c, c == curve ? (Func<float, float>)(t => t) : t => 0)).ToArray();
		GameObject trunker = Obj("Trunker", Obj("TrunkerSpot", null, new Vector3(3, 0, 10)).transform);
		Add<Animator>(trunker, a => a.runtimeAnimatorController = Controller(
			("Idle", 0, 1f, true, ball(null)), ("Walk", 1, 1f, true, ball(null)), ("Run", 2, 0.5f, true, ball(null)),
			("Celebrate", 3, 2f, false, ball(null)), ("Catch", 4, 1f, false, ball("BallCaught")),
			("Throw", 5, 1f, false, ball("BallThrown")), ("Shoot", 6, 1f, false, ball("BallShot")), ("Dunk", 7, 1.5f, false, ball(null))));
		Add<TD_Trunker_Anim_Controller>(trunker);
	}

	/// <summary>The runner's power-up spawner with its magnet and shield prefabs.</summary>
	[Scene("PowerupSpawner")]
	static void PowerupSpawnerScene()
	{
		GameObject magnet = Engine.Prefab(Obj("PowerupMagnet")), shield = Engine.Prefab(Obj("PowerupShield"));
		Rend(magnet); Rend(shield);
		Add<TdPowerupSpawner>(Obj("Spawner", null, new Vector3(0, 1, 30)), s => s.Prefabs = new[]
		{
			new TdPowerupSpawner.TdPowerUpPrefab { Name = "Magnet", Prefab = magnet },
			new TdPowerupSpawner.TdPowerUpPrefab { Name = "Shield", Prefab = shield }
		});
	}
}
