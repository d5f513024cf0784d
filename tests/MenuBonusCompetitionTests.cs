/*
 * Drives the menu scene through the SceneTest harness to check the daily login bonus and the
 * competition panel. Each test starts the scene, seeds PlayerPrefs through Run script lines, lets
 * frames pass, then checks prefs, widget text, the fake GameServer data and the Screen log. Bonus
 * tests go through Launch, which stores a previous bonus day and a last-seen UTC date before the
 * menu's first frames. Competition tests set the static InitRun flag by reflection before each
 * start or check, and read or write the private countdown fields by reflection, so the countdown
 * can be stepped without waiting.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's daily bonus (DailyBonusManager, 003_part/data/dailybonus.json) in the menu scene.</summary>
public class MenuDailyBonusTests : SceneTest
{
	/// <summary>
	/// Looked up on each use, so it finds the instance of the scene most recently started.
	/// </summary>
	static DailyBonusManager Bonus => Get<DailyBonusManager>("DailyBonusManager");
	/// <summary>
	/// Today's UTC date shifted by the given days, in the month-day-year form compared against
	/// SSBonusPrevDay; for example, Utc(-1) is yesterday's UTC date.
	/// </summary>
	static string Utc(int days) => DateTime.UtcNow.AddDays(days).ToString("MM-dd-yyyy");
	/// <summary>
	/// The balance of the first account on the fake server, so a test can see that a grant reached
	/// the server and not only the local count.
	/// </summary>
	static int ServerCoins => (int)GameServer.Data["Accounts"][0]["Coins"];
	/// <summary>
	/// One character per object in order, 1 when active and 0 when not; only the first of seven
	/// active gives "1000000".
	/// </summary>
	static string Lit(GameObject[] g) => string.Concat(g.Select(o => o.activeSelf ? "1" : "0"));

	/// <summary>A returning player's launch whose last bonus was `day`, last seen `daysAgo` UTC days ago.</summary>
	void Launch(int day, int daysAgo, string more = "")
	{
		// Start reloads the scene, and the prefs below are set before the 30 frames, so the bonus
		// check already sees them; `more` adds extra pref lines in the same script.
		Start("0");
		Run($"pref IsNewUser 1\npref SSBonusDay {day}\npref SSBonusPrevDay {Utc(-daysAgo)}\n{more}\nframes 30");
	}

	[Fact]
	public void NewDayAdvancesTheDayAndGrantsItsBonus()
	{
		// Day 3, last seen yesterday: the day advances to 4, its bonus of 50 coins lifts 500 to
		// 550 both locally and on the server, and the bonus popup opens over Panel Empty.
		Launch(3, 1);
		Assert.Equal(4, PlayerPrefs.GetInt("SSBonusDay"));
		Assert.Equal(Utc(0), PlayerPrefs.GetString("SSBonusPrevDay"));
		Assert.Equal("50", Bonus.TxtBonusCount.Text);
		Assert.Equal(550, ServiceManager.GetCoins());
		Assert.Equal(550, ServerCoins);
		Assert.Contains("[panel] PopMgr: Panel Bonus", Screen.ToString());
		Assert.Equal("Panel Empty", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);
		Assert.Contains("[text] Day 7: 100 Zoins", Screen.ToString());
	}

	[Fact]
	public void FirstRunOnlyStoresTheDay()
	{
		// No SSBonusDay pref at all: the day stays 0, only today's date is stored, and neither
		// coins nor a popup follow.
		Start("0");
		Run("pref IsNewUser 1\nframes 30");
		Assert.Equal(0, PlayerPrefs.GetInt("SSBonusDay"));
		Assert.Equal(Utc(0), PlayerPrefs.GetString("SSBonusPrevDay"));
		Assert.Equal(500, ServiceManager.GetCoins());
		Assert.DoesNotContain("Panel Bonus", Screen.ToString());
		Assert.Equal("Panel Home Base", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);
	}

	[Fact]
	public void SameDayGrantsNothing()
	{
		// Last seen today: nothing is granted, and an item pref set beforehand keeps its value.
		Launch(2, 0, "pref Item_Iceball 4");
		Assert.Equal(2, PlayerPrefs.GetInt("SSBonusDay"));
		Assert.Equal(4, PlayerPrefs.GetInt("Item_Iceball"));
		Assert.Equal(500, ServiceManager.GetCoins());
		Assert.DoesNotContain("Panel Bonus", Screen.ToString());
		Assert.Equal("Panel Home Base", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);
	}

	[Fact]
	public void DayAfterDayResetWrapsToDayOne()
	{
		// Day 7, last seen three days ago: the day wraps to 1, so only the first graphic and
		// highlight are lit, and day 1's bonus of 25 gives 525.
		Launch(7, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("SSBonusDay"));
		Assert.Equal("1000000", Lit(Bonus.DayGraphic));
		Assert.Equal("1000000", Lit(Bonus.DayHighlights));
		Assert.Equal("25", Bonus.TxtBonusCount.Text);
		Assert.Equal(525, ServerCoins);
	}

	[Theory]
	[InlineData(1, "Item_Iceball", 2, 1, 1)]
	[InlineData(2, "speedTD", 1, 1, 0)]
	public void ItemDaysAddTheirItemsWithTheirIcon(int day, string key, int had, int gain, int texture)
	{
		// The first row starts from day 1, so the new day is 2: Iceball goes from 2 to 3, and icon
		// 1 shows. Highlights run up to the new day ("1100000"), while only its graphic is lit
		// ("0100000").
		Launch(day, 1, $"pref {key} {had}");
		Assert.Equal(had + gain, PlayerPrefs.GetInt(key));
		Assert.Equal("x" + gain, Bonus.TxtBonusCount.Text);
		Assert.Same(Bonus.BonusTextures[texture], Bonus.BonusIcon.renderer.material.mainTexture);
		Assert.Equal(500, ServiceManager.GetCoins());
		Assert.Equal(new string('1', day + 1).PadRight(7, '0'), Lit(Bonus.DayHighlights));
		Assert.Equal(new string('0', day) + "1" + new string('0', 6 - day), Lit(Bonus.DayGraphic));
	}
}

/// <summary>The menu's competition (CompetitionManager) against the server's current competition, in the menu scene.</summary>
public class MenuCompetitionTests : SceneTest
{
	/// <summary>
	/// Binding for the manager's private instance fields read and written below.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	static CompetitionManager Comp => Get<CompetitionManager>("CompetitionManager");
	static JObject ServerComp => (JObject)GameServer.Data["Competition"];
	/// <summary>
	/// The four private countdown fields joined as "days hours minutes seconds", for example "4 23
	/// 59 58".
	/// </summary>
	static string Countdown => string.Join(" ", new[] { "CurDays", "CurHours", "CurMin", "CurSec" }.Select(f => typeof(CompetitionManager).GetField(f, Private).GetValue(Comp)));
	/// <summary>
	/// The popup manager; its CurrentPanel is null while no popup shows.
	/// </summary>
	static UIPanelManager Pop => Get<MenuManager>("MenuManager").PopMgr;

	/// <summary>
	/// Moves the fake competition's end relative to local now, in the server's date format. Tests
	/// pass it as serverSetup so it lands before the menu requests the competition.
	/// </summary>
	static void EndsIn(TimeSpan left) => ServerComp["EndDate"] = DateTime.Now.Add(left).ToString(GameServer.DateFormat, CultureInfo.InvariantCulture);

	// InitRun keeps the reminder to one check a process; a test's check stands for a fresh start of the game.
	void Check()
	{
		// Clearing the flag lets CheckReminder run as it would on a fresh start of the game.
		typeof(CompetitionManager).GetField("InitRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Run("click CompetitionManager CheckReminder\nframes 1");
	}

	// The home base checks once a process; fresh, this start is the first of the process.
	void StartMenu(Action serverSetup = null, bool fresh = false)
	{
		// Set before Start: a non-fresh start marks the check as done, so the home base's own
		// check is skipped, while a fresh start leaves it clear.
		typeof(CompetitionManager).GetField("InitRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, !fresh);
		Start("0");
		// Runs after Start but before any frames, so server changes are in place when the menu
		// first asks for data.
		serverSetup?.Invoke();
		Run("pref IsNewUser 1\nframes 30");
	}

	[Fact]
	public void ShowsTheCompetitionCountsDownRemindsAndOpensTheTerms()
	{
		// The first check of the process pops Comp First and stores FIRSTTIME as 1. The default
		// competition ends just under five days away, so the countdown reads "4 23 59 ss", and 60
		// frames take off one second.
		StartMenu(fresh: true);
		Assert.Equal("Comp First", Pop.CurrentPanel.name);
		Assert.Equal(1, PlayerPrefs.GetInt("Level14CupFIRSTTIME"));
		Assert.Equal("Best score on level 14 wins the cup!", Comp.Description.Text);
		Assert.Equal(14, CompetitionManager.CompetitionID);
		Assert.StartsWith("4 23 59 ", Countdown);
		int sec = int.Parse(Countdown.Split(' ')[3]);
		Run("frames 60");
		Assert.Equal("4 23 59 " + (sec - 1), Countdown);
		// The terms link is written to the log; carriage returns are stripped so the ending check
		// holds under either line ending.
		Run("click CompetitionManager OpenTC");
		Assert.EndsWith("[url] http://www.game-portal.example/Home/Prizes\n", Screen.ToString().Replace("\r", ""));
	}

	[Fact]
	public void CompetitionReceivedAgainCountsOnceAndADestroyedManagerHearsNoMore()
	{
		StartMenu();
		// A second response for the same competition must not start a second countdown: after 60
		// frames the seconds drop by one, not two.
		ServiceManager.GetCompetition();
		Run("frames 1");
		int sec = int.Parse(Countdown.Split(' ')[3]);
		Run("frames 60");
		Assert.Equal(sec - 1, int.Parse(Countdown.Split(' ')[3]));

		// Leaving for the runner level destroys the manager. After the log is cleared, a later
		// response must write no description, which shows the destroyed manager no longer listens.
		Run("click CompetitionManager Cheat_LoadTD\nframes 2");
		Screen.GetStringBuilder().Clear();
		ServiceManager.GetCompetition();
		Run("frames 1");
		Assert.DoesNotContain("Best score", Screen.ToString());
	}

	[Fact]
	public void CountdownBorrowsDownEachUnit()
	{
		StartMenu();
		// Writes all four fields, so each CountDown call below starts from a chosen state.
		void Set(int d, int h, int m, int s)
		{
			foreach (var (f, v) in new[] { ("CurDays", d), ("CurHours", h), ("CurMin", m), ("CurSec", s) })
				typeof(CompetitionManager).GetField(f, Private).SetValue(Comp, v);
		}
		// Each call takes off one second, borrowing from higher units when lower ones are zero: 1
		// 0 0 0 gives 0 23 59 59 and 0 0 1 0 gives 0 0 0 59. Only reaching 0 0 0 0 logs
		// CompetitionOver.
		Set(1, 0, 0, 0); Comp.CountDown();
		Assert.Equal("0 23 59 59", Countdown);
		Set(0, 2, 0, 0); Comp.CountDown();
		Assert.Equal("0 1 59 59", Countdown);
		Set(0, 0, 1, 0); Comp.CountDown();
		Assert.Equal("0 0 0 59", Countdown);
		Set(3, 5, 7, 9); Comp.CountDown();
		Assert.Equal("3 5 7 8", Countdown);
		Assert.DoesNotContain("CompetitionOver", Screen.ToString());
		Set(0, 0, 0, 1); Comp.CountDown();
		Assert.Equal("0 0 0 0", Countdown);
		Assert.Contains("CompetitionOver", Screen.ToString());
	}

	[Fact]
	public void CheatEndsTheCountdownTenSecondsLater()
	{
		StartMenu();
		// The cheat sets ten seconds left; at 60 frames a second, 540 frames (nine seconds) do not
		// end it, and 60 more do.
		Run("click CompetitionManager Cheat_EndComp\nframes 1");
		Assert.Equal("0 0 0 10", Countdown);
		Run("frames 540");
		Assert.DoesNotContain("CompetitionOver", Screen.ToString());
		Run("frames 60");
		Assert.Equal("0 0 0 0", Countdown);
		Assert.Contains("CompetitionOver", Screen.ToString());
		// The server has no results before the real end date: no popup.
		Run("frames 60");
		Assert.Null(Pop.CurrentPanel);
	}

	[Fact]
	public void EveryThirdCheckShowsTheReminderThenDismissesIt()
	{
		StartMenu();
		// With FIRSTTIME already 1, checks count runs instead. Two checks leave the counter at 2
		// with no reminder; the third shows Comp Reminder and resets it to 0, and the popup is
		// dismissed within 360 frames.
		Run("pref Level14CupFIRSTTIME 1");
		Check();
		Check();
		Assert.Equal(2, PlayerPrefs.GetInt("Level14CupRUNS"));
		Assert.DoesNotContain("Comp Reminder", Screen.ToString());
		Check();
		Assert.Equal("Comp Reminder", Pop.CurrentPanel.name);
		Assert.Equal(0, PlayerPrefs.GetInt("Level14CupRUNS"));
		Run("frames 360");
		Assert.Null(Pop.CurrentPanel);
		Assert.Contains("[panel] PopMgr: dismiss Comp Reminder", Screen.ToString());
	}

	[Fact]
	public void ReminderRunsOncePerStartAndOnlyWithADayOrMoreLeft()
	{
		// Five hours left is under a day: the check shows nothing and does not even set FIRSTTIME.
		StartMenu(() => EndsIn(TimeSpan.FromHours(5)));
		Check();
		Assert.Null(Pop.CurrentPanel);
		Assert.Equal(0, PlayerPrefs.GetInt("Level14CupFIRSTTIME"));

		// With InitRun left set after the first check, a second CheckReminder does nothing, even
		// with FIRSTTIME deleted, so Comp First is logged exactly once.
		StartMenu();
		Check();
		PlayerPrefs.DeleteKey("Level14CupFIRSTTIME");
		Run("click CompetitionManager CheckReminder\nframes 1");
		Assert.Single(Screen.ToString().Split('\n'), l => l.Contains("Comp First"));
	}

	[Fact]
	public void SevenDaysLeftAlwaysReminds()
	{
		// Seven days and an hour left: the reminder shows on the first check, without waiting for
		// the third run, and resets the counter.
		StartMenu(() => EndsIn(TimeSpan.FromDays(7) + TimeSpan.FromHours(1)));
		Run("pref Level14CupFIRSTTIME 1");
		Check();
		Assert.Equal("Comp Reminder", Pop.CurrentPanel.name);
		Assert.Equal(0, PlayerPrefs.GetInt("Level14CupRUNS"));
	}

	[Fact]
	public void NoCompetitionShowsNothing()
	{
		// A null competition leaves the description empty, and a check opens no popup.
		StartMenu(() => GameServer.Data["Competition"] = JValue.CreateNull());
		Assert.Equal("", Comp.Description.Text);
		Check();
		Assert.Null(Pop.CurrentPanel);
	}

	[Fact]
	public void EndedCompetitionWonByThisAccountKeepsRedeem()
	{
		// An end date a minute ago brings up the results popup within 60 frames. An entry for the
		// current avatar scoring 5000 tops the board, so its name heads the popup, redeem shows
		// and gear hides.
		StartMenu(() => EndsIn(TimeSpan.FromMinutes(-1)));
		long mine = ServiceManager.GetCurrentAvatar().ID;
		((JArray)ServerComp["Leaderboard"]).Add(new JObject { ["AccountID"] = 1, ["AvatarID"] = mine, ["Name"] = "Comet Carl", ["Score"] = 5000, ["Level"] = 14 });
		Run("frames 60");
		Assert.Equal("Comp Output", Pop.CurrentPanel.name);
		Assert.Equal("Comet Carl", Comp.CompHeader.Text);
		Assert.True(Comp.CompRedeemBtn.activeSelf);
		Assert.False(Comp.CompGearBtn.activeSelf);
		Run("click CompetitionManager RedeemAward");
		Assert.EndsWith("[url] http://www.game-portal.example/Home/Redeem\n", Screen.ToString().Replace("\r", ""));
	}

	[Fact]
	public void EndedCompetitionWonByAnotherIsALoss()
	{
		// With only the default board, another player leads, so the popup offers gear instead of
		// redeem.
		StartMenu(() => EndsIn(TimeSpan.FromMinutes(-1)));
		Run("frames 60");
		Assert.Equal("Comp Output", Pop.CurrentPanel.name);
		Assert.Equal("Zip Zeke", Comp.CompHeader.Text);
		Assert.False(Comp.CompRedeemBtn.activeSelf);
		Assert.True(Comp.CompGearBtn.activeSelf);
	}

	[Fact]
	public void SharedWinCountsForThisAccountUnderTheFirstName()
	{
		// The current avatar is added at 4100. The header keeps the default leader's name, yet
		// redeem shows, so this account still counts as a winner.
		StartMenu(() => EndsIn(TimeSpan.FromMinutes(-1)));
		((JArray)ServerComp["Leaderboard"]).Add(new JObject { ["AccountID"] = 1, ["AvatarID"] = ServiceManager.GetCurrentAvatar().ID, ["Name"] = "Comet Carl", ["Score"] = 4100, ["Level"] = 14 });
		Run("frames 60");
		Assert.Equal("Zip Zeke", Comp.CompHeader.Text);
		Assert.True(Comp.CompRedeemBtn.activeSelf);
		Assert.False(Comp.CompGearBtn.activeSelf);
	}
}
