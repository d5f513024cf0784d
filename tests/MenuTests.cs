/*
 * Drives the menu scene with scripted frames, clicks and prefs, then checks both what the menu
 * shows and what GameServer.Data, the account store the menu logs into, holds afterwards.
 * StartMenu loads the scene with Start("0"), uses the IsNewUser pref to decide whether the device
 * counts as returning, and lets 30 frames pass so the login finishes before any assert. Text reads
 * a SpriteText label and ServerAvatar reads an avatar record of the first account, so a test can
 * compare screen and server side by side.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's start, home base and avatar editing, in the menu scene.</summary>
public class MenuTests : SceneTest
{
	static string Text(string obj) => Get<SpriteText>(obj).Text;
	/// <summary>
	/// Only the first account is read, and i indexes its avatar array, which also keeps records
	/// flagged Disabled (see the deletion checks).
	/// </summary>
	static JObject ServerAvatar(int i = 0) => (JObject)GameServer.Data["Accounts"][0]["Avatars"][i];

	void StartMenu(bool returning)
	{
		Start("0");
		// The first test shows a new device ending with IsNewUser 1, so setting it before the
		// frames run sends the login to Home Base instead of gender select.
		if (returning) Run("pref IsNewUser 1");
		Run("frames 30");
	}

	[Fact]
	public void NewDeviceGetsAnAccountAndTheGenderSelect()
	{
		StartMenu(false);
		Assert.Single(GameServer.Data["Accounts"]);
		Assert.Equal(PlayerPrefs.GetString("DEVICEID"), (string)GameServer.Data["Accounts"][0]["UserID"]);
		Assert.Equal(1, PlayerPrefs.GetInt("IsNewUser"));
		Assert.Equal("Panel Gender Select", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);

		// Without a device id the service refuses the login: no account and no panel.
		Start("0");
		// The id is cleared after Start but before any frame runs, so the first login attempt
		// already goes out without it.
		ServiceManager.UserID = "";
		Run("frames 30");
		Assert.Empty(GameServer.Data["Accounts"]);
		Assert.Null(Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel);
	}

	[Fact]
	public void ReturningDeviceLandsOnHomeBaseWithNameRankAndCoins()
	{
		StartMenu(true);
		Assert.Contains("[panel] PanelMgr: Panel Home Base", Screen.ToString());
		Assert.Equal((string)ServerAvatar()["Name"], Text("TxtAvatarName"));
		Assert.Equal("1", Text("Homebase_Rank"));
		Assert.Equal("500", Text("TxtCoins2"));
		// Worked example: 500 + 9600 = 10100, which the label shows as 9999+; a later 10100 -
		// 10200 = -100 is shown as 0.
		ServiceManager.UpdateCoins(9600);
		Get<MenuManager>("MenuManager").UpdateCoinsGems();
		Assert.Equal("9999+", Text("TxtCoins2"));
		ServiceManager.UpdateCoins(-10200);
		Get<MenuManager>("MenuManager").UpdateCoinsGems();
		Assert.Equal("0", Text("TxtCoins2"));
	}

	[Fact]
	public void OtherServerVersionOpensTheForceUpdateDialog()
	{
		Start("0");
		// The version is changed before the first frame, so the login already sees the mismatch;
		// the next Start brings the data back and the dialog stays hidden.
		GameServer.Data["Version"] = "5.1";
		Run("frames 30");
		Assert.True(Engine.Find("ForceUpdateDialog").activeSelf);
		Run("click MenuManager UpdateCallback");
		Assert.Contains("[url] " + SSApplication.TDGoogleURL, Screen.ToString());

		Start("0");
		Run("frames 30");
		Assert.False(Engine.Find("ForceUpdateDialog").activeSelf);
	}

	[Fact]
	public void NetworkCheckSoundToggleAndEscape()
	{
		// The check pings the address the scene set (this machine) and records the answer.
		MenuManager.isConnectedtoNet = false;
		StartMenu(true);
		Assert.Equal("127.0.0.1", Get<MenuManager>("MenuManager").PingAddress);
		// The ping's answer is not tied to a frame count, so the test polls up to 300 single
		// frames with a 5 ms sleep each until the flag flips.
		for (int i = 0; i < 300 && !MenuManager.isConnectedtoNet; i++) { Run("frames 1"); System.Threading.Thread.Sleep(5); }
		Assert.True(MenuManager.isConnectedtoNet);

		Run("click MenuManager Menu_Button_ToggleSound");
		Assert.Equal(1, PlayerPrefs.GetInt("MUTED"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Engine.Find("MenuBtnSoundOff").activeSelf);
		Run("click MenuManager Menu_Button_ToggleSound");
		Assert.Equal(0, PlayerPrefs.GetInt("MUTED"));
		Assert.Equal(1f, AudioListener.volume);

		Run("key escape\nframes 1\nrelease escape");
		Assert.Equal("Quit Panel", Get<MenuManager>("MenuManager").PopMgr.CurrentPanel.name);
	}

	[Fact]
	public void NamesComeFromTheBankAndABadNameReverts()
	{
		StartMenu(true);
		Run("click MenuManager BringInAvatarCreator\nframes 1");
		Assert.Equal("Panel Avatar", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);
		// The creator's names come from the server's male list; two Next clicks land on bank[2]
		// and one Prev on bank[1], so browsing starts at index 0.
		string[] bank = GameServer.Data["Names"]["male"].Select(n => (string)n).ToArray();
		Run("click MenuManager AvatarOnNextName\nclick MenuManager AvatarOnNextName");
		Assert.Equal(bank[2], ServiceManager.GetCurrentAvatarName());
		Run("click MenuManager AvatarOnPrevName");
		Assert.Equal(bank[1], Get<UITextField>("AvatarName").text);

		// A name the menu refuses leaves the label on the last bank name, bank[1]; an accepted
		// name is written straight to the server's avatar record.
		Run("click AvatarName Commit Stupid Sam\nframes 2");
		Assert.Equal(bank[1], Text("TxtAvatarName"));
		Run("click AvatarName Commit Captain Kim\nframes 2");
		Assert.Equal("Captain Kim", (string)ServerAvatar()["Name"]);

		// Past the bank's last name the bank is loaded again and the names start over.
		Run("click MenuManager AvatarOnNextName\nclick MenuManager AvatarOnNextName\nclick MenuManager AvatarOnNextName");
		Assert.Equal(bank[3], ServiceManager.GetCurrentAvatarName());
		// One frame lets the reloaded names arrive before the last Next, which then lands on
		// bank[1] as it would in a fresh bank.
		Run("frames 1\nclick MenuManager AvatarOnNextName");
		Assert.Equal(bank[1], ServiceManager.GetCurrentAvatarName());

		// A female avatar past the last name loads the female bank again.
		Run("click MenuManager AvatarOnSelectFemale\nframes 2");
		GameServer.Data["Names"]["female"] = new JArray("Ada", "Bea", "Cat");
		Run("click MenuManager AvatarOnNextName\nclick MenuManager AvatarOnNextName\nclick MenuManager AvatarOnNextName\nframes 1\nclick MenuManager AvatarOnNextName");
		Assert.Equal("Bea", ServiceManager.GetCurrentAvatarName());
	}

	[Fact]
	public void SwitchingGenderResetsTheLookAndSwitchingBackRestoresIt()
	{
		StartMenu(true);
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		a.AttributeMatrix.Power = 1;
		PlayerPrefs.SetInt("_Shirts", 309); // the Space Tee, Power 1
		Run("click MenuManager BringInAvatarCreator\nframes 1\nclick MenuManager AvatarOnSelectFemale\nframes 2");
		a = ServiceManager.GetCurrentAvatar();
		Assert.Equal(2, a.GenderID);
		// Switching to female zeroes Power and the _Shirts pref and draws the name from the female
		// list.
		Assert.Equal(0m, a.AttributeMatrix.Power);
		Assert.Equal(0, PlayerPrefs.GetInt("_Shirts"));
		Assert.Contains(a.Name, GameServer.Data["Names"]["female"].Select(n => (string)n));
		Run("click GearManager PlaceFirstShirt\nclick GearManager BuyProduct_Select"); // the Star Top, Speed 1
		// Both stats are joined into one string so one assert shows that the Speed 1 shirt left
		// Power at 0.
		Assert.Equal("0 1", a.AttributeMatrix.Power + " " + a.AttributeMatrix.Speed);

		Run("click MenuManager AvatarOnSelectMale\nframes 2");
		a = ServiceManager.GetCurrentAvatar();
		Assert.Equal(1, a.GenderID);
		// Switching back to male restores Power 1 and shirt 309, so each gender's look is kept
		// apart and given back.
		Assert.Equal(1m, a.AttributeMatrix.Power);
		Assert.Equal(309, PlayerPrefs.GetInt("_Shirts"));
	}

	[Fact]
	public void CreateWalkAndDeleteAvatars()
	{
		StartMenu(true);
		Run("click MenuManager AvatarCreateNew\nframes 2");
		Assert.Equal(2, ServiceManager.GetAvatarCount());
		Assert.Equal(1, ServiceManager.CurrentAvatar);
		Assert.Equal("Panel Avatar", Get<MenuManager>("MenuManager").PanelMgr.CurrentPanel.name);
		string second = ServiceManager.GetCurrentAvatarName();
		Run("click MenuManager SaveAvatarSettings\nframes 2"); // the new avatar's colours stay as made
		Assert.All(new[] { "HairStyleColorID", "ChestStyleColorID", "PantStyleColorID", "FacialStructureColorID" }, k => Assert.Equal(1, (int)ServerAvatar(1)[k]));

		Run("click MenuManager GoToPrevAvatar");
		Assert.Equal(0, PlayerPrefs.GetInt("CURRENTAVATAR"));
		Assert.Equal((string)ServerAvatar(0)["Name"], Text("TxtAvatarName"));
		Run("click MenuManager GoToPrevAvatar\nclick MenuManager GoToNextAvatar\nclick MenuManager GoToNextAvatar");
		Assert.Equal(1, ServiceManager.CurrentAvatar);
		Assert.Equal(second, Text("TxtAvatarName"));

		// Deleting the current avatar leaves one active avatar and selects 0; on the server
		// exactly one record is not Disabled.
		Run("click MenuManager AvatarDelete\nframes 2");
		Assert.Equal(1, ServiceManager.GetAvatarCount());
		Assert.Equal(0, ServiceManager.CurrentAvatar);
		Assert.Single(GameServer.Data["Accounts"][0]["Avatars"], v => !(bool)v["Disabled"]);

		// The log is cleared so the Home Base line checked next can only come from the login after
		// the cheat.
		Screen.GetStringBuilder().Clear();
		Run("click MenuManager Cheat_LoadTD\nframes 130\nload 0\nframes 30"); // the next login
		Assert.Contains("[panel] PanelMgr: Panel Home Base", Screen.ToString());
		Assert.Equal((string)ServerAvatar(0)["Name"], Text("TxtAvatarName"));

		// The cheat retires the current avatar: the next login finds none active and makes a new one.
		Run("click MenuManager Cheat_DisableAvatar\nload 0\nframes 30");
		Assert.True((bool)ServerAvatar(0)["Disabled"]);
		Assert.Equal((string)ServerAvatar(1)["Name"], ServiceManager.GetCurrentAvatarName());
	}
}
