/*
 * Logs a device in through ServiceManager and checks that each EventManager.SendEvent form posts
 * one record to GameServer.Data["Events"]. LogIn resets Engine and ServiceManager first so nothing
 * from an earlier test remains, then steps one frame for the login.
 */
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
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

	[Fact]
	public void EventManagerSendsEveryFormToTheServer()
	{
		LogIn("events");
		ServiceManager.GetCurrentAvatar().RankID = 3;
		// One frame from LogIn plus 29 makes 30, which the second event records as 0.5 seconds
		// from start-up.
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
		// Each RUN event counts up through the RUN pref, 1, 2, 3, leaving the pref at 3.
		Assert.Equal(new[] { 1, 2, 3 }, ev.Skip(3).Select(e => (int)e["TriggerCount"]));
		Assert.Equal(3, PlayerPrefs.GetInt("RUN"));
	}
}
