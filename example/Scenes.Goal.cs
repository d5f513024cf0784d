// Scenes of the goal-keeper game (part 001): the keeper stage "game_GoalyMoley", the level the menu loads, and
// the mole stage, each with the in-game HUD (GameMenuManager) and the coin dialog it opens.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Made under the panel manager and switched off at start; the "PowerUpPurchase" entry must
	/// stay, since GoalHud finds it by name further down.
	/// </summary>
	static readonly string[] GoalHudPanels = { "Panel Tutorial 1", "Panel Tutorial 1a", "Panel Tutorial 2", "Panel Tutorial 3",
		"Scoreboard 1 Panel", "Scoreboard 3 Panel", "PowerUpPurchase" };
	/// <summary>
	/// Each name must match a public field of GameMenuManager, because GoalHud assigns these by
	/// reflection; a name with no such field makes GetField return null.
	/// </summary>
	static readonly string[] GoalHudTexts = { "Score", "HighScore", "Rank", "Goals", "MolesHit", "PowerBandHealth", "CurrentScore",
		"BestDistance", "Zoin", "Timer", "PB_Level", "PB_Score", "PB_BestScore", "PB_Zoin", "PowerUpText", "SpeedCountText", "IceballCountText" };

	static GameObject GoalPrefab(string name) => Engine.Prefab(Shown(name, null));

	/// <summary>
	/// Names get the index appended, e.g. "HealthBar0" to "HealthBar9", and the array keeps that
	/// order.
	/// </summary>
	static GameObject[] GoalSprites(string name, Transform parent, int count) =>
		Enumerable.Range(0, count).Select(i => Shown(name + i, parent)).ToArray();

	/// <summary>The in-game HUD: its panels, texts, bars, power-up purchase, pause panel and loaders; and the coin dialog.</summary>
	static void GoalHud()
	{
		// Both scenes call this first, so the HUD and the coin dialog exist before any stage
		// object is made.
		GameObject hud = Obj("HUD");
		GameMenuManager m = Add<GameMenuManager>(hud);
		m.UIManager = Add<UIPanelManager>(Obj("Panels", hud.transform));
		foreach (string panel in GoalHudPanels) Obj(panel, m.UIManager.transform).SetActive(false);
		// Each text object takes the same name as the GameMenuManager field that holds its
		// SpriteText.
		foreach (string text in GoalHudTexts) typeof(GameMenuManager).GetField(text).SetValue(m, Add<SpriteText>(Obj(text, hud.transform)));
		m.HUDTop = Obj("HUDTop", hud.transform, new Vector3(0, -15.50623f, 0));
		m.HUDBottom = Obj("HUDBottom", hud.transform, new Vector3(0, -15.50623f, 0));
		// HUDTop and HUDBottom share one vertical offset, while the pause panel sits higher, at y
		// 40.
		m.PausePanel = Obj("PausePanel", hud.transform, new Vector3(0, 40, 0));
		m.HealthBar = GoalSprites("HealthBar", m.HUDTop.transform, 10);
		// Ten health segments go under HUDTop; the ten power band segments go under the pause
		// panel instead.
		m.PowerBandHealthBar = GoalSprites("PowerBandHealthBar", m.PausePanel.transform, 10);
		m.ProgressBarLeft = Obj("ProgressBarLeft", m.HUDTop.transform, new Vector3(-5, 0, 0));
		m.ProgressBarRight = Obj("ProgressBarRight", m.HUDTop.transform, new Vector3(5, 0, 0));
		// The head starts at the left end, x -5, with the bar running from -5 to +5.
		m.ProgressBarHead = Obj("ProgressBarHead", m.HUDTop.transform, new Vector3(-5, 0, 0));
		m.ProgressBarLine = Add<UIListItem>(Obj("ProgressBarLine", m.HUDTop.transform));
		// The tutorials' shades start clear.
		GameObject[] faders = GoalSprites("BGFader", hud.transform, 4);
		foreach (GameObject f in faders) f.renderer.sharedMaterial.color = new Color(0, 0, 0, 0);
		// The four shades are handed out in index order: tutorial 1, 1a, 2, then 3.
		m.Tut1_BGFader = faders[0]; m.Tut1a_BGFader = faders[1]; m.Tut2_BGFader = faders[2]; m.Tut3_BGFader = faders[3];
		// This lookup finds the panel made by the loop above, so that loop has to run first.
		Transform purchase = m.UIManager.transform.Find("PowerUpPurchase");
		m.PowerUpIcons = new[] { Shown("SpeedIcon", purchase), Shown("IceballIcon", purchase) };
		m.PowerUpBtn = Add<UIListItem>(Obj("PowerUpBtn", purchase));
		m.Loader = GoalPrefab("Loader");
		m.Loader2 = GoalPrefab("Loader2");

		// The coin dialog is a separate root, not under HUD; both PopUp and CoinScreen start
		// inactive.
		PlayerMessaging coins = Add<PlayerMessaging>(Obj("PlayerMessaging"));
		coins.PopUp = Obj("PopUp", coins.transform, new Vector3(0, 25, 0));
		coins.PopUp.SetActive(false);
		coins.CoinScreen = Obj("CoinScreen", coins.transform, new Vector3(0, 40, 0));
		coins.CoinScreen.SetActive(false);
		coins.CoinBtns = Obj("CoinBtns", coins.CoinScreen.transform);
		coins.CoinBtnsRef = GoalSprites("CoinBtn", coins.CoinBtns.transform, 4);
		coins.CoinTxt = Add<SpriteText>(Obj("CoinTxt", coins.CoinScreen.transform));
		coins.CoinPurchaseTxt = Add<SpriteText>(Obj("CoinPurchaseTxt", coins.CoinScreen.transform));
	}

	/// <summary>
	/// The keeper stage: "AvatarGoal" (GoalPlayerMovement, its animation cues and swipes) with the ball at its feet faces
	/// the "Monster" keeper (MonsterGoalAI, Monster3DAnimController) and its "Blocker" zone (BlockDetector) in front
	/// of the "GoalDetector" goal mouth; the HUD.
	/// </summary>
	[Scene("game_GoalyMoley")]
	static void GoalyMoleyScene()
	{
		GoalHud();
		GameObject cam = Obj("Camera", null, new Vector3(0, 3, -6));
		Add<Camera>(cam);
		GameObject goal = Obj("GoalDetector", null, new Vector3(0, 1, 10.5f));
		Add<BoxCollider>(goal, b => { b.isTrigger = true; b.size = new Vector3(8, 3, 1); });
		// The keeper's ball keeps gravity; the iceball and the player's ball turn gravity off.
		GameObject keeperBall = GoalPrefab("SoccerBall");
		Add<Rigidbody>(keeperBall);
		GameObject iceball = GoalPrefab("SoccerGoalIceball");
		Add<BoxCollider>(iceball, b => b.size = new Vector3(0.3f, 0.3f, 0.3f));
		Add<Rigidbody>(iceball, r => r.useGravity = false);

		// The keeper is built in its own frame, then turned to face the player and scaled.
		GameObject monster = Obj("Monster", null, new Vector3(0, 0, 10));
		// The same texture goes to the body's material and to MonsterGoalAI.monsterTexture.
		Texture skin = Tex("monster");
		Rend(Obj("body", Obj("monster", monster.transform).transform)).sharedMaterial.mainTexture = skin;
		GameObject blocker = Obj("Blocker", monster.transform, new Vector3(0, 1.5f, 1.5f));
		Add<BoxCollider>(blocker, b => { b.isTrigger = true; b.size = new Vector3(3, 3, 1); });
		Add<AudioSource>(blocker);
		Add<BlockDetector>(blocker, d => { d.growlSound = Sound("growl"); d.growlSound02 = Sound("growl02"); d.iceMonster = Tex("iceMonster"); });
		Animation clips = Anim(monster, ("idle", 1), ("blockFront", 1), ("shuffleLeft", 19 / 24f), ("shuffleRight", 19 / 24f),
			("throwLeft", 1), ("throwRight", 1), ("blockLeft", 21 / 24f), ("blockRight", 21 / 24f), ("winInGame", 2), ("loseInGame", 2),
			("default2Idle", 0.25f), ("idle2Default", 0.25f));
		// The events call CreateBallLeft and CreateBallRight by name on the monster's components
		// at time 0.5 of each throw clip.
		clips["throwLeft"].clip.AddEvent(new AnimationEvent { functionName = "CreateBallLeft", time = 0.5f });
		clips["throwRight"].clip.AddEvent(new AnimationEvent { functionName = "CreateBallRight", time = 0.5f });
		// This source becomes throwingGruntSource; the blocker has its own source for the growls
		// in BlockDetector.
		AudioSource voice = Add<AudioSource>(monster);
		Add<Monster3DAnimController>(monster);

		GameObject player = Obj("AvatarGoal");
		Anim(player, ("idleShort", 1), ("dribbleLeft", 23 / 24f), ("dribbleRight", 23 / 24f), ("kick", 1), ("kickScissor", 1.2f),
			("kickVolley", 1.2f), ("default2DribbleLeft", 0.25f), ("default2DribbleRight", 0.25f), ("dribbleLeft2Default", 0.25f),
			("dribbleRight2Default", 0.25f), ("defaultPose", 0.25f));
		Add<Avatar3DAnimController>(player);
		Add<SwipeDetector>(player);
		GameObject ball = Obj("Ball", player.transform, new Vector3(0, 0.2f, 0.6f));
		Rend(ball);
		Add<BoxCollider>(ball, b => b.size = new Vector3(0.4f, 0.4f, 0.4f));
		Add<Rigidbody>(ball, r => r.useGravity = false);

		// The keeper is wired only after the player exists, because it holds the player;
		// GoalPlayerMovement comes last, because it holds the keeper.
		MonsterGoalAI keeper = Add<MonsterGoalAI>(monster, k =>
		{
			k.mainCam = cam;
			k.blocker = blocker;
			k.player = player;
			k.target = player.transform;
			k.leftEye = Obj("eyeLeft", monster.transform, new Vector3(-0.3f, 2.5f, 0.5f));
			k.rightEye = Obj("eyeRight", monster.transform, new Vector3(0.3f, 2.5f, 0.5f));
			k.handLeft = Obj("handLeft", monster.transform, new Vector3(-1, 2, 0.5f));
			k.handRight = Obj("handRight", monster.transform, new Vector3(1, 2, 0.5f));
			k.soccerBallClone = keeperBall;
			k.throwStrength = 8;
			k.monsterTexture = skin;
			k.landing = Sound("landing"); k.roar = Sound("roar"); k.growl = Sound("growl"); k.fourStep = Sound("fourStep");
			k.burps = new[] { Sound("burp"), Sound("burp02") };
			k.iceCracking = Sound("iceCracking");
			k.throwingGrunt = Sound("throwingGrunt"); k.throwingGrunt02 = Sound("throwingGrunt02");
			k.throwingGruntSource = voice;
		});
		// A turn of 180° and a scale of 0.65 carry the blocker's local (0, 1.5, 1.5) to (0, 0.975,
		// -0.975), i.e. world z 9.025: between the player and the goal at z 10.5.
		monster.transform.localRotation = Quaternion.Euler(0, 180, 0);
		monster.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

		Add<GoalPlayerMovement>(player, p => { p.keeper = keeper; p.ball = ball; p.goal = goal; p.iceball = iceball; });
	}

	/// <summary>
	/// Every frame is empty except those listed, whose eventInt is set; each listed frame index
	/// must be below frames. Every clip runs at 12 fps.
	/// </summary>
	static tk2dSpriteAnimationClip GoalSpriteClip(string name, int frames, params (int frame, int eventInt)[] events)
	{
		tk2dSpriteAnimationFrame[] f = Enumerable.Range(0, frames).Select(_ => new tk2dSpriteAnimationFrame()).ToArray();
		foreach (var (frame, eventInt) in events) f[frame].eventInt = eventInt;
		return new tk2dSpriteAnimationClip { name = name, fps = 12, frames = f };
	}

	/// <summary>
	/// The mole stage: the player "Avatar" (PlayerControllerNew), the 3D "Monster" (Monster_AI) throwing balls and
	/// dropping moles, the sprite monster "MonsterSprite" (MonsterAnimController) throwing through "HandLeft"/"HandRight" (LockOn)
	/// at its targets, "Camera-1" that shakes, the mole prefabs; the HUD.
	/// </summary>
	[Scene("MoleStage")]
	static void MoleStageScene()
	{
		GoalHud();
		GameObject cam = Obj("Camera-1", null, new Vector3(0, 3, -5));
		Add<Camera>(cam);
		// The camera that shakes is this one, "Camera-1".
		Add<cameraShake>(cam);
		GameObject player = Obj("Avatar");
		Add<PlayerControllerNew>(player);

		GameObject monster = Obj("Monster", null, new Vector3(0, 0, 25));
		Add<ParticleSystem>(Obj("monster_poof", monster.transform));
		// Five clips, none of which plays on its own.
		Anim(monster, ("ThrowRight", 1), ("JumpLeft", 1), ("JumpRight", 1), ("ShuffleLeft", 0.5f), ("ShuffleRight", 0.5f)).playAutomatically = false;
		GameObject mole = GoalPrefab("Mole");
		GameObject ball = GoalPrefab("SoccerBall");
		Add<Rigidbody>(ball);
		Add<Monster_AI>(monster, m =>
		{
			m.moleClone = mole;
			m.soccerBallClone = ball;
			// Two patterns of three positions each; the first is a straight row at z 15, the
			// second bends out to z 18 at the sides.
			m.triPatternsHolder = new[]
			{
				new triPatterns { xyzPos = new[] { new Vector3(-2, 0, 15), new Vector3(0, 0, 15), new Vector3(2, 0, 15) } },
				new triPatterns { xyzPos = new[] { new Vector3(-2, 0, 18), new Vector3(0, 0, 16), new Vector3(2, 0, 18) } },
			};
		});
		monster.transform.localRotation = Quaternion.Euler(0, 180, 0);

		// The sprite monster's clips: idle, break idle, the jump (sound, landing, shake) and the shuffles that step
		// and throw, out and back; holder picks the clip at the step limits.
		GameObject sprite = Obj("MonsterSprite", null, new Vector3(0, 0.96f, 23.5f));
		Add<tk2dAnimatedSprite>(sprite, s =>
		{
			s.library = new[]
			{
				GoalSpriteClip("Monster_Idle", 12), GoalSpriteClip("Monster_BreakIdle", 6),
				GoalSpriteClip("Monster_Jump", 12, (2, 13), (8, 32), (9, 25)),
				GoalSpriteClip("Monster_Shuffle", 8, (2, 1), (5, 2)), GoalSpriteClip("Monster_ShuffleBack", 8, (2, -1), (5, -2)),
			};
			s.playAutomatically = true;
		});
		Add<AudioSource>(sprite);
		Add<ParticleSystem>(Obj("monster_poof", sprite.transform));
		GameObject thrown = GoalPrefab("ThrownBall");
		Add<Rigidbody>(thrown);
		// Both hands share the player, the thrown-ball prefab and throwMode 1, and sit mirrored at
		// x 0.8 and x -0.8.
		Add<LockOn>(Obj("HandLeft", sprite.transform, new Vector3(0.8f, 1, 0)), l => { l.player = player; l.soccerBallClone = thrown; l.throwMode = 1; });
		Add<LockOn>(Obj("HandRight", sprite.transform, new Vector3(-0.8f, 1, 0)), l => { l.player = player; l.soccerBallClone = thrown; l.throwMode = 1; });
		Add<MonsterAnimController>(sprite, m =>
		{
			// Index i goes to x = i - 2, so five targets span x -2 to 2 at z 8, with the player
			// targets along the same row at z 0.
			m.targets = Enumerable.Range(0, 5).Select(i => Obj("Target" + i, null, new Vector3(i - 2, 0, 8))).ToArray();
			m.playerTargets = Enumerable.Range(0, 5).Select(i => Obj("PlayerTarget" + i, null, new Vector3(i - 2, 0, 0))).ToArray();
			m.throwStrength = 10;
			// balls, moles and holder each hold five entries, one per target index.
			m.balls = new[] { 0, 1, 0, 2, 0 };
			m.moles = new[] { 1, 0, 8, 0, 9 };
			// Seven mole prefabs, kept in this order.
			m.moleClass = new[] { "Mole1", "Mole2", "Mole3", "Mole4", "Mole5", "MoleTapper", "MoleTapTwice" }.Select(GoalPrefab).ToArray();
			m.triPatternsHolder = Enumerable.Range(0, 5).Select(i => new Vector3(i - 2, 0, 15)).ToArray();
			m.holder = new[] { 0, 1, 2, 2, 4 };
			m.ballToThrow = Obj("BallToThrow", null, new Vector3(0, 0, -10));
			m.monsterThrow = Sound("monsterThrow"); m.monsterJump = Sound("monsterJump");
			m.monsterGrowls = new[] { Sound("monsterGrowl"), Sound("monsterGrowl02") };
		});
	}
}
