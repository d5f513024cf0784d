// The runner game's level, "TrunkerDunker": the runner on its track of obstacles, friends, hoops and
// power-ups, the run's game and HUD, and the in-game HUD (GameMenuManager) with the panels the runner brings in.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] RunnerPanels = { "Panel Tutorial Dodge Left", "Panel Tutorial Dodge Right", "Panel Tutorial Swipe Up",
		"Panel Tutorial Swipe Down", "Panel Tutorial Blocker Left", "Panel Tutorial Blocker Right", "Panel Tutorial Dunk",
		"Panel Tutorial Tap", "Panel Game Over" };

	// The float curves of the avatar's clips; each state drives them all, its own from 0 to 1 and the others at 0.
	static readonly string[] RunnerCurves = { "JumpDunkSimple", "JumpDunkTest", "JumpTramp", "Fall", "BallPassedRT", "BallCaughtRT",
		"BallPassedLF", "BallCaughtLF", "BallThrown", "BallCaughtForThrow" };

	// Placeholder animator controller: each state with its RequestedState value, length in s, loop, and the curve it drives.
	static RuntimeAnimatorController RunnerController(params (string name, int requested, float length, bool loop, string curve)[] states) =>
		Controller(states.Select(s => (s.name, s.requested, s.length, s.loop,
			RunnerCurves.Select(c => (c, c == s.curve ? (Func<float, float>)(t => t) : t => 0)).ToArray())).ToArray());

	// A trigger volume across the three lanes, depth units long, centred z units into its obstacle.
	static TriggerProxy Zone(string name, Transform parent, float z, float depth)
	{
		GameObject g = Obj(name, parent, new Vector3(0, 1, z));
		g.transform.localScale = new Vector3(4, 2, depth);
		Add<BoxCollider>(g, b => b.isTrigger = true);
		return Add<TriggerProxy>(g);
	}

	// An obstacle at z with its ready zone and, strike units further, its strike zone (whose collider it sizes).
	static T Obstacle<T>(string name, float z, float strike, TdRunner.State required, int score, int damage, string message, Action<T> setup = null) where T : TdObstacle
	{
		GameObject g = Obj(name, null, new Vector3(0, 0, z));
		TriggerProxy ready = Zone("Ready", g.transform, 0, 1), hit = Zone("Strike", g.transform, strike, 4);
		return Add<T>(g, o =>
		{
			o.readyLocation = ready; o.strikeLocation = hit; o.boxCollider = hit.GetComponent<BoxCollider>();
			o.requiredAction = required; o.score = score; o.damage = damage; o.message = message;
			setup?.Invoke(o);
		});
	}

	static TdPowerup Powerup(string name, TdPowerup.PowerType type, float x, float z)
	{
		GameObject g = Obj(name, null, new Vector3(x, 1, z));
		Add<BoxCollider>(g, b => b.isTrigger = true);
		Add<AudioSource>(g, a => a.clip = Sound("powerup"));
		GameObject hitEffect = Obj("Hit Effect", g.transform);
		hitEffect.SetActive(false);
		return Add<TdPowerup>(g, p => { p.type = type; p.icon = Shown("Icon", g.transform, Vector3.zero); p.hitEffect = hitEffect; p.AnimateEffect = Obj("Glow", g.transform); });
	}

	/// <summary>The runner's level.</summary>
	[Scene("TrunkerDunker")]
	static void TrunkerDunker()
	{
		// The in-game HUD: its texts, bars, progress line and panels.
		GameObject hud = Obj("GameMenu");
		GameMenuManager menu = Add<GameMenuManager>(hud);
		foreach (FieldInfo f in typeof(GameMenuManager).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(SpriteText)))
			f.SetValue(menu, Add<SpriteText>(Obj(f.Name, hud.transform)));
		menu.UIManager = Add<UIPanelManager>(Obj("UIManager", hud.transform));
		foreach (string p in RunnerPanels) Obj(p, menu.UIManager.transform).SetActive(false);
		menu.HUDTop = Obj("HUDTop", hud.transform, new Vector3(0, -15.5f, 0));
		menu.HUDBottom = Obj("HUDBottom", hud.transform, new Vector3(0, -15.5f, 0));
		menu.PausePanel = Obj("PausePanel", hud.transform, new Vector3(0, 40, 0));
		menu.BtnResumeGame = Obj("BtnResumeGame", menu.PausePanel.transform);
		menu.ProgressBarLeft = Obj("ProgressBarLeft", menu.HUDTop.transform, new Vector3(-5, 0, 0));
		menu.ProgressBarRight = Obj("ProgressBarRight", menu.HUDTop.transform, new Vector3(5, 0, 0));
		menu.ProgressBarHead = Shown("ProgressBarHead", menu.HUDTop.transform, new Vector3(-5, 0, 0));
		menu.ProgressBarLine = Add<UIListItem>(Shown("ProgressBarLine", menu.HUDTop.transform, Vector3.zero));
		menu.HealthBar = Enumerable.Range(0, 10).Select(i => Shown("HealthBar" + i, menu.HUDBottom.transform, new Vector3(i, 0, 0))).ToArray();
		menu.PowerBandHealthBar = Enumerable.Range(0, 10).Select(i => Shown("PowerBandHealthBar" + i, menu.PausePanel.transform, new Vector3(i, 0, 0))).ToArray();

		// The runner: its avatar (lanes at x -1, 0, 1) with the ball in hand and the collider pick-ups look for,
		// the camera riding behind, its sounds and the shield effect of a boost.
		GameObject runner = Obj("Runner");
		Add<Rigidbody>(runner, r => { r.isKinematic = true; r.useGravity = false; });
		Add<AudioSource>(runner);
		GameObject body = Obj("Avatar", runner.transform);
		Add<Animator>(body, a => a.runtimeAnimatorController = RunnerController(
			("Idle", 13, 1, true, null), ("Dribble", 0, 0.5f, true, null), ("Run", 1, 0.5f, true, null), ("PassRT", 2, 0.5f, false, "BallPassedRT"),
			("PassLF", 19, 0.5f, false, "BallPassedLF"), ("CatchRT", 3, 0.5f, false, "BallCaughtRT"), ("CatchLF", 20, 0.5f, false, "BallCaughtLF"),
			("SlideBegin", 4, 0.3f, false, null), ("Slide", 5, 0.5f, true, null), ("SlideEnd", 6, 0.3f, false, null), ("Duck", 7, 0.8f, false, null),
			("DodgeRT", 8, 0.15f, false, null), ("DodgeLF", 9, 0.15f, false, null), ("JumpOver", 10, 0.8f, false, null), ("LeanLF", 11, 0.5f, false, null),
			("LeanRT", 17, 0.5f, false, null), ("Fall", 12, 1, false, "Fall"), ("Shoot", 14, 1, false, "BallThrown"), ("JumpTramp", 15, 0.6f, false, "JumpTramp"),
			("JumpDunk", 16, 0.8f, false, "JumpDunkTest"), ("CatchForThrow", 18, 1, false, "BallCaughtForThrow"), ("Watch", 21, 1, true, null),
			("ForceIdle", 22, 0.5f, false, null), ("Celebrate", 23, 2, false, null), ("JumpDunkSimple", 24, 1, false, "JumpDunkSimple"),
			("CatchForThrowLeft", 30, 1, false, "BallCaughtForThrow")));
		TD_Avatar_Anim_Controller avatar = Add<TD_Avatar_Anim_Controller>(body, c => c.avatar = body);
		Add<BoxCollider>(Obj("FollowObject", body.transform, new Vector3(0, 0.9f, 0)), b => b.size = new Vector3(0.6f, 1.8f, 0.6f));
		GameObject ball = Shown("Ball", body.transform, new Vector3(0.4f, 1, 0.4f));
		Transform look = Obj("LookTarget", runner.transform, new Vector3(0, 1, 8)).transform;
		GameObject cam = Obj("Main Camera", runner.transform, new Vector3(0, 3, -6));
		Add<Camera>(cam);
		SmoothLookAt camLook = Add<SmoothLookAt>(cam, s => s.target = look);
		GameObject voice = Obj("Voice", runner.transform);
		Add<AudioSource>(voice, a => a.clip = Sound("excited"));
		GameObject shield = Obj("Sphere Hit", runner.transform);
		Add<TdRunner>(runner, r =>
		{
			r.avatar = avatar; r.ball = ball; r.cameraTarget = look; r.pickUpSounds = new[] { Sound("pickup") };
			r.excitedSound = voice.audio; r.sphereHitEffect = Add<ParticleSystem>(shield);
		});
		TdRunnerInput input = Add<TdRunnerInput>(runner);

		Add<TdRunnerGame>(Obj("RunnerGame"), g => g.cameraLook = camLook);
		GameObject messages = Obj("HUD");
		Add<TdHUD>(messages, h => { h.bonusText = Add<SpriteText>(Obj("BonusText", messages.transform)); h.dunkEffect = Add<ParticleSystem>(Obj("Dunk Effect", messages.transform)); });
		GameObject sounds = Obj("SoundManager");
		Add<AudioSource>(sounds);
		Add<SSSoundManager>(sounds, s => s.sounds = new[] { Sound("ToccerHall1"), Sound("ToccerHall2") });

		// The track, in run order (the runner starts at z 0 and runs 10 units a second).
		Powerup("Time Bonus", TdPowerup.PowerType.ExtraTime, 0, 30);

		Obstacle<TdObstacle>("Low Bar", 50, 20, TdRunner.State.Duck, 100, 10, "Nice Duck!", o => Shown("Bar", o.transform, new Vector3(0, 1.5f, 20)));

		Obstacle<TdFloorObstacle>("Falling Floor", 100, 20, TdRunner.State.Jump, 100, 10, "Big Jump!", o =>
			o.fallingTiles = new[] { -1, 0, 1 }.Select(x => Add<TdTile>(Shown("Tile" + (x + 1), o.transform, new Vector3(x, 0, 20)))).ToArray());

		Powerup("Speed Boost", TdPowerup.PowerType.ExtraSpeed, 0, 130);

		// A blocker pair guarding the centre and right lanes: the runner dodges left.
		Obstacle<TdBlockerObstacle>("Blocker", 150, 15, TdRunner.State.DodgeLeft, 150, 10, "Blocker Dodged!", o =>
		{
			string[] moves = { "Idle", "LeftHigh", "LeftLow", "RightHigh", "RightLow", "FrontHigh", "FrontLow", "StepOn" };
			o.blockers = new[] { 0, 1 }.Select(x =>
			{
				GameObject b = Obj("Blocker Guard" + x, Obj("Guard Spot" + x, o.transform, new Vector3(x, 0, 15)).transform);
				Add<Animator>(b, a => a.runtimeAnimatorController = RunnerController(moves.Select((m, i) => (m, i, 1f, i == 0, (string)null)).ToArray()));
				return Add<TD_Blocker_Anim_Controller>(b);
			}).ToArray();
			o.blockerAnimation = new[] { "Idle", "FrontHigh" };
		});

		// Two laser posts with their rims and beam spots on the left: the runner dodges right.
		GameObject beam = Engine.Prefab(Obj("Laser Beam"));
		Rend(beam);
		Obstacle<TdLaserObstacle>("Laser Gate", 200, 15, TdRunner.State.DodgeRight, 150, 15, "Laser Dodged!", o =>
		{
			o.lasers = new[] { 0, 1 }.Select(i =>
			{
				GameObject post = Shown("Laser" + i, o.transform, new Vector3(-1.5f, i, 15));
				Anim(post, ("LaserOn", 0.5f));
				Add<FrameUVs>(Shown("Rim", post.transform, Vector3.zero));
				return post;
			}).ToArray();
			o.beamPrefab = beam;
			o.beamLocs = new[] { 0, 1 }.Select(i => Obj("Beam Spot" + i, o.transform, new Vector3(-0.5f, i, 15)).transform).ToArray();
			o.sFX = Add<AudioSource>(o.gameObject, a => a.clip = Sound("laser hum"));
		});

		Powerup("Health Pack", TdPowerup.PowerType.ExtraHealth, 0, 230);

		// A laser gate that only a pass through the robot friend on the right opens.
		TdPassObstacle pass = Obstacle<TdPassObstacle>("Pass Gate", 250, 20, TdRunner.State.Run, 200, 10, "Great Pass!", o =>
		{
			o.lasers = new[] { -2, 2 }.Select(x => { GameObject l = Shown("Gate Laser" + (x + 2), o.transform, new Vector3(x, 1, 20)); Anim(l, ("LaserOn", 0.5f)); return l; }).ToArray();
			o.laserBeam = Shown("Gate Beam", o.transform, new Vector3(4, 1, 20));
			o.laserBeam.SetActive(false);
			o.doors = new[] { -3, 3 }.Select(x => Shown("Door" + (x + 3), o.transform, new Vector3(x, 1, 10))).ToArray();
			o.sFX = Add<AudioSource>(o.gameObject, a => a.clip = Sound("gate hum"));
			GameObject robot = Obj("Friend", o.transform, new Vector3(3, 0, 16));
			Anim(robot, ("Wave", 1));
			o.friend = Add<TdFriend>(robot, f =>
			{
				f.hands = Obj("Hands", robot.transform, new Vector3(0, 1.5f, 0)).transform;
				f.Side = "right";
				f.ColliderObject = Add<BoxCollider>(robot, c => c.enabled = false);
				f.RobotLookAt = Add<SmoothLookAt>(Obj("Robot Head", robot.transform, new Vector3(0, 2, 0)), s => s.enabled = false);
				f.RobotArm = Shown("Robot Arm", robot.transform, new Vector3(-0.5f, 1.5f, 0));
				f.hitEffect = Obj("Catch Effect", robot.transform);
				f.hitEffect.SetActive(false);
				f.Obstacle = o;
			});
		});
		input.friends = new[] { pass.friend };

		Powerup("Points Bonus", TdPowerup.PowerType.ExtraPoints, 0, 280);

		// A hoop above the track: the runner jumps from the pad to get the dunk.
		Obstacle<TdDunkChance>("Dunk Chance", 300, 15, TdRunner.State.Controlled, 500, 0, "Slam Dunk!", o =>
		{
			o.altAction = TdRunner.State.Jump; o.avatarAction = "JumpDunkSimple";
			o.target = Shown("Hoop", o.transform, new Vector3(0, 3, 25)).transform;
			o.lookAt = o.target.gameObject;
			o.HoopScoreTxt = Add<SpriteText>(Obj("Hoop Score", o.target));
			o.JumpPad = Shown("Jump Pad", o.transform, new Vector3(0, 0, 13)).transform;
			o.SoundClips = new[] { Sound("swish"), Sound("jump") };
			Add<AudioSource>(o.gameObject);
		});

		Powerup("Zoin Coin", TdPowerup.PowerType.ExtraCoin, 0, 330);

		// The ramptilian in the right lane: a runner there is thrown up to the hoop; any other gets its mouth.
		TdRamp ramp = Obstacle<TdRamp>("Ramp", 350, 15, TdRunner.State.Controlled, 500, 0, "Ramp Dunk!", o =>
		{
			o.altAction = TdRunner.State.DodgeRight; o.avatarAction = "JumpTramp";
			GameObject beast = Obj("Ramptilian", Obj("Ramp Spot", o.transform, new Vector3(1, 0, 15)).transform);
			Add<Animator>(beast, a => a.runtimeAnimatorController = RunnerController(("Close", 0, 1, true, null), ("Open", 1, 1, true, null)));
			o.ramp = Add<TD_Ramptilian_Anim_Controller>(beast);
			o.target = Shown("Ramp Hoop", o.transform, new Vector3(1, 3, 25)).transform;
			o.lookAt = o.target.gameObject;
			o.HoopScoreTxt = Add<SpriteText>(Obj("Ramp Hoop Score", o.target));
			o.JumpPad = o.ramp.transform;
			o.SoundClips = new[] { Sound("swish"), Sound("boing") };
			Add<AudioSource>(o.gameObject);
		});
		// The ramp's mouth shares the ramp's zones; the ramp hears them first and keeps it shut for a dunk.
		ramp.HitController = Add<TdRampHit>(Obj("Ramp Mouth", ramp.transform), h =>
		{
			h.readyLocation = ramp.readyLocation; h.strikeLocation = ramp.strikeLocation; h.ramp = ramp.ramp;
		});

		Powerup("Time Bonus Small", TdPowerup.PowerType.ExtraTimeS, 0, 380);

		// A bend: the runner's body turns while it runs through.
		GameObject bend = Obj("Bend", null, new Vector3(0, 0, 400));
		Add<TdOrientTo>(bend, t => { t.strikeLocation = Zone("Strike", bend.transform, 10, 20); t.angle = 30; t.time = 0.5f; });
	}
}
