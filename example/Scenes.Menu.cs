// The menu scene (level 0): the menu's managers, their panels, texts, buttons and prefabs, as the scene file
// holds them. Objects the inspector would link are made by Fill, each named after its field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>The scene's avatar loader: once the avatar models are loaded it tells the menu, as the scene's loader does.</summary>
public class AvatarLoader : MonoBehaviour
{
	public GameObject Menu;
	void Start() { Menu.SendMessage("AvatarLoaded"); }
}

public static partial class Scenes
{
	static readonly string[] MenuPanels = { "Panel Gender Select", "Panel Avatar", "Panel Stats", "Panel Rewards", "Panel Home Base",
		"Panel Level Select", "Panel Game Select", "Panel Empty", "Panel Gear", "Panel Loader GM", "Panel Loader", "Panel Help" };
	static readonly string[] PopUps = { "Panel Cheat", "Quit Panel", "No Connect Panel", "UnableToPurchase Panel", "Comp First", "Comp Reminder", "Comp Output" };

	// How many entries the scene gives each array field (the scripts index them up to these).
	static readonly Dictionary<string, int> MenuSizes = new Dictionary<string, int>
	{
		["HomeBaseBtns"] = 7, ["HomeBasePrevBtn"] = 1, ["HomeBaseNextBtn"] = 1, ["GenderAvatars"] = 2, ["GenderPoints"] = 3, ["GenderHighlight"] = 2,
		["GameSelectIcons"] = 2, ["AvatarStationColors"] = 10, ["FemaleMesh"] = 1, ["MaleMesh"] = 1, ["HelpPanels"] = 7, ["ArrowBtns"] = 2,
		["HighscoreList"] = 2, ["HighscoreHl"] = 3, ["HighscoreBtns"] = 3, ["GameModePage"] = 2, ["GameModeBtns"] = 2, ["GameModeBtnsGlow"] = 2,
		["BaseSkin"] = 2, ["AvatarTexture"] = 2, ["LoaderMessages"] = 0, ["ArrowSlotPositions"] = 0,
		["BoostLevels"] = 3, ["BoostLevelsBar"] = 3, ["Iceball"] = 2, ["Boosts"] = 6, ["GearBtnHighlights"] = 7, ["FilterHL"] = 6,
		["LockerBtns"] = 7, ["HairSwatches"] = 10, ["SkinSwatches"] = 10, ["FemaleHairStyles"] = 6, ["MaleHairStyles"] = 6, ["MyStuffPos"] = 2,
		["TxtMessages"] = 7, ["DayHighlights"] = 7, ["DayGraphic"] = 7, ["BonusTextures"] = 4, ["CoinBtnsRef"] = 6, ["PowerUpIcons"] = 2, ["TxtCoins"] = 2,
		["HairStyles"] = 6, ["Steps"] = 0, ["TriggerOn"] = 0, ["ObjectsToMoveUp"] = 0, ["_colorList"] = 0, ["_hairColorList"] = 0, ["uiCameras"] = 0,
	};

	/// <summary>
	/// Gives every public field of the component that the scene left unset a placeholder of its type: a child of
	/// the field's name with a renderer and a collider, carrying the component the field wants; arrays get `sizes` entries.
	/// </summary>
	internal static void Fill(Component c, Dictionary<string, int> sizes)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			object v = f.GetValue(c);
			if (v is UnityEngine.Object o ? o : v != null) continue;
			Type t = f.FieldType;
			if (t.IsArray)
			{
				int n = sizes.TryGetValue(f.Name, out int s) ? s : 4;
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++) a.SetValue(Placeholder(t.GetElementType(), f.Name + i, c.transform, sizes), i);
				f.SetValue(c, a);
			}
			else f.SetValue(c, Placeholder(t, f.Name, c.transform, sizes));
		}
	}

	static object Placeholder(Type t, string name, Transform parent, Dictionary<string, int> sizes)
	{
		if (t == typeof(Texture) || t == typeof(Texture2D)) return Tex(name);
		if (t == typeof(Material)) return new Material { name = name };
		if (t == typeof(AudioClip)) return Sound(name);
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return null;
		GameObject g = Obj(name, parent);
		Rend(g);
		Add<BoxCollider>(g);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		Component c = g.GetComponent(t) ?? g.AddComponent(t);
		if (c is MonoBehaviour) Fill(c, sizes);
		return c;
	}

	static void Panels(UIPanelManager mgr, IEnumerable<string> names)
	{
		foreach (string n in names) Obj(n, mgr.transform).SetActive(false);
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject g = Obj(name);
		Rend(g);
		foreach (Type t in components) { Component c = g.AddComponent(t); if (c is MonoBehaviour) Fill(c, MenuSizes); }
		return Engine.Prefab(g);
	}

	internal static string DataFile(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", name));

	[Scene("0")]
	[Scene("Menu")]
	static void Menu()
	{
		GameObject root = Obj("MenuSystem");
		Add<UIManager>(root);

		// The menu's own managers, each on its object, with everything they link.
		GameObject menuObj = Obj("MenuManager", root.transform);
		MenuManager menu = Add<MenuManager>(menuObj);
		menu.PingAddress = "127.0.0.1";
		menu.PanelMgr = Add<UIPanelManager>(Obj("PanelMgr", root.transform));
		menu.PopMgr = Add<UIPanelManager>(Obj("PopMgr", root.transform));
		Panels(menu.PanelMgr, MenuPanels);
		Panels(menu.PopMgr, PopUps);
		menu.LeftMenuPanelBtn = Add<UIStateToggleBtn>(Obj("LeftMenuPanelBtn", Obj("LeftMenu", menuObj.transform).transform));
		menu.MusicManager = Obj("MusicManager", root.transform);
		Add<AudioSource>(menu.MusicManager, a => a.clip = Sound("menu music"));
		menu.LockerObject = Obj("LockerObject", root.transform);
		Anim(menu.LockerObject, ("Start", 0.4f), ("Take 001", 1f));
		menu.LockerObject.animation.playAutomatically = false;
		menu.NameEntry = new[] { Prefab("NameEntry GM", typeof(HighScoreEntry)).GetComponent<HighScoreEntry>(), Prefab("NameEntry TD", typeof(HighScoreEntry)).GetComponent<HighScoreEntry>() };
		menu.NameEntry[0].Baskets = null;
		foreach (HighScoreEntry row in menu.NameEntry) row.HL.transform.localScale = new Vector3(1, 0, 1); // the highlight is folded away until a row is the player's
		menu.AvatarBuilders = new[] { Add<AvatarContainer>(Obj("AvatarContainer0", root.transform)) };
		menu.AvatarBuilders[0].Builder = Add<AvatarBuilder>(Obj("Avatar", menu.AvatarBuilders[0].transform));
		Fill(menu.AvatarBuilders[0].Builder, MenuSizes);
		Fill(menu.AvatarBuilders[0], MenuSizes);
		SceneAssetLoader.LiveURL = SceneAssetLoader.DevURL = "http://127.0.0.1:8000/"; // the package server: a local one, as for JSONQuery
		menu.gm_Package = Add<SceneAssetLoader>(Obj("gm_Package", root.transform), l => l.PackageName = "gm_package");
		menu.taxi_Package = Add<SceneAssetLoader>(Obj("taxi_Package", root.transform), l => l.PackageName = "taxi_package");
		// Made before Fill: a second CompetitionManager's Init would destroy this one and subscribe neither.
		menu.CompManager = Add<CompetitionManager>(Obj("CompetitionManager", root.transform));
		Fill(menu, MenuSizes);
		menu.ForceUpdateDialog.SetActive(false);

		GameObject gear = Obj("GearManager", root.transform);
		GearManager gm = Add<GearManager>(gear, g => g.ProductPanel = menu.ProductPanel);
		gm.GearBtnPrefab = Prefab("GearBtnPrefab");
		foreach (string n in new[] { "Btn Select 1", "Btn Select 2", "Btn Buy 1", "Btn Buy 2" })
		{
			GameObject b = Obj(n, gm.GearBtnPrefab.transform);
			Rend(b);
			Add<BoxCollider>(b);
			Fill(Add<GearItemBtn>(b), MenuSizes);
			b.SetActive(false); // the list turns on the slots it fills
		}
		Fill(gm, MenuSizes);
		// The locker's category buttons in the scroller's order (GearManager.ScrollToButton): Accessories, Bottoms, Shoes, Shirts, Hair, Skin, Action.
		string[] containers = { "Container 1", "Container 2", "Container 3", "Container 4", "Container 5", "Container 6", "Container 7" };
		for (int i = 0; i < containers.Length; i++) { gm.LockerBtns[i].name = containers[i]; gm.LockerBtnScroller.AddItem(gm.LockerBtns[i]); }

		Fill(menu.CompManager, MenuSizes);

		DailyBonusManager bonus = Add<DailyBonusManager>(Obj("DailyBonusManager", root.transform));
		bonus.File = new TextAsset(DataFile("dailybonus.json"));
		bonus.PanelMgr = menu.PopMgr;
		Obj("Panel Bonus", menu.PopMgr.transform).SetActive(false);
		Fill(bonus, MenuSizes);

		PlayerMessaging messaging = Add<PlayerMessaging>(Obj("PlayerMessaging", root.transform), p => p.PanelMgr = menu.PopMgr);
		Fill(messaging, MenuSizes);
		foreach (GameObject hidden in new[] { messaging.PopUp, messaging.CoinScreen, messaging.Continue, gm.TryMeDialogConfirm }) hidden.SetActive(false);
		PlayerTutorial tutorial = Add<PlayerTutorial>(Obj("PlayerTutorial", root.transform));
		Add<AudioSource>(tutorial.gameObject);
		Fill(tutorial, MenuSizes);
		// The locker tutorial: each step's message, the control its arrow points at, the objects it lifts above the
		// tutorial's shade, a click catcher it turns on, and the call a click on it makes.
		PlayerTutorial.TutorialStep Step(string message, GameObject at, string callback, params GameObject[] moveUp)
		{
			GameObject catcher = Obj("Tutorial Click", tutorial.TutorialParent.transform);
			Add<BoxCollider>(catcher);
			catcher.SetActive(false);
			return new PlayerTutorial.TutorialStep { Message = message, ArrowParent = at, ObjectsToMoveUp = moveUp, TriggerOn = new[] { catcher },
				OnClickObject = callback == null ? null : gear, OnClickCallback = callback };
		}
		tutorial.Steps = new[]
		{
			Step("Welcome to your locker! Tap a shirt to see what it does.", gm.GearListPanel, "SelectFirstShirt", gm.GearListPanel, gm.LockerBtnScroller.gameObject),
			Step("Tap Select to put it on. Gear raises your stats.", menu.ProductSelect, "BuyProduct_Select", menu.ProductPanel),
			Step("Win Zoins in the games to buy more gear and boosts!", menu.TxtCoins2.gameObject, null),
		};

		// The taxi that drives the avatar off to the game: its animation ends by launching the game level.
		GameObject taxi = Prefab("Taxi", typeof(SSGameLauncher));
		AnimationClip drive = new AnimationClip("drive", 2f);
		drive.AddEvent(new AnimationEvent { functionName = "LaunchGame", time = 2f });
		Add<Animation>(taxi).AddClip(drive, "drive");
		SSMenuManager ss = Add<SSMenuManager>(Obj("SSMenuManager"), s => { s.menuSystem = root; s.menuManager = menu; s.taxiInt = taxi; s.uiManager = root.GetComponent<UIManager>(); });
		ss.defaultSceneSettings = Add<SSSceneSettings>(Obj("SceneSettings", ss.transform));
		Fill(ss, MenuSizes);

		Add<AvatarLoader>(Obj("AvatarLoader"), l => l.Menu = menuObj);
	}
}
