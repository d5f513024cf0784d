using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using SpaceSports.Data.Entities.Output.Account;
using UnityEngine;
using Xunit;

/// <summary>The game's service client against the game-server stand-in; answers arrive on the next frame.</summary>
public class ServiceTests
{
	static void LogIn(string user)
	{
		Engine.Reset();
		ServiceManager.Reset();
		ServiceManager.UserID = user;
		ServiceManager.StartSpaceSports();
		Engine.Step(1);
	}

	static JObject Stored(long avatarID) =>
		GameServer.Data["Accounts"].SelectMany(a => a["Avatars"]).Cast<JObject>().First(a => (long)a["ID"] == avatarID);

	[Fact]
	public void EventManagerSendsEveryFormToTheServer()
	{
		LogIn("events");
		ServiceManager.GetCurrentAvatar().RankID = 3;
		Engine.Step(29);
		EventManager.SendEvent("BUY_COINS", "Panel Coins", 500);
		EventManager.SendEvent("OPENHELPSCREEN", "Panel Help");
		EventManager.SendEvent(new Hashtable { { "eventname", "TAP" } });
		EventManager.SendEvent(new SSEvent { EventName = "RUN" });
		EventManager.SendEvent(new SSEvent { EventName = "RUN" }, 1);
		EventManager.SendEvent(new SSEvent { EventName = "RUN" });

		JToken[] ev = GameServer.Data["Events"].ToArray();
		Assert.Equal(6, ev.Length);
		Assert.Equal("BUY_COINS Panel Coins 500 3", string.Join(" ", new[] { "EventName", "ScreenName", "Value", "AvatarLevel" }.Select(k => (string)ev[0][k])));
		Assert.Equal("Panel Help", (string)ev[1]["ScreenName"]);
		Assert.Equal(0.5f, (float)ev[1]["ApplicationTimeFromStartUp"], 3);
		Assert.Equal("TAP", (string)ev[2]["EventName"]);
		Assert.Equal(JTokenType.Null, ev[2]["ScreenName"].Type);
		Assert.Equal(new[] { 1, 2, 3 }, ev.Skip(3).Select(e => (int)e["TriggerCount"]));
		Assert.Equal(3, PlayerPrefs.GetInt("RUN"));
	}

	[Fact]
	public void LoginGivesANewIdOneAvatarAndAReturningIdItsAccountAndCoins()
	{
		Engine.Reset();
		ServiceManager.Reset();
		int count = 0, items = 0, balance = 0, refused = -1;
		ServiceManager.OnGetUserSuccess += (a, n) => count = n;
		ServiceManager.OnGetCatalogSuccess += c => items = c.Length;
		ServiceManager.OnUpdateCoinsSuccess += n => balance = n;
		ServiceManager.OnUnableToConnect += n => refused = n;
		ServiceManager.UserID = "dev-1";
		ServiceManager.StartSpaceSports();
		Assert.Null(ServiceManager.GetAccount());
		Engine.Step(1);
		Account first = ServiceManager.GetAccount();
		var avatar = ServiceManager.GetCurrentAvatar();
		Assert.Equal(1, count);
		Assert.Equal(29, items);
		Assert.Equal(500, ServiceManager.GetCoins());
		Assert.Contains(avatar.Name, GameServer.Data["Names"]["male"].Values<string>());
		Assert.Equal(1, ServiceManager.GetCurrentAvatarGender());

		ServiceManager.UpdateCoins(-10);
		ServiceManager.UpdateCoins(50);
		Assert.Equal(540, ServiceManager.GetCoins());
		Assert.Equal(0, balance);
		Engine.Step(1);
		Assert.Equal(540, balance);

		ServiceManager.StartSpaceSports();
		Engine.Step(1);
		Assert.Equal(first.ID, ServiceManager.GetAccount().ID);
		Assert.Equal(avatar.ID, ServiceManager.GetCurrentAvatar().ID);
		Assert.Equal(540, ServiceManager.GetCoins());

		ServiceManager.UserID = "dev-2";
		ServiceManager.StartSpaceSports();
		Engine.Step(1);
		Assert.NotEqual(first.ID, ServiceManager.GetAccount().ID);
		Assert.Equal(500, ServiceManager.GetCoins());

		ServiceManager.UserID = "";
		ServiceManager.StartSpaceSports();
		Engine.Step(1);
		Assert.Equal(0, refused);
	}

	[Fact]
	public void CatalogLookupsFindByIdAndNameAndGiveNothingForAbsentOnes()
	{
		LogIn("shop");
		SSItem[] items = ServiceManager.GetCatalog();
		Assert.Equal("Space Tee", ServiceManager.GetItem("309").ItemName);
		Assert.Same(items[ServiceManager.GetItemIndex("278")], ServiceManager.GetItem("278"));
		Assert.Null(ServiceManager.GetItem("0"));
		Assert.Equal(-1, ServiceManager.GetItemIndex("0"));
		Assert.Equal(500, ServiceManager.GetItemByName("Speed Boost2").SpaceGemCost);
		Assert.Null(ServiceManager.GetItemByName("Warp Drive"));
		Assert.All(items, i => Assert.NotNull(i.Suit));
		Assert.Equal("suit_m_astro", ServiceManager.GetItem("701").Suit);

		var stats = ServiceManager.GetItemStats(ServiceManager.GetItem("311"));
		Assert.Equal(new[] { "Endurance 4", "Skill 2" }, stats.Select(s => s.Key + " " + s.Value));
		Assert.Empty(ServiceManager.GetItemStats(ServiceManager.GetItem("620")));
	}

	[Fact]
	public void ACloneIsIndependentAndUpdateAvatarSavesTheCurrentOne()
	{
		LogIn("clone");
		var a = ServiceManager.GetCurrentAvatar();
		a.AttributeMatrix.Power = 2;
		var copy = ServiceManager.CloneAvatar(a);
		copy.AttributeMatrix.Power = 7;
		copy.Name = "Copy";
		Assert.Equal(2m, a.AttributeMatrix.Power);
		Assert.NotEqual("Copy", a.Name);
		Assert.Equal(a.ID, copy.ID);

		int zaza = -1;
		ServiceManager.OnUpdateZazaSuccess += n => zaza = n;
		ServiceManager.SetCurrentAvatar(copy);
		Assert.Same(copy, ServiceManager.GetCurrentAvatar());
		copy.ZazaDollars = 30;
		ServiceManager.UpdateAvatar();
		Engine.Step(1);
		Assert.Equal(30, zaza);
		Assert.Equal(30, ServiceManager.GetZaza());
		Assert.Equal("Copy", (string)Stored(a.ID)["Name"]);
		Assert.Equal(7, (int)Stored(a.ID)["AttributeMatrix"]["Power"]);
	}

	[Fact]
	public void HighScoresAreFilteredByPeriodAndLevelBestFirst()
	{
		LogIn("scores");
		string got = null, error = null;
		ServiceManager.OnGetHighscoresSuccess += d => got = string.Join(" ", d.Select(e => e.Rank + ":" + e.Score));
		ServiceManager.OnGetHighscoresFail += e => error = e;
		Func<string, int, string> scores = (period, level) =>
		{
			ServiceManager.GetScore(period, SSCompetitionPullType.BY_DATE, level);
			Engine.Step(1);
			return got;
		};
		Assert.Equal("1:1800 2:700", scores("today", 2));
		Assert.Equal("1:2400 2:1800 3:700", scores("week", 2));
		Assert.Equal("1:3900 2:2400 3:1800 4:700", scores("alltime", 2));
		Assert.Equal("1:8100 2:5200", scores("week", 3));
		Assert.Null(error);
		Assert.Equal("1:8100 2:5200", scores("yesterday", 3));
		Assert.NotNull(error);
	}

	[Fact]
	public void TheCompetitionHasNoResultsUntilItEndsThenItsBestScoreWins()
	{
		LogIn("cup");
		SSCompetition comp = null;
		SSHighscoreEntry[] board = null;
		SSCompetitionResults[] results = null;
		ServiceManager.OnCompetitionSuccess += c => comp = c;
		ServiceManager.OnGetCompHighscoresSuccess += d => board = d;
		ServiceManager.OnCompetitionResultsSuccess += r => results = r;
		ServiceManager.GetCompetition();
		Engine.Step(1);
		DateTime end = DateTime.ParseExact(comp.EndDate, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		Assert.InRange((end - DateTime.Now).TotalDays, 4.9, 5);
		Assert.Equal("1 Zip Zeke 4100", board[0].Rank + " " + board[0].Name + " " + board[0].Score);
		ServiceManager.GetCompetitionResults(comp.ID);
		Engine.Step(1);
		Assert.Empty(results);

		var me = ServiceManager.GetCurrentAvatar();
		JToken c = GameServer.Data["Competition"];
		c["EndDate"] = DateTime.Now.AddMinutes(-1).ToString(GameServer.DateFormat);
		((JArray)c["Leaderboard"]).Add(new JObject { ["AvatarID"] = me.ID, ["Name"] = me.Name, ["Score"] = 5000 });
		ServiceManager.GetCompetitionResults(comp.ID);
		Engine.Step(1);
		Assert.Equal(me.ID, Assert.Single(results).AvatarID);
		Assert.NotEmpty(results[0].RedeemURL);
		Assert.Same(me, ServiceManager.AccountOwnsAvatar(me.ID));
		Assert.Null(ServiceManager.AccountOwnsAvatar(903));
		ServiceManager.GetCompetitionResults(comp.ID + 1);
		Engine.Step(1);
		Assert.Empty(results);

		GameServer.Data["Competition"] = null;
		ServiceManager.GetCompetition();
		Engine.Step(1);
		Assert.Null(comp);
		Assert.Empty(board);
	}

	[Fact]
	public void CreateAndDeleteAnswerTheAccountsNewAvatarCount()
	{
		LogIn("family");
		int created = 0, deleted = 0;
		ServiceManager.OnCreateAvatarSuccess += (a, n) => created = n;
		ServiceManager.OnDeleteAvatarSuccess += (a, n) => deleted = n;
		ServiceManager.CreateAvatar(string.Empty);
		ServiceManager.CreateAvatar("Neo");
		Engine.Step(1);
		Assert.Equal(3, created);
		var avatars = ServiceManager.GetAccount().Avatars;
		Assert.Equal("Neo", avatars[2].Name);
		Assert.NotEmpty(avatars[1].Name);
		ServiceManager.DeleteAvatar(avatars[0].ID);
		Engine.Step(1);
		Assert.Equal(2, deleted);
		Assert.Equal(2, ServiceManager.GetAvatarCount());

		ServiceManager.CurrentAvatar = 1;
		ServiceManager.DisableAvatar();
		ServiceManager.StartSpaceSports();
		Engine.Step(1);
		Assert.Equal(1, ServiceManager.GetAvatarCount());
		Assert.NotEqual("Neo", ServiceManager.GetCurrentAvatarName());
	}

	[Fact]
	public void LockerEquipmentNamesAndVersionComeFromTheServer()
	{
		LogIn("locker");
		long id = ServiceManager.GetCurrentAvatar().ID;
		SSItem[] locker = null;
		string[] names = null;
		string version = null;
		ServiceManager.OnGetLockerSuccess += i => locker = i;
		ServiceManager.OnGetNamesSuccess += n => names = n;
		ServiceManager.OnGetVersionSuccess += (output, url) => version = output;
		ServiceManager.ItemToLocker(310);
		ServiceManager.ItemToLocker(310);
		ServiceManager.UpdateLocker(id);
		ServiceManager.ItemToAvatar(310, id, 1);
		ServiceManager.ItemToAvatar(402, id, 2);
		ServiceManager.RemoveItemType(1L, id);
		ServiceManager.UpdateNameBank("female");
		ServiceManager.CheckVersion("spacesports");
		Assert.Null(locker);
		Engine.Step(1);
		Assert.Equal("Rocket Jersey", Assert.Single(locker).ItemName);
		Assert.Equal("{\"2\":402}", Stored(id)["Items"].ToString(Newtonsoft.Json.Formatting.None));
		Assert.Equal(names, ServiceManager.GetFemaleNames().Select(n => n.Value));
		Assert.Contains("Luna Lee", names);
		Assert.Equal("\"" + SSApplication.Version + "\"", version);
	}
}
