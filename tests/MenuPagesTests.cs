/*
 * Checks the menu's help pages, leaderboards, level select, panel routing and package downloads in
 * the menu scene. HomeBase sets the static deployment, starts the scene, runs 30 frames and clears
 * the Screen log, so later checks see only what the test triggers; Dispose restores the default
 * deployment. A panel counts as open when its y scale is 1, and leaderboard rows are read from the
 * HighScoreEntry children of each game's list. Scores are added to the fake server's Highscores
 * array before a page requests them.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SpaceSports.Data.Entities.Output.Account;
using UnityEngine;
using Xunit;

/// <summary>The menu's help, leaderboards, level select and launch, in the menu scene.</summary>
public class MenuPagesTests : SceneTest, IDisposable
{
	// The deployment is a static setting: every test starts from the default and leaves it there.
	public void Dispose() => DeploymentVariationHelper.Instance.deployThisType = DeploymentTypes.TrunkerDunker;

	/// <summary>
	/// Looked up on each use, so it finds the manager of the current scene.
	/// </summary>
	static MenuManager Menu => Get<MenuManager>("MenuManager");

	void HomeBase(DeploymentTypes deployment = DeploymentTypes.TrunkerDunker)
	{
		// Set before Start so the scene reads the chosen deployment as it loads.
		DeploymentVariationHelper.Instance.deployThisType = deployment;
		Start("0");
		Run("pref IsNewUser 1\nframes 30");
		// Clears the startup output so assertions only see what the test itself causes.
		Screen.GetStringBuilder().Clear();
	}

	/// <summary>
	/// A shown panel has local y scale exactly 1; a hidden one has any other scale.
	/// </summary>
	static bool Open(GameObject g) => g.transform.localScale.y == 1;

	// ---- Help ----

	[Fact]
	public void HelpShowsEachPageAloneAndTheFaqOfTheDeployment()
	{
		HomeBase();
		// Help opens on page 1 alone; each HelpN button then shows page N alone, so Help3 gives
		// false, false, true and four more false.
		Run("click MenuManager BringInHelp\nframes 1");
		Assert.Contains("[panel] PanelMgr: Panel Help", Screen.ToString());
		Assert.Equal(new[] { true, false, false, false, false, false, false }, Menu.HelpPanels.Select(Open));
		for (int page = 1; page <= 7; page++)
		{
			Run("click MenuManager Help" + page);
			Assert.Equal(Enumerable.Range(1, 7).Select(i => i == page), Menu.HelpPanels.Select(Open));
		}
		Assert.Contains("make baskets and stay healthy", Menu.FAQText.Text);
	}

	[Theory]
	[InlineData(DeploymentTypes.GoalyMoley, "make goals and stay", false, -53f)]
	[InlineData(DeploymentTypes.Core, "make goals and baskets", true, -60f)]
	public void HelpGamePageAndFaqFollowTheDeployment(DeploymentTypes deployment, string faq, bool runnerHelp, float runnerHelpY)
	{
		// Help page 2's runner help is hidden at y -53 for GoalyMoley and shown at y -60 for Core.
		// Page 7's FAQ wording follows the deployment, but always starts with the same blue-tagged
		// first question.
		HomeBase(deployment);
		Run("click MenuManager BringInHelp\nclick MenuManager Help2");
		Assert.Equal(runnerHelp, Open(Menu.TDHelp));
		Assert.Equal(runnerHelpY, Menu.TDHelp.transform.localPosition.y);
		Run("click MenuManager Help7");
		Assert.Contains(faq, Menu.FAQText.Text);
		Assert.StartsWith("[#0078FF]1. Can I Customize My Character?", Menu.FAQText.Text);
	}

	// ---- Leaderboards ----

	// The rows of the game's list, each "rank name score", "*" marking a highlighted one; the last is the blank filler row.
	static HighScoreEntry[] Entries(int game) => Menu.HighscoreList[game].transform.Cast<Transform>().Select(t => t.GetComponent<HighScoreEntry>()).ToArray();
	/// <summary>
	/// Rank, name and score joined and trimmed, so the blank filler row becomes an empty string; a
	/// leading "*" marks a lit highlight.
	/// </summary>
	static string[] Rows(int game) => Entries(game).Select(e => (Open(e.HL) ? "*" : "") + (e.Rank.Text + " " + e.Name.Text + " " + e.Score.Text).Trim()).ToArray();

	/// <summary>
	/// A period button can be clicked while its collider is on; the selected period's button is
	/// off. The order is today, week, all time.
	/// </summary>
	static bool[] PeriodButtons() => Menu.HighscoreBtns.Select(b => b.collider.enabled).ToArray();

	static void AddScore(int level, int score, int daysAgo, int baskets = 0)
	{
		// Adds a row for the current avatar on the given level, dated daysAgo days back, at a
		// fixed player level of 5.
		var a = ServiceManager.GetCurrentAvatar();
		((JArray)GameServer.Data["Highscores"]).Add(new JObject
		{
			["LevelID"] = level, ["Date"] = DateTime.Now.AddDays(-daysAgo).ToString(GameServer.DateFormat), ["AvatarID"] = a.ID,
			["Name"] = a.Name, ["Score"] = score, ["Level"] = 5, ["BasketsMade"] = baskets,
		});
	}

	[Fact]
	public void RewardsPageListsTodaysRunnerScoresBestFirst()
	{
		HomeBase();
		// The feedback reads "Updating..." until the response arrives two frames later, then
		// clears; today's default board has one row plus filler, and today's button is disabled.
		Run("click MenuManager BringInReward");
		Assert.Equal("Updating...", Menu.HighscoreFeedback.Text);
		Run("frames 2");
		Assert.Contains("[panel] PanelMgr: Panel Rewards", Screen.ToString());
		Assert.Equal(new[] { "1 Nova Nell 5200", "" }, Rows(1));
		Assert.Equal("31", Entries(1)[0].Baskets.Text);
		Assert.Equal("Nova Nell 5200", Menu.CurChamp.Text + " " + Menu.CurChampScore.Text);
		Assert.Equal("", Menu.HighscoreFeedback.Text);
		Assert.Equal(new[] { false, true, true }, PeriodButtons());
	}

	[Fact]
	public void PeriodButtonsAskForTheirPeriodAndThePlayersRowsAreHighlighted()
	{
		HomeBase();
		// Level 3 rows fill list 1 in this deployment, and the level 2 row at 9500 never appears.
		// Today shows only the 6000 row; the week adds the 9000 from two days back; all time adds
		// older default rows. Each of the player's rows is starred, and YourChamp follows the
		// player's best in the period.
		AddScore(3, 6000, 0, 40);
		AddScore(3, 9000, 2);
		AddScore(2, 9500, 0);
		Run("click MenuManager BringInLeadersPage\nframes 2");
		string me = ServiceManager.GetCurrentAvatar().Name;
		Assert.Equal(new[] { "*1 " + me + " 6000", "2 Nova Nell 5200", "" }, Rows(1));
		Assert.Equal(me + " 6000", Menu.YourChamp.Text + " " + Menu.YourChampScore.Text);
		Run("click MenuManager SelectWeek\nframes 2");
		// Only the week button's highlight renderer is on.
		Assert.Equal(new[] { false, true, false }, Menu.HighscoreHl.Select(h => h.renderer.enabled));
		Assert.Equal(new[] { "*1 " + me + " 9000", "2 Zip Zeke 8100", "*3 " + me + " 6000", "4 Nova Nell 5200", "" }, Rows(1));
		Assert.Equal(new[] { true, false, true }, PeriodButtons());
		Run("click MenuManager SelectAllTime\nframes 2");
		Assert.Equal(new[] { "1 Rocket Rex 9900", "*2 " + me + " 9000", "3 Zip Zeke 8100", "*4 " + me + " 6000", "5 Nova Nell 5200", "" }, Rows(1));
		Assert.Equal("Rocket Rex 9900", Menu.CurChamp.Text + " " + Menu.CurChampScore.Text);
		Assert.Equal(me + " 9000", Menu.YourChamp.Text + " " + Menu.YourChampScore.Text);
		Assert.Equal(new[] { true, true, false }, PeriodButtons());
	}

	[Fact]
	public void GoalKeeperDeploymentListsItsOwnLevelWithItsRows()
	{
		// GoalyMoley fills list 0 and leaves list 1 empty; its rows have no Baskets text, and only
		// game page 0 is active.
		HomeBase(DeploymentTypes.GoalyMoley);
		Run("click MenuManager BringInReward\nframes 2");
		Assert.Equal(new[] { "1 Rocket Rex 1800", "2 Star Sue 700", "" }, Rows(0));
		Assert.Empty(Rows(1));
		Assert.Null(Entries(0)[0].Baskets);
		Assert.True(Menu.GameModePage[0].activeSelf);
		Assert.False(Menu.GameModePage[1].activeSelf);
	}

	[Fact]
	public void AnEmptyBoardListsNothingAndARefusedRequestShowsUnableToConnect()
	{
		HomeBase();
		// An empty board lists nothing and shows no message. A direct request for "yesterday" that
		// the fake server fails shows "Unable To Connect" and re-enables all three period buttons.
		GameServer.Data["Highscores"] = new JArray();
		Run("click MenuManager BringInLeadersPage\nframes 2");
		Assert.Empty(Rows(1));
		Assert.Equal("", Menu.HighscoreFeedback.Text);
		Run("click MenuManager SelectWeek");
		ServiceManager.GetScore("yesterday", SSCompetitionPullType.BY_DATE, 3);
		Run("frames 2");
		Assert.Equal("Unable To Connect", Menu.HighscoreFeedback.Text);
		Assert.Equal(new[] { true, true, true }, PeriodButtons());
	}

	// ---- Level select and launch ----

	static float PageX => Menu.LevelSelectPage.transform.localPosition.x;
	/// <summary>
	/// Left and right arrows, each clickable while its collider is on.
	/// </summary>
	static bool[] Arrows() => Menu.ArrowBtns.Select(b => b.collider.enabled).ToArray();

	[Fact]
	public void LevelPageLaunchesTheTaxiThenTheGoalKeeperLevel()
	{
		HomeBase();
		Run("click MenuManager BringInPlay\nframes 1");
		Assert.Contains("[panel] PanelMgr: Panel Level Select", Screen.ToString());
		// A left swipe moves the page to x -32 within 40 frames.
		Run("swipe left\nframes 40");
		Assert.Equal(-32f, PageX);
		// The level button stores the level in both phase prefs at once; eight frames later the
		// taxi is active, the menu hidden and the loader panel shown, but no level has loaded yet.
		Run("click MenuManager LoadLeve_3");
		Assert.Equal(3, PlayerPrefs.GetInt("PHASE_1"));
		Assert.Equal(3, PlayerPrefs.GetInt("PHASE_2"));
		Run("frames 8");
		Assert.Contains("Launch Game", Screen.ToString());
		Assert.True(Engine.Find("Taxi(Clone)").activeInHierarchy);
		Assert.False(Engine.Find("MenuSystem").activeSelf);
		Assert.Contains("[panel] PanelMgr: Panel Loader GM", Screen.ToString());
		Assert.DoesNotContain("[level]", Screen.ToString());
		// The most recent launch event records the screen name and the chosen level.
		JToken launch = GameServer.Data["Events"].Last(e => (string)e["EventName"] == "GM_LOADLEVEL");
		Assert.Equal("Panel Level Select 3", (string)launch["ScreenName"] + " " + (int)launch["Value"]);
		Run("frames 125");
		Assert.Contains("[level] game_GoalyMoley", Screen.ToString());
	}

	[Fact]
	public void SwipesAndArrowsPageWithinTheTwoPagesOnlyOnTheLevelPage()
	{
		HomeBase();
		// On the home base a swipe does not move the page. On level select, right, up and down
		// swipes do nothing on the first page, and two left swipes stop at the second page (-32).
		// An arrow is enabled only toward a page that exists; after returning home, swipes leave
		// the page where it was.
		Run("swipe left\nframes 40");
		Assert.Equal(0f, PageX);
		Run("click MenuManager BringInPlay\nswipe right\nswipe up\nswipe down\nframes 40");
		Assert.Equal(0f, PageX);
		Assert.Equal(new[] { false, true }, Arrows());
		Run("swipe left\nframes 40\nswipe left\nframes 40");
		Assert.Equal(-32f, PageX);
		Assert.Equal(new[] { true, false }, Arrows());
		Run("click MenuManager LevelSelect_ScrollLeft\nframes 40");
		Assert.Equal(0f, PageX);
		Assert.Equal(new[] { false, true }, Arrows());
		Run("click MenuManager LevelSelect_ScrollRight\nframes 40\nclick MenuManager LevelSelect_ScrollRight\nframes 40");
		Assert.Equal(-32f, PageX);
		Run("click MenuManager BringInHomeBase\nswipe right\nframes 40");
		Assert.Equal(-32f, PageX);
	}

	[Fact]
	public void EveryLevelButtonStoresItsPhases()
	{
		HomeBase();
		// Each of levels 1 to 20 writes its own number to both phase prefs.
		for (int n = 1; n <= 20; n++)
		{
			Run("click MenuManager LoadLeve_" + n);
			Assert.Equal(new[] { n, n }, new[] { PlayerPrefs.GetInt("PHASE_1"), PlayerPrefs.GetInt("PHASE_2") });
		}
	}

	[Fact]
	public void CheatLoadTDDrivesToTheRunnerLevel()
	{
		HomeBase();
		// The cheat spawns the taxi without logging "Launch Game", and within 125 frames loads the
		// runner level rather than the GoalyMoley one.
		Run("click MenuManager Cheat_LoadTD\nframes 2");
		Assert.NotNull(Engine.Find("Taxi(Clone)"));
		Assert.DoesNotContain("Launch Game", Screen.ToString());
		Run("frames 125");
		Assert.Contains("[level] TrunkerDunker", Screen.ToString());
		Assert.DoesNotContain("game_GoalyMoley", Screen.ToString());
	}

	[Theory]
	[InlineData("Panel Home Base", "[panel] PanelMgr: Panel Home Base")]
	[InlineData("GM Level Select", "[panel] PanelMgr: Panel Level Select")]
	[InlineData("Panel LoadScreen", "[panel] PanelMgr: Panel Loader")]
	[InlineData("Panel Gear", "[swrve] Core.OpenLocker")]
	[InlineData("Panel Coins", "[text] 500")] // the coin screen with the balance
	public void BringInPanelRoutesItsPanelNamesAndShowsTheMenu(string panel, string shown)
	{
		HomeBase();
		SSMenuManager ss = Get<SSMenuManager>("SSMenuManager");
		// The menu root is hidden first, so the check shows that BringInPanel reactivates it at
		// once; the menu camera stays off until 13 frames later.
		Engine.Find("MenuSystem").SetActive(false);
		SSMenuManager.BringInPanel(panel);
		Assert.Contains(shown, Screen.ToString());
		Assert.True(Engine.Find("MenuSystem").activeSelf);
		Assert.False(ss.menuCam.activeSelf);
		Run("frames 13");
		Assert.True(ss.menuCam.activeSelf);
	}

	[Fact]
	public void GMLoadScreenShowsTheLoaderAndLoadsTheGameLevel()
	{
		HomeBase();
		// GameMode chooses the level the GM load screen loads one frame later. A taxi launch
		// through the same loader then adds exactly one "[level]" line.
		SSGameLauncher.GameMode = "game_GoalyMoley";
		SSMenuManager.BringInPanel("Panel GM LoadScreen");
		Assert.NotNull(Engine.Find("GMLoader(Clone)"));
		Run("frames 1");
		Assert.Contains("[level] game_GoalyMoley", Screen.ToString());
		// A quick taxi launch through the same loader loads the level once.
		Screen.GetStringBuilder().Clear();
		SSMenuManager.EnableTaxi(true, "Panel GM LoadScreen");
		Run("frames 1");
		Assert.Single(Screen.ToString().Split('\n'), l => l.StartsWith("[level]"));
	}

	[Fact]
	public void StartedPackagesAreReadyOnceDownloaded()
	{
		// Binding port 0 picks a free port, which is released at once, so nothing answers the
		// first loader's download.
		var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		using var server = new System.Net.HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		Start("0");
		SceneAssetLoader.LiveURL = "http://127.0.0.1:" + port + "/";
		string fresh = "package_" + Guid.NewGuid();
		SceneAssetLoader refused = new GameObject("Package").AddComponent<SceneAssetLoader>();
		refused.PackageName = fresh;
		// Downloads finish in real time, so frames are paired with short sleeps for up to 500
		// rounds before the loader is judged.
		for (int i = 0; i < 500 && refused.download?.isDone != true; i++) { Run("frames 1"); System.Threading.Thread.Sleep(10); }
		Run("frames 1");
		Assert.False(refused.Ready || SceneAssetLoader.IsAssetReady(fresh)); // nothing answered
		server.Start();
		// Answers each request with an empty response and re-arms itself to wait for the next one.
		void Serve() => server.GetContextAsync().ContinueWith(t => { t.Result.Response.Close(); Serve(); });
		Serve();
		SceneAssetLoader package = new GameObject("Package").AddComponent<SceneAssetLoader>();
		package.PackageName = fresh;
		// A second loader for the same package name, now served, becomes ready and logs the
		// package as downloaded.
		for (int i = 0; i < 500 && !SceneAssetLoader.IsAssetReady(fresh); i++) { Run("frames 1"); System.Threading.Thread.Sleep(10); }
		Assert.True(package.Ready);
		Assert.Contains("Downloaded game packages:" + fresh, Screen.ToString());
	}
}
