/*
 * Plays the game_GoalyMoley and MoleStage scenes through scripted frames, keys, swipes, clicks and
 * pref or field settings, then checks the keeper, player, ball, mole monsters, HUD and menus.
 * Checks read the lines the engine prints to Screen and the fields and transforms left on named
 * scene objects. Small helpers fetch positions, texts and components by object name, while Await,
 * Copies and Plays poll the scene across frames. Frame counts are chosen so each assertion lands
 * after a known number of updates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GoalTests : SceneTest
{
	static GoalPlayerMovement Player => Get<GoalPlayerMovement>("AvatarGoal");
	static MonsterGoalAI Keeper => Get<MonsterGoalAI>("Monster");
	static float X(string obj) => Engine.Find(obj).transform.position.x;
	static string Text(string obj) => Get<SpriteText>(obj).Text;
	/// <summary>
	/// Puts the object on the x axis with y and z set to 0, so a test chooses a side without
	/// keeping the object's height or depth.
	/// </summary>
	static void Place(string obj, float x) => Engine.Find(obj).transform.position = new Vector3(x, 0, 0);
	/// <summary>
	/// Counts printed lines ending in the text: the escaped text must be followed by a line break,
	/// so a line with words after it is not counted, though one with words before it is.
	/// </summary>
	int Printed(string line) => Regex.Matches(Screen.ToString(), Regex.Escape(line) + "\r?\n").Count;

	// Runs frames until the object appears (at most the given number).
	GameObject Await(string name, int frames)
	{
		// The check comes before each step, so an object already present costs no frame; past the
		// limit the result is null.
		for (int i = 0; i < frames && Engine.Find(name) == null; i++) Run("frames 1");
		return Engine.Find(name);
	}

	// Copies of a prefab alive now; each one found is renamed so that the next search finds another.
	static int Copies(string prefab)
	{
		int n = 0;
		// GameObject.Find returns one match at a time, so each copy found is renamed to reach the
		// next; a later call in the same test therefore sees only copies made since.
		for (GameObject g; (g = GameObject.Find(prefab + "(Clone)")) != null; n++) g.name = "counted";
		return n;
	}

	// Adds the clips the avatar plays over the frames, in order, a clip played again in a row once.
	List<string> Plays(List<string> seen, int frames)
	{
		// Only these six clips are watched; a frame on which none plays adds nothing, so a gap
		// does not split one clip into two entries.
		string[] clips = { "default2DribbleLeft", "dribbleLeft2Default", "dribbleLeft", "defaultPose", "kick", "idleShort" };
		for (int i = 0; i < frames; i++)
		{
			Run("frames 1");
			// FirstOrDefault takes the first clip of the array that is playing, so when two play
			// at once the one listed earlier is recorded.
			string now = clips.FirstOrDefault(Engine.Find("AvatarGoal").animation.IsPlaying);
			if (now != null && (seen.Count == 0 || seen[seen.Count - 1] != now)) seen.Add(now);
		}
		return seen;
	}

	[Fact]
	public void KeeperLandsFollowsThePlayerAndThrowsFromTheNearerHandWhenThePlayerWaits()
	{
		Start("game_GoalyMoley");
		// PHASE_1 is set before the first frame; after it the keeper's floatDelay is expected at
		// 3.66 to two places and its landing sound printed.
		Run("pref PHASE_1 10\nframes 1");
		Assert.Equal(3.66f, Keeper.floatDelay, 2);
		Assert.Contains("[sound] landing", Screen.ToString());
		// Holding right for 150 frames takes the player past 0.6; the next 200 frames let the
		// keeper follow to within 0.35 either side.
		Run("key right\nframes 150\nrelease right\nframes 200");
		Assert.True(X("AvatarGoal") > 0.6f);
		Assert.InRange(X("Monster") - X("AvatarGoal"), -0.35f, 0.35f);
		// The player now stands still, and up to 200 more frames are given for the keeper to
		// throw.
		GameObject ball = Await("SoccerBall(Clone)", 200);
		// Right of the middle it throws with its right hand, the one toward the middle (it faces the player).
		Assert.Equal(X("handRight"), ball.transform.position.x, 1);
		Assert.True(ball.rigidbody.velocity.z < -7);
		Assert.Contains("[sound] throwingGrunt02", Screen.ToString());
	}

	[Fact]
	public void AShotAtTheKeeperIsSavedOnePastItsDiveScoresAndAWideOneEndsUnscored()
	{
		Start("game_GoalyMoley");
		// One tap of up kicks: canKick drops to 0 and shots falls from 5 (the count seen before
		// any kick) to 4.
		Run("frames 1\nkey up\nframes 1\nrelease up\nframes 30");
		Assert.Equal((0, 4), (Player.canKick, Player.shots));
		Run("frames 45");
		// The ball at the keeper, within its dead zone, has no side: it meets the blocker, a save.
		Assert.Equal((1, 0f), (Keeper.idle, X("Monster")));
		// The ball in the block zone is only logged (and maybe growled at).
		Assert.Equal((0, 1f), (Keeper.freezeMode, Keeper.baseSpeed));
		Assert.Contains("Hit by: Ball", Screen.ToString());
		Assert.Equal(1, Printed("[sound] fourStep"));
		// After 120 more frames the ball is back on its spot at (0, 0.2, 0.6), the player may kick
		// again and the keeper has left idle.
		Run("frames 120");
		Assert.Equal((1, 0), (Player.canKick, Keeper.idle));
		Assert.Equal(new Vector3(0, 0.2f, 0.6f), Engine.Find("Ball").transform.position);

		// A shot 1 to the right sends the keeper diving to its left, past the ball: a goal.
		Place("AvatarGoal", 1);
		// A swipe kicks like the up key; 85 frames are enough for the dive and the goal to
		// resolve.
		Run("swipe up\nframes 85");
		Assert.True(X("Monster") > 2);
		Assert.Equal((1, 1, 1), (Player.scored, Keeper.lost, Player.score));
		// One goal updates three texts at once: the score panel, the current score and the high
		// score.
		Assert.Equal(("1", "1", "1"), (Text("PB_Score"), Text("CurrentScore"), Text("HighScore")));
		Run("frames 60");
		// Only the second fourStep of the test so far: the first came after the save.
		Assert.Equal(2, Printed("[sound] fourStep"));
		Run("frames 55");
		Assert.Equal((0, 0, 1), (Player.scored, Keeper.lost, Player.canKick));
		// Reset as after a save: at its start, blocker centred, its next win or loss heard.
		Assert.Equal((0f, 1), (X("Monster"), Keeper.roarCheck));
		Assert.Equal(0, X("Blocker"), 3);

		// Wide of the goal: the keeper dives to its right, the ball meets nothing and comes back after 3 s.
		Place("AvatarGoal", -6);
		// The wide shot is the third kick, so shots goes 5, 4, 3, 2 over the test, and it adds no
		// goal and no fourStep.
		Run("key up\nframes 1\nrelease up\nframes 90");
		Assert.True(X("Monster") < 0.5f);
		Run("frames 120");
		Assert.Equal((0, 0, 1), (Player.canKick, Keeper.lost, Player.score));
		Run("frames 130");
		Assert.Equal((1, 2), (Player.canKick, Player.shots));
		Assert.Equal(2, Printed("[sound] fourStep"));
	}

	[Fact]
	public void AnIceballFreezesTheKeeperForFiveSecondsAndOnlyWhileTheStockLasts()
	{
		Start("game_GoalyMoley");
		// One stored iceball: space throws it, taking the stored count and its HUD text to 0.
		Run("pref Item_Iceball 1\nframes 1\nkey space\nframes 1\nrelease space");
		Assert.Equal((0, "0"), (PlayerPrefs.GetInt("Item_Iceball"), Text("IceballCountText")));
		Run("frames 60");
		// Replace removes carriage returns, so the two lines match whether the writer ends lines
		// with \r\n or \n.
		Assert.Contains("Hit by: SoccerGoalIceball(Clone)\nFreeze!", Screen.ToString().Replace("\r", ""));
		Assert.Contains("[sound] iceCracking", Screen.ToString());
		// While frozen, baseSpeed is 0.0001 in place of 1 and the body shows the iceMonster
		// texture.
		Assert.Equal((1, 0.0001f), (Keeper.freezeMode, Keeper.baseSpeed));
		Assert.Equal("iceMonster", Engine.Find("monster/body").renderer.material.mainTexture.name);
		// None left: no second iceball.
		Run("key space\nframes 1\nrelease space\nframes 120");
		Assert.Null(Engine.Find("SoccerGoalIceball(Clone)"));
		// About 360 frames after the throw the freeze is over: speed 1, freezeMode 0 and the
		// normal texture are back.
		Run("frames 180");
		Assert.Equal((0, 1f), (Keeper.freezeMode, Keeper.baseSpeed));
		Assert.Equal("monster", Engine.Find("monster/body").renderer.material.mainTexture.name);
	}

	[Fact]
	public void KeeperWaitsOutTutorialTwoAndIdlesAfterTheEndOfTheGame()
	{
		Start("game_GoalyMoley");
		Run("frames 1");
		// Tutorial two is brought in through the static menu call; while it shows, the keeper
		// stays at x 0 even with the player placed at 2.
		GameMenuManager.BringInTut_2();
		Place("AvatarGoal", 2);
		Run("frames 240");
		Assert.Equal(0f, X("Monster"));
		// Dismissing it by its HUD click lets the keeper move toward the player.
		Run("click HUD ScreenUpOff\nframes 240");
		Assert.True(X("Monster") > 1);

		// With shots set to 1 the next kick is the last, so the end-game call shows, the third
		// scoreboard comes in and HUDTop moves to about -6.
		Run("set AvatarGoal GoalPlayerMovement.shots 1\nkey up\nframes 1\nrelease up\nframes 240");
		Assert.True(Player.ShownEndGameCall());
		Assert.Contains("[panel] Panels: Scoreboard 3 Panel", Screen.ToString());
		Assert.Equal(-6, Engine.Find("HUDTop").transform.localPosition.y, 1);
		// After the end no kick is taken, and the keeper stays idle wherever the player goes.
		float at = X("Monster");
		Place("AvatarGoal", -3);
		Run("key up\nframes 1\nrelease up\nframes 240");
		Assert.Equal((1, at, "idle"), (Player.canKick, X("Monster"), Keeper.animController.cuedClip));
	}

	[Fact]
	public void CuedClipsQueueBehindTheirTransitionsAndDribblesSlideTheAvatar()
	{
		Start("game_GoalyMoley");
		Run("frames 1\nkey up\nframes 1\nrelease up");
		// A kick plays defaultPose then kick between two idleShort runs, and the avatar stays at x
		// 0.
		Assert.Equal("idleShort defaultPose kick idleShort", string.Join(" ", Plays(new List<string>(), 150)));
		Assert.Equal(0f, X("AvatarGoal"));
		Run("key left");
		// The same list goes into both polls, so the clip playing as the key is released is not
		// recorded twice and the two polls read as one sequence.
		List<string> seen = Plays(new List<string>(), 90);
		Run("release left");
		Assert.Equal("idleShort default2DribbleLeft dribbleLeft dribbleLeft2Default idleShort", string.Join(" ", Plays(seen, 600)));
		float x = X("AvatarGoal");
		Run("frames 120");
		// The dribble slid the avatar left by more than 0.4, and once idle it stays exactly where
		// it stopped.
		Assert.True(x < -0.4f && X("AvatarGoal") == x);
	}

	[Fact]
	public void MoleMonsterAlternatesABallAtThePlayerAndALineOfMolesWhileTheStageScrolls()
	{
		Start("MoleStage");
		// Setting throwing to 1 starts a throw; 60 frames later a ball flies at z speed -25 with a
		// sideways speed within 1.5 and one mole has appeared.
		Run("frames 1\nset Monster Monster_AI.throwing 1\nframes 60");
		Vector3 v = Engine.Find("SoccerBall(Clone)").rigidbody.velocity;
		Assert.Equal(-25, v.z, 1);
		Assert.InRange(v.x, -1.5f, 1.5f);
		Assert.True(Engine.Find("Monster").animation.IsPlaying("ThrowRight"));
		Assert.Equal(1, Copies("Mole"));
		Run("frames 300");
		Assert.True(Engine.Find("Monster").animation.IsPlaying("JumpLeft"));
		Monster_AI m = Get<Monster_AI>("Monster");
		// The mole holder ends at the third position of the current pattern's xyzPos.
		Assert.Equal(m.triPatternsHolder[m.pattern].xyzPos[2], m.moley.transform.position);
		// Three in the line and the random drops every 3 s.
		Assert.Equal(3 + 1, Copies("Mole"));
		Run("click Avatar ClosePausePanel\nframes 600");
		// Copies counted before were renamed, so 0 here means no new mole was made in the 600
		// frames after the pause panel closed, not that the earlier ones are gone.
		Assert.Equal((0, 0), (Get<PlayerControllerNew>("Avatar").scrollOn, Copies("Mole")));
	}

	[Fact]
	public void BossShufflesToTheLeftJumpsFourTimesWithAPoofAndAMoleThenShufflesBack()
	{
		Start("MoleStage");
		// attackMode 1 starts the attack; 120 frames later the boss has shuffled to x about -3.5.
		Run("frames 1\nset Monster Monster_AI.attackMode 1\nframes 120");
		Assert.Equal(-3.5f, X("Monster"), 1);
		Run("frames 30");
		Assert.Equal(1, Printed("[effect] monster_poof"));
		Assert.True(Engine.Find("Monster").animation.IsPlaying("JumpLeft"));
		// Scaling by (0, 1, 1) drops the mole's x, so only its height -1 and depth 22 are checked.
		Assert.Equal(new Vector3(0, -1, 22), Vector3.Scale(Engine.Find("Mole(Clone)").transform.position, new Vector3(0, 1, 1)));
		Run("frames 610");
		// Four poofs by now, one for each jump.
		Assert.Equal(4, Printed("[effect] monster_poof"));
		// From the fourth jump it shuffles right; at 3.5 it turns back.
		Run("frames 195");
		Assert.InRange(X("Monster"), 3, 3.5f);
		Assert.True(Engine.Find("Monster").animation.IsPlaying("ShuffleLeft"));
		Run("frames 30");
		Assert.True(X("Monster") < 3 && Engine.Find("Monster").animation.IsPlaying("ShuffleRight"));
	}

	[Fact]
	public void SpriteMonsterBreaksIdleJumpsInMolesStepsAndThrowsThenReturnsToCentre()
	{
		Start("MoleStage");
		// gameSpeed 1 sets the sprite monster going; within 140 frames the jump sound, poof and
		// landing message print in that order.
		Run("frames 1\nset MonsterSprite MonsterAnimController.gameSpeed 1\nframes 140");
		Assert.Contains("[sound] monsterJump\n[effect] monster_poof\nMonster landed!", Screen.ToString().Replace("\r", ""));
		// Codes 1, 8 and 9 at slots 0, 2 and 4; the zeros spawn nothing.
		Assert.Equal(new Vector3(-2, 0, 15), Engine.Find("Mole1(Clone)").transform.position);
		Assert.Equal(new Vector3(0, 0, 15), Engine.Find("MoleTapper(Clone)").transform.position);
		Assert.Equal(new Vector3(2, 0, 15), Engine.Find("MoleTapTwice(Clone)").transform.position);
		Assert.Equal(1, Get<cameraShake>("Camera-1").shake);
		MonsterAnimController m = Get<MonsterAnimController>("MonsterSprite");
		List<float> xs = new List<float>();
		// Records spritePosX each time it changes over 300 frames, so each step appears once
		// however long the monster rests on it.
		for (int i = 0; i < 300; i++) { Run("frames 1"); if (xs.Count == 0 || xs[xs.Count - 1] != m.spritePosX) xs.Add(m.spritePosX); }
		// Rounding to two places lets the steps compare without float noise: right by 0.45 twice,
		// back one step, right again.
		Assert.Equal(new[] { 0, 0.45f, 0.9f, 0.45f, 0.9f }, xs.Take(5).Select(f => (float)System.Math.Round(f, 2)));
		// Each throw aims the hand at the last target balls[] marks: 2 in slot 3, a player target.
		Assert.Equal("PlayerTarget3", Get<LockOn>("HandLeft").player.name);
		Assert.NotNull(Engine.Find("ThrownBall(Clone)"));
		Run("set MonsterSprite MonsterAnimController.gameSpeed 0\nframes 1");
		// gameSpeed 0 brings the monster back within one frame: x 0, clip 0 and isIdle set.
		Assert.Equal((0f, 0, true), (X("MonsterSprite"), Get<tk2dAnimatedSprite>("MonsterSprite").clipId, m.isIdle));
	}

	[Fact]
	public void HudShowsScoreBestTimeCoinsHealthProgressAndLevel()
	{
		Start("game_GoalyMoley");
		Run("frames 1");
		GameMenuManager.SetScore(120);
		// SetScore(120) then SetScore(50): the current score shows 50 while the best, high score
		// and distance texts keep 120.
		GameMenuManager.SetScore(50);
		Assert.Equal(("50", "120", "120", "120"), (Text("PB_Score"), Text("PB_BestScore"), Text("HighScore"), Text("BestDistance")));
		GameMenuManager.SetTime(125);
		GameMenuManager.SetLevel(7);
		GameMenuManager.SetZoin(10000);
		// 125 seconds show as 2:05, and 10000 coins show as 9999+ on both coin texts.
		Assert.Equal(("2:05", "7", "9999+", "9999+"), (Text("Timer"), Text("PB_Level"), Text("Zoin"), Text("PB_Zoin")));
		GameMenuManager.SetZoin(42);
		Assert.Equal("42", Text("Zoin"));
		// Counts the lit HealthBar0 to HealthBar9 renderers.
		int Lit() => Enumerable.Range(0, 10).Count(i => Engine.Find("HealthBar" + i).renderer.enabled);
		GameMenuManager.SetHealth(35);
		// Health 35 lights 3 bars and 5 lights 1; -4 with the second argument true lights none and
		// shows 0 on the power band.
		Assert.Equal(3, Lit());
		GameMenuManager.SetHealth(5);
		Assert.Equal(1, Lit());
		GameMenuManager.SetHealth(-4, true);
		Assert.Equal((0, "0"), (Lit(), Text("PowerBandHealth")));
		GameMenuManager.SetProgress(0.5f);
		// At half progress the bar head sits at x 0 and the line is 4 wide.
		Assert.Equal((0f, 4f), (X("ProgressBarHead"), Get<UIListItem>("ProgressBarLine").width));
	}

	[Fact]
	public void TutorialsFadeInTheirShadesAndDismissalsBringBackTheHud()
	{
		Start("game_GoalyMoley");
		// The alpha of BGFader0 to BGFader3, the shade of each tutorial.
		float Shade(int i) => Engine.Find("BGFader" + i).renderer.material.color.a;
		Run("frames 1");
		GameMenuManager.BringInTut_1();
		Run("frames 100");
		// Tutorial one's shade is still clear after 100 frames and fully opaque by 140.
		Assert.Equal(0f, Shade(0));
		Run("frames 40");
		Assert.Equal(1f, Shade(0));
		Run("click HUD DismissTut_1\nframes 20");
		Assert.Equal((0f, "Scoreboard 1 Panel"), (Shade(0), GameMenuManager.CurrentPanel));
		Assert.Contains("[panel] Panels: dismiss Panel Tutorial 1\nBring in delay\n[panel] Panels: Scoreboard 1 Panel", Screen.ToString().Replace("\r", ""));
		GameMenuManager.BringInTut_1a();
		Run("frames 160");
		Assert.Equal(1f, Shade(1));
		GameMenuManager.BringInTut_2();
		Run("frames 160");
		// Tutorial two also moves the HUD, top to -6 and bottom to -21; its dismissal returns the
		// bottom to -15.50623.
		Assert.Equal((1f, -6f, -21f), (Shade(2), Engine.Find("HUDTop").transform.localPosition.y, Engine.Find("HUDBottom").transform.localPosition.y));
		Run("click HUD DismissTut_2\nframes 60");
		Assert.Equal((0f, -15.50623f), (Shade(2), Engine.Find("HUDBottom").transform.localPosition.y));
		// Tutorial 3's shade fades only when asked; its dismissal brings in the third scoreboard.
		GameMenuManager.BringInTut_3();
		Run("frames 160");
		Assert.Equal(0f, Shade(3));
		Run("click HUD Tut3FadeIn\nframes 20\nclick HUD DismissTut_3\nframes 20");
		Assert.Equal((0f, "Scoreboard 3 Panel"), (Shade(3), GameMenuManager.CurrentPanel));
	}

	[Fact]
	public void ThePowerUpPanelForTheModeChargesTenCoinsOrOpensTheCoinDialog()
	{
		Start("game_GoalyMoley");
		// phase2 opens the power-up panel showing the iceball and wiring its button to
		// PurchaseIceballPowerUp.
		Run("frames 1\nclick HUD GUI_BringPurchase phase2\nframes 1");
		Assert.Contains("[panel] Panels: PowerUpPurchase", Screen.ToString());
		Assert.Equal((false, true, "PurchaseIceballPowerUp"), (Engine.Find("SpeedIcon").activeSelf, Engine.Find("IceballIcon").activeSelf, Get<UIListItem>("PowerUpBtn").methodToInvoke));
		// Play stands still: no kick is taken.
		Run("key up\nframes 60\nrelease up");
		// Time scale is 0 while the panel shows, so the held up key takes no kick and shots stays
		// at 5.
		Assert.Equal((0f, 5), (Time.timeScale, Player.shots));
		Run("click HUD PurchaseIceballPowerUp\nframes 1");
		// With no coins the purchase opens the coin screen, keeps time stopped and adds no
		// iceball.
		Assert.Contains("[swrve] GoalyMoley.Dialog.NotEnoughZoins", Screen.ToString());
		Assert.True(Engine.Find("CoinScreen").activeSelf);
		Assert.Equal((0f, 0), (Time.timeScale, PlayerPrefs.GetInt("Item_Iceball")));
		// Adding 25 coins covers the iceball: the ten-coin charge leaves 15, the count texts show
		// 1 and time runs again.
		ServiceManager.UpdateCoins(25);
		Run("click HUD PurchaseIceballPowerUp\nframes 1");
		Assert.Equal((1, "1", "1", "15"), (PlayerPrefs.GetInt("Item_Iceball"), Text("PowerUpText"), Text("IceballCountText"), Text("Zoin")));
		Assert.Equal((15, 1f), (ServiceManager.GetCoins(), Time.timeScale));
		Assert.Contains("[panel] Panels: dismiss PowerUpPurchase", Screen.ToString());
		// The running stage's panel sells speed; closing it lets play go on.
		Run("click HUD GUI_BringPurchase phase1\nframes 1");
		Assert.Equal((true, false, "PurchaseSpeedPowerUp"), (Engine.Find("SpeedIcon").activeSelf, Engine.Find("IceballIcon").activeSelf, Get<UIListItem>("PowerUpBtn").methodToInvoke));
		// Closing the panel restores time scale 1, so the key pressed in the same Run kicks and
		// shots drops to 4.
		Run("click HUD Button_ClosePowerUpPurchase\nkey up\nframes 1");
		Assert.Equal((1f, 4), (Time.timeScale, Player.shots));
	}

	[Fact]
	public void PowerBandAndThePausedCoinDialogHoldTheStageUntilTheyClose()
	{
		Start("MoleStage");
		// The power band stops time and scrolling and drops PausePanel to y 1; unpausing restores
		// both and lifts it to 40 within 120 frames.
		Run("frames 1\nclick HUD GUI_BringPowerBand\nframes 45");
		Assert.Equal((0f, 0, 1f), (Time.timeScale, Get<PlayerControllerNew>("Avatar").scrollOn, Engine.Find("PausePanel").transform.localPosition.y));
		Assert.Equal(-6, Engine.Find("HUDTop").transform.localPosition.y, 1);
		Run("click HUD Button_UnPausePowerBand\nframes 120");
		Assert.Equal((1f, 1, 40f), (Time.timeScale, Get<PlayerControllerNew>("Avatar").scrollOn, Engine.Find("PausePanel").transform.localPosition.y));
		ServiceManager.UpdateCoins(30);
		// The paused coin screen shows the 30 coins and holds time at 0 until its close callback
		// runs.
		Run("click HUD BringInCoinsPaused\nframes 30");
		Assert.Equal((0f, "30", true), (Time.timeScale, Text("CoinTxt"), Engine.Find("CoinScreen").activeSelf));
		Run("click PlayerMessaging CloseCallback\nframes 60");
		Assert.Equal((1f, 1), (Time.timeScale, Get<PlayerControllerNew>("Avatar").scrollOn));
		Assert.Equal(-15.5f, Engine.Find("HUDTop").transform.localPosition.y, 1);
	}

	[Fact]
	public void LoadMenuAndReplayLoadLevelZeroASecondLaterAndTheLoadersOutliveTheLoad()
	{
		Start("MoleStage");
		// LoadMenu waits: 59 frames after the click no level 0 load is printed, and the next frame
		// prints it.
		Run("frames 1\nclick HUD LoadMenu\nframes 59");
		Assert.DoesNotContain("[level] 0", Screen.ToString());
		GameMenuManager.DisplayMenuLoader();
		Run("frames 1");
		Assert.Contains("GameMenuManager: LoadMenu", Screen.ToString());
		Assert.Equal(1, Printed("[level] 0"));
		// The loader shown before the load is the one MenuManager keeps, and RemoveLoader destroys
		// it within a frame.
		Assert.Same(Engine.Find("Loader(Clone)"), MenuManager.LoaderObject);
		GameMenuManager.RemoveLoader();
		Run("frames 1");
		Assert.Null(Engine.Find("Loader(Clone)"));
		// Start reuses the same Screen writer, so earlier output stays and level 0 is now counted
		// twice.
		Start("MoleStage");
		Run("frames 1\nclick HUD Replay\nframes 59");
		GameMenuManager.DisplayStage2Loader();
		Run("frames 1");
		Assert.Contains("GameMenuManager: Replay", Screen.ToString());
		Assert.Equal(2, Printed("[level] 0"));
		Assert.Same(Engine.Find("Loader2(Clone)"), MenuManager.LoaderObject);
	}

	[Fact]
	public void FirstPhaseModeShowsTheStoredIceballCount()
	{
		Start("game_GoalyMoley");
		// The pref changes to 7 after the first frame, and SetGameMode("phase1") is expected to
		// show 7, not the 5 seen at start.
		Run("pref Item_Iceball 5\nframes 1\npref Item_Iceball 7");
		GameMenuManager.SetGameMode("phase1");
		Assert.Equal("7", Text("IceballCountText"));
	}

	[Fact]
	public void SpriteMonsterAtItsLeftStepLimitPicksAnotherClip()
	{
		// Holder slot 3 holds the shuffle (clip 3), which it may not pick there.
		Start("MoleStage");
		// stepCount -2 puts the monster at its left step limit before it starts moving.
		Run("frames 1\nset MonsterSprite MonsterAnimController.stepCount -2\nset MonsterSprite MonsterAnimController.gameSpeed 1");
		Get<MonsterAnimController>("MonsterSprite").holder = new[] { 0, 1, 2, 3, 4 };
		// The frames run on another task with a ten-second limit, so a clip choice that never
		// settles fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => Run("frames 300")).Wait(10000));
		Assert.NotEqual(3, Get<tk2dAnimatedSprite>("MonsterSprite").clipId);
	}
}
