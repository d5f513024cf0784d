/*
 * Runs the TrunkerDunker level and checks how the runner meets each kind of track object: bars,
 * blockers, floors, lasers, boosts, pass gates, dunk zones, ramps, bends and power-ups. RunTo
 * loads the level, marks tutorials seen unless asked, waits 61 frames for the run to be under way
 * and places the runner a few units short of an object. At 6 frames a unit, 2 units short means
 * arrival in 12 frames, which sets the frame counts the tests run. ResetGame with PlaceBefore
 * replays an object without restarting the level.
 */
using UnityEngine;
using Xunit;

/// <summary>The runner level: the runner at 10 units a second (6 frames a unit) meeting its track.</summary>
public class RunnerTests : SceneTest
{
	/// <summary>
	/// Each of these prefs set to 1 marks a tutorial as seen, so its panel does not stop the run.
	/// </summary>
	static readonly string[] Tutorials = { "TdTutorialDuck", "TdTutorialJump", "TdTutorialDodgeRight", "TdTutorialDodgeLeft", "TdTutorialDodgeBlocker", "TdTutorialDunk", "TdTutorialTap" };

	static Transform Runner => Engine.Find("Runner").transform;
	static string Text(string obj) => Get<SpriteText>(obj).Text;
	static bool In(string state) => Get<Animator>("Avatar").GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + state);
	/// <summary>
	/// The z gap between return-ball targets one apart reads as the runner's speed: 15 with a
	/// boost, about 7.6 just after a hit.
	/// </summary>
	static float Speed => TdRunner.GetReturnBallTarget(1).z - TdRunner.GetReturnBallTarget(0).z;
	// Seconds on the clock beyond what the run's time alone leaves (the clock runs from t = 1 s).
	static float ClockGain => int.Parse(Text("Timer").Split(':')[0]) * 60 + int.Parse(Text("Timer").Split(':')[1]) - (61 - Time.time);

	// The level once the run has started, tutorials already seen unless asked for, the runner `before` units short of obj.
	void RunTo(string obj, float before, bool tutorials = false)
	{
		Start("TrunkerDunker");
		if (!tutorials) foreach (string k in Tutorials) PlayerPrefs.SetInt(k, 1);
		Run("frames 61");
		PlaceBefore(obj, before);
	}

	// The runner `before` units short of obj.
	static void PlaceBefore(string obj, float before = 2) => Runner.position = new Vector3(0, 0, Engine.Find(obj).transform.position.z - before);

	[Fact]
	public void LowBarHitsARunnerWhoDoesNotDuckOnceAndScoresOneWhoDoes()
	{
		RunTo("Low Bar", 2);
		Run("frames 12");
		Assert.Equal(0.5f, Get<BoxCollider>("Low Bar/Strike").size.z);
		// One hit costs 10: health and its label read 90 and the tenth health bar is hidden; the
		// next 60 frames bring no second hit and no score.
		Run("frames 180");
		Assert.Equal(90, TdRunner.Health);
		Assert.Equal("90", Text("PowerBandHealth"));
		Assert.False(Engine.Find("HealthBar9").renderer.enabled);
		Run("frames 60");
		Assert.Equal(90, TdRunner.Health);
		Assert.Equal("0", Text("CurrentScore"));
		// Reset for a later pass, the bar keeps its depth and hits again.
		Get<TdObstacle>("Low Bar").ResetGame();
		PlaceBefore("Low Bar");
		Run("frames 12");
		Assert.Equal(0.5f, Get<BoxCollider>("Low Bar/Strike").size.z);
		Run("frames 180");
		Assert.Equal(80, TdRunner.Health);

		RunTo("Low Bar", 2);
		// Swiping down 114 frames after placement avoids the bar: full health, 100 points and the
		// duck bonus text.
		Run("frames 114\nswipe down\nframes 60");
		Assert.Equal(100, TdRunner.Health);
		Assert.Equal("100", Text("CurrentScore"));
		Assert.Equal("Nice Duck!", Text("BonusText"));
	}

	[Fact]
	public void FirstDuckTutorialHoldsTheRunnerAndItsClockUntilASwipeDown()
	{
		RunTo("Low Bar", 2, tutorials: true);
		Run("frames 108");
		Assert.True(Engine.Find("Panel Tutorial Swipe Down").activeSelf);
		float z = Runner.position.z;
		string clock = Text("Timer");
		// While the tutorial panel is up a swipe left changes nothing: position, clock and target
		// lane all stay put for 60 frames.
		Run("swipe left\nframes 60");
		Assert.Equal((z, clock, TdRunner.TrackPosition.Center), (Runner.position.z, Text("Timer"), TdRunner.TrackPosGoTo));
		Run("swipe down\nframes 1");
		Assert.False(Engine.Find("Panel Tutorial Swipe Down").activeSelf);
		Assert.Equal(TdRunner.State.Duck, TdRunner.CurrentState);
		Run("frames 60");
		Assert.True(Runner.position.z > z + 5);
		Assert.Equal(1, PlayerPrefs.GetInt("TdTutorialDuck"));
		Get<TdObstacle>("Low Bar").ResetGame();
		PlaceBefore("Low Bar");
		Run("frames 180");
		Assert.Equal(90, TdRunner.Health);
	}

	[Fact]
	public void BlockersAnimateWithACrowdAndADodgeMadeInTimeSkipsTheirTutorial()
	{
		RunTo("Blocker", 2, tutorials: true);
		// The dodge goes in at once; the crowd sound is either hall clip and the guard gets
		// request 5, and no tutorial panel is ever logged.
		Run("swipe left\nframes 10");
		Assert.Matches(@"\[sound\] ToccerHall[12]", Screen.ToString());
		Assert.Equal(5, Get<TD_Blocker_Anim_Controller>("Blocker Guard0").stateToRequest);
		Run("frames 110");
		Assert.DoesNotContain("Panel Tutorial", Screen.ToString());
		Assert.Equal((100, "150", "Blocker Dodged!"), (TdRunner.Health, Text("CurrentScore"), Text("BonusText")));
	}

	[Fact]
	public void FloorTilesDropAtTheReadyZoneAndAJumpCrossesThePit()
	{
		RunTo("Falling Floor", 2);
		// Within 30 frames of the runner standing 2 units short the first tile has dropped below
		// -1; a jump 84 frames later crosses without loss.
		Run("frames 30");
		Assert.True(Engine.Find("Tile1").transform.localPosition.y < -1);
		Run("frames 84\nswipe up\nframes 60");
		Assert.Equal((100, "100"), (TdRunner.Health, Text("CurrentScore")));
		Get<TdFloorObstacle>("Falling Floor").ResetGame();
		Assert.Equal(new Vector3(0, 0, 20), Engine.Find("Tile1").transform.localPosition);
	}

	[Fact]
	public void LasersAnimateThenBeamAndHitAndSlowAnUndodgedRunnerOnce()
	{
		RunTo("Laser Gate", 2);
		Run("frames 12");
		// The rim's texture offset steps with the gate: 1/3 while the on animation plays, 2/3 once
		// the beam is spawned.
		Assert.True(Engine.Find("Laser0").animation.IsPlaying("LaserOn"));
		Material rim = Engine.Find("Laser0/Rim").renderer.material;
		Assert.Equal(1 / 3f, rim.GetTextureOffset("_MainTex").x);
		Run("frames 60");
		Assert.NotNull(Engine.Find("Laser Beam(Clone)"));
		Assert.Equal(2 / 3f, rim.GetTextureOffset("_MainTex").x);
		Run("frames 20");
		// An undodged beam costs 15 health and drops the speed to about 7.6; sixty frames on there
		// is no second hit and speed has climbed past 8.5.
		Assert.Equal(85, TdRunner.Health);
		Assert.InRange(Speed, 7.5f, 7.7f);
		Run("frames 60");
		Assert.Equal((85, "0"), (TdRunner.Health, Text("CurrentScore")));
		Assert.True(Speed > 8.5f);
	}

	[Fact]
	public void ADodgedLaserGateScoresAndResetsFiveSecondsLater()
	{
		RunTo("Laser Gate", 2);
		// A dodge right scores 150 unharmed; the beam is still there 260 frames later, gone 10
		// frames after that, and the rim is back at offset 0.
		Run("swipe right\nframes 150");
		Assert.Equal((100, "150"), (TdRunner.Health, Text("CurrentScore")));
		Run("frames 260");
		Assert.NotNull(Engine.Find("Laser Beam(Clone)"));
		Run("frames 10");
		Assert.Null(Engine.Find("Laser Beam(Clone)"));
		Assert.Equal(0, Engine.Find("Laser0/Rim").renderer.material.GetTextureOffset("_MainTex").x);
	}

	[Fact]
	public void ABoostedRunnerGoesFasterAndThroughObstaclesUnharmedBehindItsShield()
	{
		RunTo("Speed Boost", 2);
		Run("frames 18");
		Assert.True(TdRunner.HasSpeedBoost());
		Assert.Contains("[sound] excited after", Screen.ToString());
		Assert.Equal(15, Speed, 1);
		// Moving the boosted runner to z 200 and running 60 frames leaves health at 100 while the
		// shield hit effect is logged.
		Runner.position = new Vector3(0, 0, 200);
		Run("frames 60");
		Assert.Equal(100, TdRunner.Health);
		Assert.Contains("[effect] Sphere Hit", Screen.ToString());
	}

	[Fact]
	public void ATapPassesToTheReadyFriendWhoOpensTheGateAndReturnsTheBall()
	{
		RunTo("Pass Gate", 2);
		// The first tap on arrival makes the friend wave while the ball stays on the avatar; the
		// second tap 60 frames later opens the gate and releases the ball.
		Run("frames 12\nkey space\nframes 1\nrelease space");
		Assert.True(Engine.Find("Friend").animation.IsPlaying("Wave"));
		Assert.Equal("Avatar", Engine.Find("Ball").transform.parent.name);
		Run("frames 60\nkey space\nframes 1\nrelease space");
		Assert.True(Get<TdPassObstacle>("Pass Gate").Opened);
		Assert.Null(Engine.Find("Ball").transform.parent);
		// The friend holds the ball 40 frames later while the robot head tracks the runner, and 40
		// frames after that the ball is back on the avatar with 200 points.
		Run("frames 40");
		Assert.Equal("Hands", Engine.Find("Ball").transform.parent.name);
		Assert.Same(Runner, Get<SmoothLookAt>("Robot Head").target);
		Run("frames 40");
		Assert.Equal("Avatar", Engine.Find("Ball").transform.parent.name);
		Assert.Equal((100, "200", "Great Pass!"), (TdRunner.Health, Text("CurrentScore"), Text("BonusText")));

		// A boosted runner's pass is quick too, and the ball is back before the runner is past the friend.
		RunTo("Speed Boost", 2);
		Run("frames 18");
		PlaceBefore("Pass Gate");
		Run("frames 70\nkey space\nframes 1\nrelease space\nframes 20");
		Assert.Equal("Avatar", Engine.Find("Ball").transform.parent?.name);
	}

	[Fact]
	public void WithoutAPassTheGateHitsAndSlowsTheRunner()
	{
		RunTo("Pass Gate", 2, tutorials: true);
		// With tutorials unseen the gate still hits with no panel shown: 10 damage, speed down to
		// about 7.6 and the friend's collider turned off.
		Run("frames 120");
		Assert.Equal(90, TdRunner.Health);
		Assert.Null(Get<UIPanelManager>("UIManager").CurrentPanel);
		Assert.InRange(Speed, 7.5f, 7.7f);
		Assert.False(Get<TdFriend>("Friend").ColliderObject.enabled);
	}

	[Fact]
	public void AJumpIntoTheDunkZoneLeapsToTheHoopScoresAndGainsTimeThenHandsControlBack()
	{
		RunTo("Dunk Chance", 2, tutorials: true);
		// A jump 80 frames in lands in the dunk zone with no tutorial panel; the runner becomes
		// Controlled and the camera snaps to the hoop with smoothing off.
		Run("frames 80\nswipe up\nframes 10");
		Assert.Null(Get<UIPanelManager>("UIManager").CurrentPanel);
		SmoothLookAt cam = Get<SmoothLookAt>("Main Camera");
		Assert.Equal((TdRunner.State.Controlled, "500", "Slam Dunk!"), (TdRunner.CurrentState, Text("CurrentScore"), Text("BonusText")));
		Assert.Equal(("Hoop", false), (cam.target.name, cam.smooth));
		Run("frames 48");
		// After 48 frames the runner is at the hoop, 3 up at z 325, in the dunk clip; 8 frames
		// later the hoop scores and the clock has gained 3 to 4 seconds.
		Assert.Equal(new Vector3(0, 3, 325), Runner.position);
		Assert.True(In("JumpDunkSimple"));
		Run("frames 8");
		Assert.Equal("1", Text("Hoop Score"));
		Assert.Contains("[effect] Dunk Effect", Screen.ToString());
		Assert.InRange(ClockGain, 3, 4);
		Run("frames 20");
		Assert.Equal((TdRunner.State.Run, 0f, "LookTarget", true), (TdRunner.CurrentState, Runner.position.y, cam.target.name, cam.smooth));
		// Reset for a later pass, a second dunk plays its effect and hands control back too.
		Get<TdDunkChance>("Dunk Chance").ResetGame();
		PlaceBefore("Dunk Chance");
		Run("frames 80\nswipe up\nframes 86");
		// Splitting on the effect text gives three pieces, so the effect was logged exactly twice,
		// once per dunk.
		Assert.Equal(3, Screen.ToString().Split("[effect] Dunk Effect").Length);
		Assert.Equal((TdRunner.State.Run, "LookTarget"), (TdRunner.CurrentState, cam.target.name));
	}

	[Fact]
	public void TheRampThrowsARunnerInItsLaneToTheHoopAndSnapsAtAnyOther()
	{
		RunTo("Ramp", 2);
		// In the centre lane the ramp's mouth opens and shuts on the runner: request 1, then 0
		// with no score.
		Run("frames 100");
		TD_Ramptilian_Anim_Controller mouth = Get<TD_Ramptilian_Anim_Controller>("Ramptilian");
		Assert.Equal(1, mouth.stateToRequest);
		Run("frames 42");
		Assert.Equal((0, "0"), (mouth.stateToRequest, Text("CurrentScore")));

		RunTo("Ramp", 2);
		// A swipe right puts the runner in the ramp's lane, which throws it to the hoop for 500
		// points.
		Run("swipe right\nframes 90");
		Assert.Equal((TdRunner.State.Controlled, "500", "Ramp Dunk!"), (TdRunner.CurrentState, Text("CurrentScore"), Text("BonusText")));
		Run("frames 40");
		Assert.Equal(("1", 0), (Text("Ramp Hoop Score"), Get<TD_Ramptilian_Anim_Controller>("Ramptilian").stateToRequest));
		Assert.True(In("JumpTramp") || In("JumpDunk"));
		Run("frames 40");
		Assert.Equal(TdRunner.State.Run, TdRunner.CurrentState);
		Get<TdRamp>("Ramp").ResetGame();
		Runner.position = new Vector3(Runner.position.x, 0, Engine.Find("Ramp").transform.position.z - 2);
		Run("frames 90");
		Assert.Equal(TdRunner.State.Controlled, TdRunner.CurrentState);
		Run("frames 80");
		Assert.Equal(TdRunner.State.Run, TdRunner.CurrentState);
	}

	void Pass(string powerup)
	{
		PlaceBefore(powerup);
		Run("frames 18");
	}

	[Fact]
	public void PowerUpsGiveTimePointsByBoostLevelAndAZoinToTheAccount()
	{
		RunTo("Time Bonus", 2);
		Run("pref Bonus Points 4");
		Run("frames 18");
		Assert.Equal("Bonus Time +10", Text("BonusText"));
		Assert.InRange(ClockGain, 9, 10);
		Pass("Time Bonus Small");
		// The small time bonus adds about 3 more seconds on top of the 9 to 10 from the large one.
		Assert.InRange(ClockGain, 12, 13);
		Pass("Points Bonus");
		Assert.Equal(("300", "Bonus Points +300"), (Text("CurrentScore"), Text("BonusText")));
		Pass("Zoin Coin");
		Assert.Equal((1, "1", "Zoin Collected!"), (ServiceManager.GetCoins(), Text("Zoin"), Text("BonusText")));
		Assert.Contains("[sound] pickup", Screen.ToString());
	}

	[Fact]
	public void TheHealthPackShowsOnlyBelowFullHealthAndHealsUpToTheBase()
	{
		RunTo("Health Pack", 2);
		Run("frames 18");
		GameObject icon = Get<TdPowerup>("Health Pack").icon;
		Assert.False(icon.activeSelf);
		Assert.Equal(100, TdRunner.Health);
		// A hit of 5 drops health to 95; moving to z 190 for one frame shows the icon, and passing
		// the pack heals only back to 100.
		TdRunner.Hit(5, "center");
		Runner.position = new Vector3(0, 0, 190);
		Run("frames 1");
		Assert.True(icon.activeSelf);
		Pass("Health Pack");
		Assert.Equal((100, "100"), (TdRunner.Health, Text("PowerBandHealth")));
	}

	[Fact]
	public void TheBendTurnsTheBodyWhileTheRunnerIsInIt()
	{
		RunTo("Bend", 1);
		Run("frames 36");
		Assert.Equal(30, Engine.Find("Avatar").transform.localEulerAngles.y, 1);
		Run("frames 130");
		Assert.Equal(0, Engine.Find("Avatar").transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void ADodgePlaysItsClipThenTheAvatarSlidesIntoTheLaneAndTheMoveCompletes()
	{
		RunTo("Time Bonus", 20);
		// The dodge clip plays at once while the lane stays Center and only the target lane is
		// Left.
		Run("swipe left\nframes 2");
		Assert.True(In("DodgeLF"));
		Assert.Equal((TdRunner.State.DodgeLeft, TdRunner.TrackPosition.Center, TdRunner.TrackPosition.Left), (TdRunner.CurrentState, TdRunner.TrackPos, TdRunner.TrackPosGoTo));
		Assert.True(TdRunner.isInCorrectPosition(TdRunner.State.DodgeLeft));
		// Nine frames on, the avatar is back to Dribble in Run, still sliding between -0.95 and
		// -0.85 toward -1.
		Run("swipe up\nframes 9");
		Assert.True(In("Dribble"));
		Assert.Equal(TdRunner.State.Run, TdRunner.CurrentState);
		Assert.InRange(Engine.Find("Avatar").transform.localPosition.x, -0.95f, -0.85f);
		Run("frames 5\nswipe left\nframes 1");
		Assert.Equal((-1f, TdRunner.TrackPosition.Left, TdRunner.State.Run), (Engine.Find("Avatar").transform.localPosition.x, TdRunner.TrackPosGoTo, TdRunner.CurrentState));
		// A duck is not cut short by a request that its state does not allow.
		Run("frames 30\nswipe down\nframes 2");
		int duck = Get<TD_Avatar_Anim_Controller>("Avatar").stateToRequest;
		TdRunner.SetAvatarAnimation("CatchRT", 1);
		Assert.Equal(duck, Get<TD_Avatar_Anim_Controller>("Avatar").stateToRequest);
	}

	[Fact]
	public void ThePowerBandPausesTheRunnerAndItsAvatarUntilResumed()
	{
		RunTo("Time Bonus", 20);
		// The power band pauses after 30 frames with time scale 0, and the swipe made while paused
		// is dropped.
		Run("click GameMenu GUI_BringPowerBand\nframes 30\nswipe left");
		float z = Runner.position.z;
		Assert.Equal((0f, false, 0f), (Time.timeScale, Get<TD_Avatar_Anim_Controller>("Avatar").enabled, Get<Animator>("Avatar").speed));
		Run("frames 30\nclick GameMenu Button_UnPausePowerBand\nframes 6");
		// Six frames after resuming the runner is exactly one unit further on, at 6 frames a unit.
		Assert.Equal(z + 1, Runner.position.z, 3);
		Assert.Equal(TdRunner.State.Run, TdRunner.CurrentState);
		Assert.Equal((1f, true, 1f), (Time.timeScale, Get<TD_Avatar_Anim_Controller>("Avatar").enabled, Get<Animator>("Avatar").speed));
	}

	[Fact]
	public void AtZeroOnTheClockTheRunEndsAndTheAvatarIsForcedIdle()
	{
		Start("TrunkerDunker");
		// A start time of 2 runs the clock out within 183 frames; then the runner stands in
		// ForceIdle and a swipe up moves it nowhere.
		Run("set RunnerGame TdRunnerGame.startTime 2\nframes 183");
		Assert.Equal("0:00", Text("Timer"));
		Assert.True(Engine.Find("Panel Game Over").activeSelf);
		float z = Runner.position.z;
		Assert.True(In("ForceIdle"));
		Run("swipe up\nframes 30");
		Assert.Equal((z, TdRunner.State.Run), (Runner.position.z, TdRunner.CurrentState));
	}

	[Fact]
	public void ALoggedInAvatarsPowerNarrowsTheStrikeZoneAndZoinsGoToItsAccount()
	{
		Start("TrunkerDunker");
		ServiceManager.UserID = "runner";
		ServiceManager.StartSpaceSports();
		Run("frames 2");
		ServiceManager.GetCurrentAvatar().AttributeMatrix.Power = 1;
		int coins = ServiceManager.GetCoins();
		foreach (string k in Tutorials) PlayerPrefs.SetInt(k, 1);
		Run("load TrunkerDunker\nframes 61");
		Runner.position = new Vector3(0, 0, 148);
		Run("frames 12");
		Assert.Equal(0.55f, Get<BoxCollider>("Blocker/Strike").size.z, 3);
		Pass("Zoin Coin");
		Assert.Equal(coins + 1, (int)GameServer.Data["Accounts"][0]["Coins"]);
	}
}
