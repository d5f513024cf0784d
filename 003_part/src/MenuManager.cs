/*
 * Drives the front-end menu scene as a MonoBehaviour singleton: avatar choice and editing, the
 * locker and product panel, leaderboards, help pages, coin purchases and game launch. Awake
 * registers the instance, fixes the device ID, starts analytics and tracking, and collapses both
 * side menus. AvatarLoaded then runs Init, which subscribes to ServiceManager events before
 * starting services, so OnGetUser and OnGetVersion can receive the replies; OnGetUser calls
 * UpdateShit, which fills the UI and routes to the home base, the empty panel or gender select.
 * Screen changes go through the BringIn methods, which share _EditMode (the avatar is saved when
 * an edit screen is left), DisableAllButIndex and PanelMgr. Launching a game unsubscribes the
 * handlers and sets _launchLevel, which the next Update consumes to show the load screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using SpaceSports.Data.Entities.Output.System;
using SpaceSports.Data.Entities.Output.Account;

public class MenuManager : MonoBehaviour
{
	// Singleton
	// ===========================================================================
	private static MenuManager _Instance;
	/// <summary>
	/// Loading object that outlives the scene switch; UpdateShit destroys it once the account data
	/// is on screen, if one was set.
	/// </summary>
	public static GameObject	LoaderObject;
	/// <summary>
	/// When true, UpdateCoins returns to the locker after coins arrive; most BringIn methods clear
	/// it.
	/// </summary>
	public static bool			GoBackToLocker;

	/// <summary>
	/// Returns whatever the last Awake stored, so it is null until some MenuManager has woken.
	/// </summary>
	public static MenuManager GetInstace()
	{
		return _Instance;
	}

	// Global Reference:
	// ---------------------------------------------------------------------------
	public	Material[]				BaseSkin;
	/// <summary>
	/// Button whose parent Awake activates at startup.
	/// </summary>
	public	UIStateToggleBtn		LeftMenuPanelBtn;
	public	GameObject				LeftMenuParent;
	/// <summary>
	/// Right menu root; opened and closed by tweening its y scale between 0 and 1.
	/// </summary>
	public	GameObject				RightMenuParent;
	public	GameObject				RightMenuParent2;
	public	UIPanelManager			PopMgr;
	public	UIPanelManager			PanelMgr;
	public	CompetitionManager		CompManager;
	public	GameObject				MusicManager;
	public	string[]				LoaderMessages;
	public	SpriteText				LoaderMessage;
	public	GameObject				MenuBtnSoundOn;
	public	GameObject				MenuBtnSoundOff;

	// Private Properties:
	// ---------------------------------------------------------------------------
	bool							_isRightMenuOpen		= false;
	/// <summary>
	/// Tracks the left menu state for ToggleLeftMenuPanel; CloseMenuPanel resets it.
	/// </summary>
	bool							_isMenuOpen				= false;
	/// <summary>
	/// Set in Init when the "IsNewUser" pref is missing; UpdateShit then sends the player to gender
	/// select instead of the home base.
	/// </summary>
	bool							_isNewAccount			= false;
	/// <summary>
	/// Set for new accounts so the first BringInPlay skips level select and launches level 1
	/// directly; cleared on that use.
	/// </summary>
	bool							_skipLevelSelect		= false;
	/// <summary>
	/// When true, skips the rank label, gem text, level arrows, locker setup and the environment
	/// switching in DisableAllButIndex.
	/// </summary>
	bool							_isIntro				= false;
	/// <summary>
	/// True only while the home base panel is up; Update needs it before Escape opens the quit
	/// prompt.
	/// </summary>
	bool							_inHomeBase				= false;
	/// <summary>
	/// Dialog shown by OnGetVersion when the server version differs; UpdateCallback opens
	/// ForceUpdateURL.
	/// </summary>
	public	GameObject				ForceUpdateDialog;
	public	string					ForceUpdateURL;
	public	GameObject				AvatarContainer;
	public	GameObject				LockerObject;
	public	GameObject				TapObject;
	int TapPoints;

	public GameObject LockerAvatar;

	/// <summary>
	/// True while the CheckNetwork coroutine is waiting on its ping.
	/// </summary>
	public bool CheckingNetworkAlready = false;
	/// <summary>
	/// Ping target used by CheckNetwork to decide isConnectedtoNet.
	/// </summary>
	public string PingAddress = "74.125.224.72";

	// Global Accessor:
	// ---------------------------------------------------------------------------
	public static bool isConnectedtoNet = true;

	/// <summary>
	/// Non-empty value is a one-shot request: Update shows the load screen on the next frame and
	/// clears it.
	/// </summary>
	string							_launchLevel			= string.Empty;

	// Private Properties:
	// ---------------------------------------------------------------------------
	float							_requestTime;
	/// <summary>
	/// Countdown in seconds to the next connectivity check. Starting at 0.01 makes the first check
	/// run almost at once once HomeBaseBtn is active; -1 means no check is pending until
	/// OnApplicationPause rearms it.
	/// </summary>
	float							CheckConnection			= 45f;
	float							CheckConnectionCurrent	= 1f / 100f;
	/// <summary>
	/// Seconds CheckNetwork waits for the ping before treating the network as down.
	/// </summary>
	float							timeOut					= 7f;
	bool							timedOutCheck			= false;

	// Global Store Reference:
	// ---------------------------------------------------------------------------
	public bool AmazonIAPbool = false;
	
	
	// Private Store Reference:
	// ---------------------------------------------------------------------------
	string[]						PurchaseItems			= { "com.spacesports.coins_1", "com.spacesports.coins_2", "com.spacesports.coins_3", "com.spacesports.coins_4", 
		"com.spacesports.coins_5", "com.spacesports.coins_6" };
	
	// Home Base Reference:
	// ---------------------------------------------------------------------------
	public SpriteText				Homebase_Rank;
	/// <summary>
	/// Home base label for the avatar name; Update rewrites it from the name field every frame.
	/// </summary>
	public DynamicFontSizeSpriteText TxtAvatarName;
	public GameObject				EnvHomeBase;
	public GameObject				EnvGameSelect;
	public GameObject				EnvGenderSelect;
	public GameObject[]				HomeBaseBtns;
	public GameObject				HomeBaseBtn;
	public GameObject[]				HomeBasePrevBtn;
	public GameObject[]				HomeBaseNextBtn;
	/// <summary>
	/// While true, Update copies the name field into the current avatar each frame, and leaving via
	/// BringInStats, BringInLocker, BringInPlay, BringInGameSelect, BringInCoins or BringInHomeBase
	/// saves the avatar first.
	/// </summary>
	bool							_EditMode				= false;
	public UIStateToggleBtn			MedallionAnimator;
	public UIPanelManager			RewardsMgr;

	// Gender Panel Reference:
	// ---------------------------------------------------------------------------
	public GameObject				GenderPanelFX;
	/// <summary>
	/// Gender confirm button; Init dims it and disables nothing, FirstTimeSelectMale/Female enable
	/// its collider and brighten it once a gender is picked.
	/// </summary>
	public GameObject				GenderPanelBtn;
	/// <summary>
	/// Index 0 is the male model and index 1 the female one, going by FirstTimeSelectMale/Female.
	/// </summary>
	public GameObject[]				GenderAvatars;
	/// <summary>
	/// Slots for the gender models: index 0 is the front position where the chosen model and the
	/// effect go, 1 and 2 hold the unchosen one.
	/// </summary>
	public Transform[]				GenderPoints;
	public GameObject[]				GenderHighlight;
	
	// Locker Reference:
	// ---------------------------------------------------------------------------
	public GameObject				LockerEnvironment;
	/// <summary>
	/// Its local position is captured once in InitLocker as the locker's on-screen resting point.
	/// </summary>
	public Transform				LockerGoTo;
	public GameObject				Locker;
	public GameObject				LockerBtn;
	public GameObject				LockerHomeBaseCamera;
	public GameObject				LockerEnd;
	public GameObject				LockerPlayerName;
	/// <summary>
	/// On-screen locker position; the off-screen position used throughout is this x plus 20.
	/// </summary>
	Vector3							_DefaultLockerPos;
	
	// Game Select Reference:
	// ---------------------------------------------------------------------------
	public GameObject[]				GameSelectIcons;
	
	// Home Base Display References:
	// ---------------------------------------------------------------------------
	public SpriteText	TxtCoins;
	/// <summary>
	/// Gem label; only the second coin label, TxtCoins2, is written by UpdateCoinsGems.
	/// </summary>
	public SpriteText	TxtGems;
	public SpriteText	TxtCoins2;
	public SpriteText	TxtGems2;
	
	
	// Locker Product Panel References:
	// ---------------------------------------------------------------------------
	public SpriteText					ProductTextName;
	/// <summary>
	/// Preview value shown for the Skill stat; PopUpWithProduct fills it and Locker_ClearBonus
	/// blanks it.
	/// </summary>
	public SpriteText					ProductTextSkill;
	public SpriteText					ProductTextSpeed;
	public SpriteText					ProductTextEndurance;
	public SpriteText					ProductTextPower;
	public SpriteText					ProductTextPrice;
	public SpriteText					ProductTextZaza;
	public GameObject					ZazaOption;
	
	/// <summary>
	/// Current-value labels paired with the ProductText preview labels in PopUpWithProduct.
	/// </summary>
	public SpriteText					ProductBarSpeed;
	public SpriteText					ProductBarSkill;
	public SpriteText					ProductBarEndurance;
	public SpriteText					ProductBarPower;
	
	/// <summary>
	/// Catalog and product scrollers are shown one at a time: a product popup hides the catalog,
	/// CloseProductPanel restores it except in Skin and Hair modes.
	/// </summary>
	public UIScrollList					CatalogScroller;
	public UIScrollList					ProductScroller;
	
	public UIListItemContainer			ProductContainer;
	public GameObject					ProductIcon;
	public GameObject					ProductRenderTexture;
	public GameObject					ProductBuy;
	public GameObject					ProductSelect;
	public GameObject					ProductRemove;
	
	
	public GameObject					ProductPanel;
	public GameObject					HairColorObj;
	public GameObject					GearItemContainer;
	public GameObject					GearItem;
	public GameObject					SpecialItem;
	public GameObject					BoostItem;		
	public DynamicFontSizeSpriteText	SpecialBallCount;
	public DynamicFontSizeSpriteText	LockerItemName;
	public DynamicFontSizeSpriteText	LockerItemRank;
	public GameObject					LockIcon;

	// Avatar Edit References:
	// ---------------------------------------------------------------------------

	// Private properties:
	int						AvatarCurrentName		= 0;
	/// <summary>
	/// Name bank for the current gender, loaded lazily by the name picker or replaced by OnGetNames
	/// and gender selection.
	/// </summary>
	ServiceManager.NameSlot[]	AvatarNames;
	/// <summary>
	/// Name restored by SaveAvatarSettings and OnNameEntryCommit when the typed name is empty or
	/// fails the bad-word check; captured in OnNameEntryFocus.
	/// </summary>
	string					PrevName;
	/// <summary>
	/// Caret position handed by reference to SetInputText; the callers place it at the end of the
	/// name.
	/// </summary>
	int						InsertionPt;
	/// <summary>
	/// Equipped item IDs read from prefs when the avatar creator opens, so selecting the same
	/// gender again can restore them.
	/// </summary>
	int						PreviousBottoms			= 0;
	int						PreviousShirts			= 0;
	int						PreviousAcc				= 0;
	int						PreviousShoes			= 0;
	string					PreviousAvatar			= string.Empty;
	/// <summary>
	/// Clone of the avatar taken on entering the creator or switching avatars;
	/// AvatarOnSelectMale/Female restore from it when the gender is unchanged.
	/// </summary>
	SpaceSports.Data.Entities.Output.Account.Avatar	PreviousAvatariPhone;

	string					PreviousName			= string.Empty;
	/// <summary>
	/// Gender of the snapshot above; -1 until a snapshot exists, which never equals 1 or 2 and so
	/// forces the reset branch of gender selection.
	/// </summary>
	int						PreviousGender			= -1;
	GameObject				PrevStationColor		= null;
	
	public Vector3[]		ArrowSlotPositions;
	public GameObject		ArrowParent;

	// Public references:
	public GameObject		Env_Avatar;
	public GameObject		AvatarName_NextBtn;
	public GameObject		AvatarName_PrevBtn;
	
	// Station colors
	public GameObject		AvatarStationColorRow;
	public GameObject[]		AvatarStationColors;
	
	// Part Stations holders
	public GameObject		AvatarHair;
	public GameObject		AvatarSkin;
	public GameObject		AvatarShirt;
	public GameObject		AvatarLegs;
	
	// Controls
	public UITextField		AvatarName;

	// Show Textures
	public Texture[]		AvatarTexture;
	
	// Slots
	string[]				AvatarSkinColors		= new string[2] { "Female", "Male" };
	/// <summary>
	/// Avatar editor mode string.
	/// </summary>
	string					AvatarMode				= string.Empty;

	// Avatar Customized Settings:
	public int				AvatarHairIndex			= 0;
	/// <summary>
	/// Customisation indices are zero-based while the avatar's style and colour IDs are one-based;
	/// UpdateUICharacters subtracts 1 and SaveAvatarSettings adds it back.
	/// </summary>
	public int				AvatarSkinIndex			= 0;
	public int				AvatarShirtIndex		= 0;
	public int				AvatarLegsIndex			= 0;
	public int AvatarHairColorIndex		= 0;
	public int AvatarSkinColorIndex		= 0;
	public int AvatarShirtColorIndex	= 0;
	public int AvatarLegsColorIndex		= 0;
	string AvatarColor	= string.Empty;

	/// <summary>
	/// Gender-specific mesh sets for the avatar.
	/// </summary>
	public GameObject[]		FemaleMesh;
	public GameObject[]		MaleMesh;
	/// <summary>
	/// Every avatar container shown in the menu; they are rebuilt together whenever the avatar
	/// changes.
	/// </summary>
	public AvatarContainer[] AvatarBuilders;
	public SpriteText		SaveConfirmText;

	public DynamicFontSizeSpriteText	AvatarNameText;

	/// <summary>
	/// Scene asset loaders for the two games.
	/// </summary>
	public SceneAssetLoader	gm_Package;
	public SceneAssetLoader	taxi_Package;

	GameObject				PrevSelectedIcon;

	// help screen
	public UIScrollList		HelpScroller;
	/// <summary>
	/// Container holding all help panels; UpdateHelpPosition re-adds it to HelpScroller after
	/// panels are resized.
	/// </summary>
	public UIListItemContainer	HelpContainer;
	public GameObject[]		HelpPanels;
	public GameObject		TDHelp;
	public GameObject		GMHelp;

	public SpriteText FAQText;

	// level selection screen
	public GameObject		LevelSelectPage;
	/// <summary>
	/// Level page arrows: index 0 pages left, index 1 pages right; the arrow at the current edge is
	/// dimmed and loses its collider.
	/// </summary>
	public GameObject[]		ArrowBtns;
	/// <summary>
	/// Level select page, 0 or 1; LevelSelect_ScrollLeft and LevelSelect_ScrollRight keep it in
	/// that range.
	/// </summary>
	int _currentPagePos;
	
	// Highscore screen
	public UIScrollList[]	HighscoreList;
	/// <summary>
	/// Row prefabs per game, indexed like HighscoreList by _GameID.
	/// </summary>
	public HighScoreEntry[]	NameEntry;
	public GameObject[]		HighscoreHl;
	public GameObject[]		HighscoreBtns;
	public SpriteText		HighscoreFeedback;

	/// <summary>
	/// Leaderboard pages and tab buttons per game, index 0 for the first game and 1 for the second,
	/// switched by SetLeaderboardGM and SetLeaderboardTD.
	/// </summary>
	public GameObject[]		GameModePage;
	public GameObject[]		GameModeBtns;
	public GameObject[]		GameModeBtnsGlow;
	public SpriteText		CurChamp;
	public SpriteText		CurChampScore;
	public SpriteText		YourChamp;
	public SpriteText		YourChampScore;
	
	/// <summary>
	/// Gender picked on the first-time screen: -1 none yet, 1 male, 2 female; repeated taps on the
	/// same choice do nothing.
	/// </summary>
	int GenderType						= -1;
	public int AvatarGender 		= 1;
	/// <summary>
	/// Selects the leaderboard list and row prefab: 0 for GoalyMoley, 1 for TrunkerDunker; it also
	/// picks the score level ID, 2 for game 0 and 3 for game 1.
	/// </summary>
	int _GameID 						= 0;
	/// <summary>
	/// Current leaderboard period, one of "today", "week" or "alltime"; SetLeaderboard methods
	/// re-request it when switching games.
	/// </summary>
	string _highscoreMode 				= "today";
	
	// Misc. Delegates and Functions:
	// =======================================================================
	private void Awake()
	{
		// Awake: a previous instance's component is destroyed so the static accessor and
		// BringInNoConnect reach this one only.
		if(_Instance != null)
		{
			DestroyObject(_Instance);
			_Instance = null;
		}
		_Instance = this;

		// The device ID is created once and persisted; the suffix keeps IDs from different game
		// builds distinct on the same device, e.g. the device identifier plus "_TD" for a
		// TrunkerDunker build.
		if(!PlayerPrefs.HasKey("DEVICEID")){
			string uid = string.Empty;
			if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
				uid = "_TD";
			} else if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
				uid = "_GM";
			}
			PlayerPrefs.SetString("DEVICEID", SystemInfo.deviceUniqueIdentifier + uid); 
		}
		LeftMenuPanelBtn.gameObject.transform.parent.gameObject.SetActive(true);
		
		// ServiceManager identifies the user by the persisted ID, so it must be read before
		// analytics and tracking are started below.
		ServiceManager.UserID = PlayerPrefs.GetString("DEVICEID");
		
		int swrveAppId = 0;
		if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
			swrveAppId = 0;
		} else if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
			swrveAppId = 0;
		}
		string swrveKey = "YOUR_SWRVE_API_KEY_CORE";
		if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
			swrveKey = "YOUR_SWRVE_API_KEY_TD";
		} else if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
			swrveKey = "YOUR_SWRVE_API_KEY_GM";
		}
		// Analytics needs the user ID read above.
		SwrveComponent.Instance.Init (swrveAppId, swrveKey, ServiceManager.UserID, "other");

		Vector3 temp;
		
		// Both side menus start collapsed by zeroing their y scale; the toggle methods tween y
		// back up to open them.
		temp = LeftMenuParent.gameObject.transform.localScale;
		temp.y = 0;
		LeftMenuParent.gameObject.transform.localScale = temp;
		
		temp = RightMenuParent.gameObject.transform.localScale;
		temp.y = 0;
		RightMenuParent.gameObject.transform.localScale = temp;

		// Install tracking runs the same calls in each deployment branch; dev mode turns on debug
		// output and allows duplicate events.
		if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
			MobileAppTracking.initMAT("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
			MobileAppTracking.matSetUserID (ServiceManager.UserID);
			if (ServiceManager.IsDevMode())
			{
				MobileAppTracking.matSetDebugMode(true);
				MobileAppTracking.matSetAllowDuplicates(true);
			}
			MobileAppTracking.matTrackInstall();
		} else if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
			MobileAppTracking.initMAT("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
			MobileAppTracking.matSetUserID (ServiceManager.UserID);
			if (ServiceManager.IsDevMode())
			{
				MobileAppTracking.matSetDebugMode(true);
				MobileAppTracking.matSetAllowDuplicates(true);
			}
			MobileAppTracking.matTrackInstall();
		} else {
			MobileAppTracking.initMAT("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
			MobileAppTracking.matSetUserID (ServiceManager.UserID);
			if (ServiceManager.IsDevMode())
			{
				MobileAppTracking.matSetDebugMode(true);
				MobileAppTracking.matSetAllowDuplicates(true);
			}
			MobileAppTracking.matTrackInstall();
		}
		
		Debug.LogError(enabled);
	}

	/// <summary>
	/// Copies the current avatar's one-based style and colour IDs into the zero-based index fields,
	/// rebuilds every avatar container, tints the shared hair material, and then shows the rank.
	/// </summary>
	public void UpdateUICharacters()
	{
		Debug.Log ("Menu Manager: UpdateUICharacters");
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		// One-based server ID to zero-based index, e.g. HairStyleID 3 becomes index 2.
		AvatarHairIndex = a.HairStyleID - 1;
		AvatarShirtIndex = a.ChestStyleID - 1;
		AvatarLegsIndex = a.PantStyleID - 1;
		AvatarGender = a.GenderID;
		AvatarSkinColorIndex = a.FacialStructureColorID - 1;
		AvatarHairColorIndex = a.HairStyleColorID - 1;
		AvatarShirtColorIndex = a.ChestStyleColorID - 1;
		AvatarLegsColorIndex = a.PantStyleColorID - 1;

		for(int i = 0; i < AvatarBuilders.Length; ++i)
		{
			// The rebuild comes after the index fields are updated so each container is built from
			// the new values.
			AvatarBuilders[i].Builder.Build(true);
			AvatarBuilders[i].HideBall();
		}

		Color col = AvatarColorList.GetHairColor(a.HairStyleColorID);
		// Alpha is forced to 1 so the hair is opaque whatever alpha the colour list holds.
		col.a = 1f;
		HairColorObj.renderer.sharedMaterial.color = col; 

		// Intro mode stops here, before any rank lookup.
		if(_isIntro) return;
		ServiceManager.Rank[] ranks = ServiceManager.GetRanks();
		// Searches the ranks from the end for the avatar's rank ID and shows its one-based
		// position, e.g. a match at index 2 shows "3"; with no match the label keeps its old text.
		for(int i = ranks.Length - 1; i >= 0; --i)
		{
			if(a.RankID == ranks[i].ID)
			{
				Homebase_Rank.Text = (i + 1).ToString();
				break;
			}
		}
	}

	public void LaunchGame()
	{
		// disable to fix null pointers bug on menu after game.
		Debug.Log ("Launch Game");
		// Launch path: every handler this object added is removed first so replies arriving while
		// the game runs do not reach the menu. The current leaderboard is cleared, a load event
		// records the panel and the PHASE_1 level set by LoadLeve_N, and LaunchGM starts the
		// switch.
		GearManager._Instance.DisableDelegates();
		CompManager.OnDisableCallback();
		
		ServiceManager.OnGetNamesSuccess -= OnGetNames;
		ServiceManager.OnGetUserSuccess -= OnGetUser;
		ServiceManager.OnUpdateAvatarSuccess -= OnUpdateAvatarSuccess;
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		ServiceManager.OnUpdateZazaSuccess -= OnUpdateZazaSuccess;
		ServiceManager.OnUpdateCoinsSuccess -= OnUpdateCoinsSuccess;
		ServiceManager.OnCreateAvatarSuccess -= OnCreateAvatarSuccess;
		ServiceManager.OnDeleteAvatarSuccess -= OnDeleteAvatarSuccess;
		// Unsubscribing here too is harmless when the handler was not subscribed.
		ServiceManager.OnGetCompHighscoresSuccess -= OnGetCompHighscoresSuccess;
		
		ServiceManager.OnGetHighscoresSuccess -= OnGetHighscoresSuccess;
		ServiceManager.OnGetHighscoresFail -= OnGetHighscoresFail;
		ServiceManager.OnUnableToConnect -= OnUnableToConnect;
		ServiceManager.OnGetVersionSuccess -= OnGetVersion;
		HighscoreList[_GameID].ClearList(true);
		// Resets the new-rank flag before the game starts.
		PlayerPrefs.SetInt("PM_NEWRANK", 0);

		EventManager.SendEvent("GM_LOADLEVEL", PanelMgr.CurrentPanel.name, PlayerPrefs.GetInt("PHASE_1", 0));

		LaunchGM();
	}

	public void LaunchGM()
	{
		// Fades the music to volume 0 at pitch 1 over 1 second.
		iTween.AudioTo(MusicManager, 0, 1, 1);
		// Picked up by the next Update, which swaps to the load screen and clears it.
		_launchLevel = "taxi";
		SSGameLauncher.GameMode = "normal";
		// The final value "game_GoalyMoley" is what Update checks to bring in the GoalyMoley
		// loader.
		SSGameLauncher.GameMode = "game_GoalyMoley";
		if (HomeBaseBtn != null)
					{
						HomeBaseBtn.SetActive (true);
					}
	}

	public void LaunchTD()
	{
		// Same as LaunchGM, but the final game mode "TrunkerDunker" is not matched by Update, so
		// no GoalyMoley loader is shown.
		iTween.AudioTo(MusicManager, 0, 1, 1);
		_launchLevel = "taxi";
		SSGameLauncher.GameMode = "Additive";
		SSGameLauncher.GameMode = "TrunkerDunker";
		if (HomeBaseBtn != null)
					{
						HomeBaseBtn.SetActive (true);
					}
	}

	void AvatarLoaded()
	{
		// Init must run first because it subscribes OnGetUser and OnGetVersion, which receive the
		// replies to the calls below.
		Init();
		ServiceManager.StartSpaceSports ();
		ServiceManager.CheckVersion( "spacesports" );

	}

	public static bool IsConnectedToNetwork()
	{
		// Returns the result of the last CheckNetwork; true until a check has failed.
		return isConnectedtoNet;
	}

	/// <summary>
	/// Coroutine that pings PingAddress and polls every frame until the ping ends or timeOut
	/// seconds pass, using unscaled real time so a paused timescale does not stall it. E.g. a reply
	/// after 2.3 seconds with a time of 80 leaves isConnectedtoNet true; no reply within 7 seconds,
	/// or a time of -1, sets it false.
	/// </summary>
	IEnumerator CheckNetwork()
	{
		CheckingNetworkAlready = true;
		timedOutCheck = false;
		Ping googPing = new Ping(PingAddress);
		_requestTime = Time.realtimeSinceStartup;
		while(!googPing.isDone && Time.realtimeSinceStartup - _requestTime < timeOut)
		{
			yield return new WaitForEndOfFrame();
		}
		// Only elapsed time decides the timeout flag, so a ping finishing exactly at the limit
		// also counts as timed out.
		if(Time.realtimeSinceStartup - _requestTime >= timeOut) timedOutCheck = true;
		CheckingNetworkAlready = false;

		if(!timedOutCheck && googPing.time != -1)
		{
			isConnectedtoNet = true;
		}
		else
		{
			isConnectedtoNet = false;
		}
	}


	void Test()
	{
	}

	void Start()
	{
	}

	/// <summary>
	/// Post-load setup: frees unused assets, hides the first two game-mode tabs in single-game
	/// builds, starts the analytics session and subscribes the ServiceManager handlers that
	/// LaunchGame and Cheat_LoadTD later remove. Leaderboard success and name handlers are not
	/// added here; Select* and OnGetUser add them.
	/// </summary>
	void Init()
	{
		Resources.UnloadUnusedAssets();
		if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker || DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley)
		{
			GameModeBtns[0].gameObject.SetActive(false);
			GameModeBtns[1].gameObject.SetActive(false);
		}

		SwrveComponent.Instance.SessionStart ();



		// The gender confirm button starts dark; choosing a gender brightens it.
		GenderPanelBtn.renderer.material.color = new Color(0.2f,0.2f,0.2f,1);
		

		ServiceManager.OnGetUserSuccess += OnGetUser;
		ServiceManager.OnGetCompHighscoresSuccess += OnGetCompHighscoresSuccess;

		ServiceManager.OnGetHighscoresFail += OnGetHighscoresFail;
		ServiceManager.OnUpdateZazaSuccess += OnUpdateZazaSuccess;
		ServiceManager.OnUpdateCoinsSuccess += OnUpdateCoinsSuccess;
		ServiceManager.OnCreateAvatarSuccess += OnCreateAvatarSuccess;
		ServiceManager.OnDeleteAvatarSuccess += OnDeleteAvatarSuccess;
		ServiceManager.OnUpdateAvatarSuccess += OnUpdateAvatarSuccess;
		ServiceManager.OnUnableToConnect += OnUnableToConnect;
		ServiceManager.OnGetVersionSuccess += OnGetVersion;

		// Hiding the home base button also pauses the connectivity countdown and Escape handling
		// in Update, which both require it to be active.
		if (HomeBaseBtn != null)
		{
			HomeBaseBtn.SetActive (false);
		}
		Debug.Log ("ID :"+ ServiceManager.UserID);

		// A missing "IsNewUser" pref marks a first run; UpdateShit writes the key so later
		// launches count as returning.
		if(!PlayerPrefs.HasKey("IsNewUser")){
			_isNewAccount = true;
		}else{
			_isNewAccount = false;
		}

		initAndroidDevice();
		
		// Intro mode skips level arrows, the medallion loop and the locker setup.
		if (_isIntro) return;
		
		// Level select starts on page 0, so the left arrow starts disabled and dimmed.
		ArrowBtns[0].collider.enabled = false;
		ArrowBtns[0].renderer.material.color = new Color(0.2f,0.2f,0.2f);

		AnimateHomeButton();
		InitLocker();
	}


	void OnUnableToConnect(int accountexists)
	{
	}

	void OnUpdateAvatarSuccess(SpaceSports.Data.Entities.Output.Account.Avatar ava)
	{
		// An avatar update only refreshes the coin text.
		OnUpdateStats();
	}

	void OnUpdateAvatarFail(string error)
	{
		// Shows a failure message in the save confirmation label.
		SaveConfirmText.Text = "Save Failed.";
	}

	/// <summary>
	/// The new avatar is taken to be the last one in the account, e.g. Count 3 selects index 2. Its
	/// name and one-based IDs are copied into the editor fields, the creator is opened and every
	/// container is rebuilt.
	/// </summary>
	void OnCreateAvatarSuccess(Account data, int Count)
	{
		ServiceManager.CurrentAvatar = Count - 1;

		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		TxtAvatarName.Text = a.Name;

		AvatarUpdateName();
		OnUpdateStats();
		
		SetAvatarSettings();
		AvatarSkinIndex = a.GenderID - 1;
		AvatarHairIndex = a.HairStyleID - 1;
		AvatarShirtIndex = a.ChestStyleID - 1;

		AvatarLegsIndex = a.PantStyleID - 1;
		AvatarGender = a.GenderID;
		AvatarSkinColorIndex = a.FacialStructureColorID - 1;
		AvatarHairColorIndex = a.HairStyleColorID - 1;
		AvatarShirtColorIndex = a.ChestStyleColorID - 1;
		AvatarLegsColorIndex = a.PantStyleColorID - 1;

		BringInAvatarCreator();
		for(int i = 0; i < AvatarBuilders.Length; ++i)
		{
			AvatarBuilders[i].Builder.Build(true);
			AvatarBuilders[i].HideBall();
		}
		SetAvatarSettings();

	}

	void OnDeleteAvatarSuccess(Account data, int Count)
	{
		// After a delete the selection moves to the last remaining avatar and its index and ID are
		// persisted so the next launch restores it.
		ServiceManager.CurrentAvatar = Count - 1;
		PlayerPrefs.SetInt("CURRENTAVATAR", ServiceManager.CurrentAvatar);
		PlayerPrefs.SetInt("CURRENTAVATARID", (int)ServiceManager.GetCurrentAvatar().ID);
		UpdateUICharacters();
		SetAvatarSettings();
	}

	void DismissPopUp()
	{
		// Closing a popup also releases the idle-pose hold that OpenLocker and BringInLocker set.
		PopMgr.Dismiss();
		CORE_Anim_Controller.StayIdle = false;
	}
	
	void DismissPopUpTutorial()
	{
		PopMgr.Dismiss();
		CORE_Anim_Controller.StayIdle = false;
		// Same as DismissPopUp, then starts the player tutorial.
		PlayerTutorial.BeginTutorial();
	}



	/// <summary>
	/// The server reply is compared with the local version wrapped in double quotes, e.g. local
	/// "1.2" matches a reply of "\"1.2\"". Any other reply except "force" shows the update dialog;
	/// TrunkerDunker and GoalyMoley builds replace the server URL with their own store URL, other
	/// builds keep the one from the reply.
	/// </summary>
	void OnGetVersion(string output, string url)
	{
		if( output != "\"" + SSApplication.Version + "\"" && output != "force" ){
			ForceUpdateDialog.SetActive(true);
			ForceUpdateURL = url;

			if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
				ForceUpdateURL = SSApplication.TDGoogleURL;
			} else if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
				ForceUpdateURL = SSApplication.GMGoogleURL;
			}
		}
	}



	void UpdateCallback(){
		// Opens the URL chosen in OnGetVersion.
		Application.OpenURL(ForceUpdateURL);
	}



	/// <summary>
	/// Runs once the account arrives: subscribes the name-bank handler, restores the selected
	/// avatar index from prefs (0 by default), records that avatar's ID for SSMenuManager, starts
	/// music and the session, requests the competition, enables this component and fills the UI
	/// through UpdateShit.
	/// </summary>
	void OnGetUser(Account data, int Count)
	{
		Debug.Log("Menu: " + data);
		Debug.Log("GOT USER");

		ServiceManager.OnGetNamesSuccess += OnGetNames;

		ServiceManager.CurrentAvatar = PlayerPrefs.GetInt("CURRENTAVATAR", 0);
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
		SSMenuManager.currentAvatar = (int)a.ID;

		startMusic();

		EventManager.SendEvent ("SPACE_SPORTS_LAUNCH", "Application Start");
		ServiceManager.StartSession();
		ServiceManager.GetCompetition();

		enabled = true;

		Debug.LogError(enabled);

		UpdateShit();
		Debug.LogError(enabled);
		Test ();

	}

	public void startMusic(){
		// Fades the music to volume 1 at pitch 1 over 2 seconds.
		iTween.AudioTo(MusicManager, 1, 1, 2);
	}
	public void stopMusic(float delay = 1, float time = 1){
		// Stops the music source at once.
		MusicManager.audio.Stop();
	}

	public void CompetitionHackFix(){
	}
	
	/// <summary>
	/// Main UI refresh after login: rebuilds containers, fills the name field, closes the right
	/// menu, refreshes characters and coins and removes the loader object. Returning players go,
	/// 0.2 seconds later, to the empty panel when a daily bonus is due, otherwise to the home base
	/// (plus an ad after 0.25 seconds outside Core builds). New players get a device profile sent
	/// to analytics, are marked with "IsNewUser" and go to gender select after 0.1 seconds.
	/// </summary>
	public void UpdateShit()
	{
		Debug.Log("UPDATESTUFF");
		
		for(int i = 0; i < AvatarBuilders.Length; ++i)
		{
			AvatarBuilders[i].Build(false);
		}
		
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		TxtAvatarName.Text = a.Name;
		AvatarUpdateName();

		SetAvatarSettings();
		CloseRightMenuPanel();
		
		UpdateUICharacters();
		UpdateHomeBaseAvatarScreen();
		UpdateCoinsGems();
		
		if(LoaderObject != null)
		{
			Destroy(LoaderObject);
		}
		
		if(!_isNewAccount)
		{
			if(DailyBonusManager.CheckDailyBonus())
			{
				// Invoke calls these by name on this component after the delay.
				Invoke("BringInEmpty", 0.2f);
			}
			else
			{
				Invoke("BringInHomeBase", 0.2f);
				if( DeploymentVariationHelper.Instance.deployThisType != DeploymentTypes.Core ){
					Invoke("BringInAd", 0.25f);
				}
			}

			Dictionary<string, string> menu_pbl_event = new Dictionary<string, string>();
			menu_pbl_event.Add("timeSinceAppStart", Time.realtimeSinceStartup.ToString());
			SwrveComponent.Instance.NamedEvent("Core.LoadTime", menu_pbl_event);
		}
		else
		{
			// The bonus check still runs for new accounts though its result does not pick the
			// panel.
			DailyBonusManager.CheckDailyBonus();

			EventManager.SendEvent("NEWACCOUNT", "Application Start");

			Dictionary<string, string> menu_pfl_event = new Dictionary<string, string>();
			menu_pfl_event.Add("DeviceModel", SystemInfo.deviceModel);
			menu_pfl_event.Add("DeviceName", SystemInfo.deviceName);
			menu_pfl_event.Add("DeviceType", SystemInfo.deviceType.ToString());
			menu_pfl_event.Add("OS", SystemInfo.operatingSystem);
			menu_pfl_event.Add("MemorySize", SystemInfo.systemMemorySize.ToString());
			menu_pfl_event.Add("GraphicsMemorySize", SystemInfo.graphicsMemorySize.ToString());
			menu_pfl_event.Add("ProcessorType", SystemInfo.processorType.ToString());
			
			SwrveComponent.Instance.UserUpdate (menu_pfl_event);

			// The first Play press for a new account launches level 1 instead of level select.
			_skipLevelSelect = true;
			PlayerPrefs.SetInt("IsNewUser", 1);
			Invoke("BringInGenderSelect", 0.1f);

			Dictionary<string, string> menu_pfl_event2 = new Dictionary<string, string>();
			menu_pfl_event2.Add("timeSinceAppStart", Time.realtimeSinceStartup.ToString());
			SwrveComponent.Instance.NamedEvent("Core.FreshLoadTime", menu_pfl_event2);
		}
		
		// Name commits from the text field go to OnNameEntryCommit.
		AvatarName.SetCommitDelegate(OnNameEntryCommit);
	}

	void BringInAd(){
		// Starts an ad through AdManager.
		AdManager.Run();
	}

	
	void OnUpdateStats()
	{
		// Only refreshes the coin label.
		Debug.Log("OnUpdateStats");
		UpdateCoinsGems();
	}
	
	/// <summary>
	/// All menu toggles do nothing while GearManager reports an item being tried on.
	/// </summary>
	public void ToggleLeftMenuPanel() 
	{ 

		if(GearManager.isTrying()) return;

		if(!_isMenuOpen)
		{
			_isMenuOpen = true;
			
			Menu_UpdateSound();
			// Opens with an elastic tween of the y scale to 0.9871696 over 0.75 seconds; the sound
			// icons are refreshed first so the open menu shows the current mute state.
			iTween.ScaleTo (LeftMenuParent.gameObject, iTween.Hash("y", 0.9871696f, "time", 0.75f, "easetype",iTween.EaseType.easeOutElastic));
		}
		else
		{
			CloseMenuPanel();
		}
	}

	public void ToggleRightMenuPanel() 
	{
		if(GearManager.isTrying()) return;
		
		if(!_isRightMenuOpen)
		{
			_isRightMenuOpen = true;
			// Opens the right menu by tweening y scale to 1 over 0.75 seconds.
			iTween.ScaleTo (RightMenuParent.gameObject, iTween.Hash("y", 1f, "time", 0.75f, "easetype",iTween.EaseType.easeOutElastic));
		}
		else
		{
			CloseRightMenuPanel();
		}
	}

	public void CloseRightMenuPanel() 
	{ 
		if(GearManager.isTrying()) return;
		
		_isRightMenuOpen = false;
		// Closes in 0.15 seconds on a linear curve; "ignoretimescale" lets it finish even when the
		// timescale is 0.
		iTween.ScaleTo (RightMenuParent.gameObject, iTween.Hash("y", 0f, "time", 0.15f, "easetype",iTween.EaseType.linear, "ignoretimescale", true));
	}

	public void CloseMenuPanel() 
	{ 
		if(GearManager.isTrying()) return;
		
		_isMenuOpen = false;
		// Same collapse as the right menu, applied to the left menu.
		iTween.ScaleTo (LeftMenuParent.gameObject, iTween.Hash("y", 0f, "time", 0.15f, "easetype",iTween.EaseType.linear, "ignoretimescale", true));
	}

	
	/// <summary>
	/// Starts the ad, analytics and store plugins. The ad app credentials depend on the deployment
	/// type. With AmazonIAPbool set, Amazon item data for PurchaseItems is requested; otherwise
	/// Google billing starts with signature auto-verification and onEnableIABilling hooks the
	/// Google events.
	/// </summary>
	private void initAndroidDevice() {
        Debug.Log("Init Android");
		VungleAndroid.init( "com.spacesports.core" );

		if( DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker ){
			ChartBoostAndroid.init( "YOUR_CHARTBOOST_APP_ID_TD", "YOUR_CHARTBOOST_APP_SIGNATURE_TD" );
		}else if( DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley ){
			ChartBoostAndroid.init( "YOUR_CHARTBOOST_APP_ID_GM", "YOUR_CHARTBOOST_APP_SIGNATURE_GM" );
		}else{
			ChartBoostAndroid.init( "YOUR_CHARTBOOST_APP_ID_CORE", "YOUR_CHARTBOOST_APP_SIGNATURE_CORE" );
		}

		FlurryAndroid.onStartSession( "YOUR_FLURRY_API_KEY", false, false );

		if(AmazonIAPbool){
			Debug.Log("Init AndroidA");
			AmazonIAP.initiateItemDataRequest( PurchaseItems );
		}else{
			Debug.Log("Init AndroidB");
			GoogleIAB.enableLogging(false);
			GoogleIAB.setAutoVerifySignatures(true);

			GoogleIAB.init(@"YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			onEnableIABilling();
		}
	}

	/// <summary>
	/// Google flow: billing support triggers queryInventory, and this reply consumes every owned
	/// purchase so the coin packs can be bought again. An empty inventory sends an empty array to
	/// consumeProducts.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( "queryInventorySucceededEvent" );

		// consume owned purchases
		var skusToConsume = new string[purchases.Count];
		for( int i = 0; i < purchases.Count; i++ ){
			skusToConsume[i] = purchases[i].productId;
		}
		GoogleIAB.consumeProducts( skusToConsume );
	}

	
	/// <summary>
	/// Subscribes the handlers for whichever store AmazonIAPbool selects; it must match the store
	/// started in initAndroidDevice.
	/// </summary>
	void onEnableIABilling()
	{
		if(AmazonIAPbool){
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseAmazonSucceededEvent;
		}else{
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		}
	}
	
	
	/// <summary>
	/// Removes exactly the handlers onEnableIABilling added for the same store flag.
	/// </summary>
	void onDisableIABilling()
	{
		if(AmazonIAPbool){
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseAmazonSucceededEvent;
		}else{
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			
		}
	}
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent: " );
		// Once billing is known to work, owned purchases are queried so
		// queryInventorySucceededEvent can consume them.
		GoogleIAB.queryInventory( PurchaseItems );
	}


	
	/// <summary>
	/// Maps an Amazon SKU to a coin amount and credits it through UpdateCoins, e.g. coins_3 gives
	/// 300. An SKU not in the switch leaves the amount at 0 and UpdateCoins is still called with 0.
	/// </summary>
	void purchaseAmazonSucceededEvent( AmazonReceipt purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase.sku );
		int amt = 0;
		switch( purchase.sku ){
		case "com.spacesports.core.coins_3":
			amt = 300;
			break;
		case "com.spacesports.core.coins_4":
			amt = 50;
			break;
		case "com.spacesports.core.coins_5":
			amt = 150;
			break;
		case "com.spacesports.core.coins_6":
			amt = 50;
			break;
		}

		UpdateCoins(amt);
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Core v2.1 purchase. Handle all owned purchases and consume them
		GoogleIAB.queryInventory( PurchaseItems );
	}
	
	// successful product consumption.
	void consumeSucceededEvent( GooglePurchase purchase ) // <- Not used!
	{
		// Maps a product ID to coins, e.g. coins_1 gives 5000 and coins_2 gives 750; unlisted IDs
		// pass 0 to UpdateCoins.
		Debug.Log( "purchaseSucceededEvent: " + purchase.productId );
		int amt = 0;
		switch( purchase.productId ){
		case "com.spacesports.core.coins_1":
			amt = 5000;
			break;
		case "com.spacesports.core.coins_2":
			amt = 750;
			break;
		case "com.spacesports.core.coins_3":
			amt = 300;
			break;
		case "com.spacesports.core.coins_4":
			amt = 50;
			break;
		case "com.spacesports.core.coins_5":
			amt = 150;
			break;
		case "com.spacesports.core.coins_6":
			amt = 50;
			break;
		}

		UpdateCoins(amt);
	}

/// <summary>
/// Sets the medallion toggle to "On" and re-invokes itself every 2 seconds for as long as this
/// component lives; Init starts the chain once.
/// </summary>
void AnimateHomeButton(){
	MedallionAnimator.SetToggleState("On");
	Invoke("AnimateHomeButton", 2);
}

	
	/// <summary>
	/// Steps the selection back one avatar unless already at index 0, persists the new index and
	/// ID, and snapshots a clone for gender-selection reverts. The gem label shows "9999+" above
	/// 9999. At index 0 the same avatar is simply refreshed and the locker reloaded.
	/// </summary>
	void AvatarGoToPrevAvatar()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		if(ServiceManager.CurrentAvatar > 0)
		{
			ServiceManager.CurrentAvatar--;
			a = ServiceManager.GetCurrentAvatar();
			PlayerPrefs.SetInt("CURRENTAVATAR", ServiceManager.CurrentAvatar);
			PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
			if(PreviousAvatariPhone != null)
			{
				PreviousAvatariPhone = null;
			}
			PreviousAvatariPhone = ServiceManager.CloneAvatar(a);
			PreviousGender = a.GenderID;
		}
		
		if(!_isIntro)
		{
			if(ServiceManager.GetZaza() > 9999){TxtGems.Text = "9999+";}
			else{
				TxtGems.Text = ServiceManager.GetZaza() + "";
			}
		}
		AvatarSkinIndex = a.GenderID - 1;
		TxtAvatarName.Text = a.Name;

		UpdateRungIcons();

		AvatarUpdateName();
		UpdateUICharacters();
		OnUpdateStats();
		SetAvatarSettings();
		GearManager._Instance.BringInLocker(); // Update the Locker if there's an avatar update
	}
	
	void AvatarGoToNextAvatar()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		// The last valid index is the avatar count minus 1, e.g. 3 avatars allow indices 0 to 2.
		if(ServiceManager.CurrentAvatar < ServiceManager.GetAvatarCount() - 1)
		{
			ServiceManager.CurrentAvatar++;
			a = ServiceManager.GetCurrentAvatar();
			PlayerPrefs.SetInt("CURRENTAVATAR", ServiceManager.CurrentAvatar);
			PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
			if(PreviousAvatariPhone != null)
			{
				PreviousAvatariPhone = null;
			}
			PreviousAvatariPhone = ServiceManager.CloneAvatar(a);
			PreviousGender = a.GenderID;
		}
		
		if(!_isIntro)
		{
			if(ServiceManager.GetZaza() > 9999){TxtGems.Text = "9999+";}
			else{
				TxtGems.Text = ServiceManager.GetZaza() + "";
			}
		}
		AvatarSkinIndex = a.GenderID - 1;
		TxtAvatarName.Text = a.Name;

		UpdateRungIcons();

		AvatarUpdateName();
		UpdateUICharacters();
		OnUpdateStats();
		SetAvatarSettings();
		HomeBaseUpdateArrows();
		GearManager._Instance.BringInLocker(); // Update the Locker if there's an avatar update
	}

	/// <summary>
	/// Home-base variant of the avatar step: persists the selection and refreshes the home base
	/// screen without taking a snapshot or touching gems or the locker.
	/// </summary>
	void GoToPrevAvatar()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		if(ServiceManager.CurrentAvatar > 0)
		{
			ServiceManager.CurrentAvatar--;
			a = ServiceManager.GetCurrentAvatar();
			PlayerPrefs.SetInt("CURRENTAVATAR", ServiceManager.CurrentAvatar);
			PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
		}
		SetAvatarSettings();
		UpdateHomeBaseAvatarScreen();
		AvatarUpdateName();
		HomeBaseUpdateArrows();
	}
	
	void GoToNextAvatar()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		// Same bound as AvatarGoToNextAvatar: the count minus 1.
		if(ServiceManager.CurrentAvatar < ServiceManager.GetAvatarCount() - 1)
		{
			ServiceManager.CurrentAvatar++;
			a = ServiceManager.GetCurrentAvatar();
			PlayerPrefs.SetInt("CURRENTAVATAR", ServiceManager.CurrentAvatar);
			PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
		}
		SetAvatarSettings();
		UpdateHomeBaseAvatarScreen();
		AvatarUpdateName();
		HomeBaseUpdateArrows();
	}
	
	void HomeBaseUpdateArrows()
	{
	}

	/// <summary>
	/// Coin display is capped: above 9999 shows "9999+", zero or below shows "0", e.g. 12000 shows
	/// "9999+", -5 shows "0" and 250 shows "250".
	/// </summary>
	public void UpdateCoinsGems(){
		if(ServiceManager.GetCoins() > 9999){TxtCoins2.Text = "9999+";}
		else if(ServiceManager.GetCoins() <= 0){TxtCoins2.Text = "0";}
		else{
			TxtCoins2.Text = ServiceManager.GetCoins() + "";
		}
}
	
	/// <summary>
	/// Refreshes the home base for the current avatar: name, environment, coins, a locker update on
	/// the server for its ID, and the character models.
	/// </summary>
	void UpdateHomeBaseAvatarScreen()
	{
		Debug.Log("UpdateHomeBase:" + ServiceManager.CurrentAvatar);
		
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		TxtAvatarName.Text = a.Name;
		if(EnvHomeBase != null)
		{
			EnvHomeBase.SetActive(true);
		}
		UpdateCoinsGems();
		ServiceManager.UpdateLocker(a.ID);
		HomeBaseUpdateArrows();
		UpdateUICharacters();
		OnUpdateStats();
	}

	
	void DisableAllHomeButtonHighlights()
	{
		// Hides every home-button highlight.
		for(int i = 0; i < HomeBaseBtns.Length; ++i)
		{
			HomeBaseBtns[i].renderer.enabled = false;
		}
	}
	
	void DisableAllHighlights()
	{
		for(int i = 0; i < HomeBaseBtns.Length; ++i)
		{
			HomeBaseBtns[i].renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Turns off every menu environment, then lights only the highlight at index. Callers pass 0
	/// for home base and locker, 1 for play and game select, 3 for help, 4 for stats and leaders, 5
	/// for gender and avatar and 6 for rewards; an index past the end of HomeBaseBtns lights none.
	/// </summary>
	void DisableAllButIndex(int index)
	{
		if(_isIntro) return;
		
		// The locker environment may be absent, so it is checked before use.
		if(LockerEnvironment != null)
		LockerEnvironment.SetActive(false);
		
		EnvGameSelect.SetActive(false);
		EnvGenderSelect.SetActive(false);
		disableAvatarEnvironment();
		if(EnvHomeBase != null)
		{
			EnvHomeBase.SetActive(false);
		}
		
		for(int i = 0; i < HomeBaseBtns.Length; ++i)
		{
			// Exactly one highlight stays on, the one matching the requested index.
			if(i == index)
				HomeBaseBtns[i].renderer.enabled = true;
			else
				HomeBaseBtns[i].renderer.enabled = false;
		}
	}
	
	public void BringInGenderSelect()
	{
		DisableAllButIndex(5);
		EnvGenderSelect.SetActive(true);
		PanelMgr.BringIn("Panel Gender Select");
	}
	
	public void BringInAvatarCreator()
	{
		// Opens the avatar editor: turns the locker avatar to a 190 degree yaw, closes the product
		// panel and popups, and switches to the editor environment with _EditMode on. It then
		// snapshots the avatar and the four equipped item prefs so AvatarOnSelectMale/Female can
		// restore them if the same gender is picked again.
		if(GearManager.isTrying()) return;

		Quaternion angle = LockerAvatar.transform.rotation;
		LockerAvatar.transform.rotation = Quaternion.Euler(angle.x, 190, angle.z);

		CloseProductPanel();

		GoBackToLocker = false;
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		PopMgr.DismissImmediate();
		DisableAllButIndex(5);
		enableAvatarEnvironment();
		_EditMode = true;
		PanelMgr.BringIn("Panel Avatar");
		
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		AvatarSkinIndex = a.GenderID - 1;

		if(PreviousAvatariPhone != null)
		{
			PreviousAvatariPhone = null;
		}
		PreviousAvatariPhone = ServiceManager.CloneAvatar(a);
		// Equipped item IDs per slot, 0 meaning nothing equipped.
		PreviousBottoms = PlayerPrefs.GetInt("_Bottoms", 0);
		PreviousShirts = PlayerPrefs.GetInt("_Shirts", 0);
		PreviousAcc = PlayerPrefs.GetInt("_Accessories", 0);
		PreviousShoes = PlayerPrefs.GetInt("_Shoes", 0);
		PreviousGender = a.GenderID;
		AvatarUpdateName();
		CloseMenuPanel();
		Invoke("UpdateAllStationRungsIntro", 0.1f);
	}

	public void BringInStats()
	{
		// Stats screen: saves pending avatar edits first, leaves edit mode and moves the first
		// avatar container and all its children to layer 8.
		if(GearManager.isTrying()) return;

		CloseProductPanel();

		DismissPopUp();

		GoBackToLocker = false;
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		if(_EditMode)
		{
			SaveAvatarSettings();
		}
		_EditMode = false;
		PopMgr.DismissImmediate();
		DisableAllButIndex(4);

		MoveToLayer(AvatarBuilders[0].transform, 8);

		CloseMenuPanel();
		PanelMgr.BringIn("Panel Stats");
	}
	
	void BringInCheat()
	{
		// The cheat panel opens only in dev mode.
		if(ServiceManager.IsDevMode())
		{
			PopMgr.BringIn("Panel Cheat");
		}
	}
	
	public void BringInReward()
	{
		// Rewards screen: picks the game for the deployment (GoalyMoley 0, TrunkerDunker 1; other
		// builds keep the current _GameID), sets that leaderboard and requests scores for the
		// current period.
		if(GearManager.isTrying()) return;

		
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		DismissPopUp();
		CloseMenuPanel();
		DisableAllButIndex(6);
		HighscoreFeedback.Text = string.Empty; // make sure
		// Clears the list of the game shown before _GameID is reassigned below.
		HighscoreList[_GameID].ClearList(true);
		if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
			_GameID = 0;
			SetLeaderboardGM();
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
			_GameID = 1;
			SetLeaderboardTD();
		}

		// Score level ID follows the game: 2 for game 0, 3 for game 1.
		int levelID = 2;
		if (_GameID == 1) {
			levelID = 3;
		}

		ServiceManager.GetScore(_highscoreMode, SSCompetitionPullType.BY_DATE, levelID);
		YourChamp.Text = string.Empty;
		YourChampScore.Text = string.Empty;

		CompetitionManager.UpdateChamps();
		
		
		PanelMgr.BringIn("Panel Rewards");
	}
	
	public void BringInLeadersPage()
	{
		// Same game choice as BringInReward, then sets the leaderboard tab and period.
		if(GearManager.isTrying()) return;


		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		CloseMenuPanel();
		DisableAllButIndex(4);
		HighscoreList[_GameID].ClearList(true);
		if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley) {
			_GameID = 0;
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) {
			_GameID = 1;
		}
		if(_GameID == 1)
				SetLeaderboardTD();
		else
				SetLeaderboardGM();
		YourChamp.Text = string.Empty;
		YourChampScore.Text = string.Empty;
			

			
		PanelMgr.BringIn("Panel Rewards");
	}
	
	/// <summary>
	/// Locker screen: saves pending edits, resets popups and swipes, switches to the home base
	/// environment with _EditMode on and reloads the locker gear. It plays the locker "Start"
	/// animation, opens it 0.4 seconds later, slides it in, sends an analytics event and starts the
	/// tutorial.
	/// </summary>
	public void BringInLocker()
	{
		if(GearManager.isTrying()) return;

		if(_EditMode)
		{
			SaveAvatarSettings();
		}

		CloseProductPanel();

		DismissPopUp();

		GoBackToLocker = false;
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		GearItemContainer.SetActive(false);
		
		
		PopMgr.DismissImmediate();
		DisableAllButIndex(0);
		_EditMode = true;
		UpdateHomeBaseAvatarScreen();
		GearManager._Instance.BringInLocker();
		
		PanelMgr.BringIn("Panel Home Base");
		
		// Keeps the avatar idle while the locker is open; DismissPopUp releases it.
		CORE_Anim_Controller.StayIdle = true;
        LockerObject.animation.Play("Start");
		Invoke ("OpenLocker", 0.4f);
		// MoveLockerIn starts its slide after a 0.5 second delay, so the open animation invoked
		// above begins first.
		MoveLockerIn();
		
		
		Dictionary<string, string> menu_ptl_event = new Dictionary<string, string>();
		menu_ptl_event.Add("Menu", "Value");

		menu_ptl_event.Add("timeSinceAppStart", Time.realtimeSinceStartup.ToString());
		SwrveComponent.Instance.NamedEvent("Core.OpenLocker", menu_ptl_event);

		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		PlayerTutorial.BeginTutorial();
	}

	public void BringInCoins()
	{
		// Opens the coin store popup after saving pending avatar edits.
		if(GearManager.isTrying()) return;


		FingerGestures.OnSwipe -= LevelSelect_Swipe;


		CloseProductPanel();

		if(_EditMode)
		{
			SaveAvatarSettings();
		}
		_EditMode = false;
		
		PlayerMessaging.BringInCoins(null, string.Empty, string.Empty);
		CloseMenuPanel();
	}
	
	public void BringInExit()
	{
		// Shows the quit confirmation; ExitGame ends the application.
		PopMgr.BringIn("Quit Panel");
	}

	public static void BringInNoConnect()
	{
		// Static entry point; it needs Awake to have run so _Instance is set.
		_Instance.PopMgr.BringIn("No Connect Panel");
	}
	public void ExitGame()
	{
		Application.Quit();
	}
	
	
	/// <summary>
	/// Play button: saves pending edits and records the avatar for SSMenuManager. A new account's
	/// first press launches level 1; otherwise level select opens with swiping enabled, and a
	/// replay tip appears once "PM_CONSNO3STAR" reaches 3.
	/// </summary>
	public void BringInPlay()
	{
		if(GearManager.isTrying()) return;


		DismissPopUp();

		CloseProductPanel();
		
		GoBackToLocker = false;

		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		PlayerPrefs.SetInt("CURRENTAVATARID", (int)a.ID);
		SSMenuManager.currentAvatar = (int)a.ID;
		if(_EditMode)
		{
			SaveAvatarSettings();
		}
		
		if(_skipLevelSelect)
		{
			_skipLevelSelect = false;
			LoadLeve_1();
		}
		else
		{
			// The swipe handler is added only here; the other BringIn methods remove it when
			// leaving level select.
			FingerGestures.OnSwipe += LevelSelect_Swipe;
			_EditMode = false;
			PopMgr.DismissImmediate();
			DisableAllButIndex(1);
			PanelMgr.BringIn("Panel Level Select");
			CloseMenuPanel();
			if(PlayerPrefs.GetInt("PM_CONSNO3STAR", 0) >= 3)
			{
				PlayerMessaging.BringMessage("Try Again!", "Replay early levels and see if you can get a new top score.", "TIP_REPLAY", null, string.Empty, false);
			}
		}
	}

	void BringInGameSelect()
	{
		// Core builds show the game select screen; TrunkerDunker and GoalyMoley builds go straight
		// to their game through SelectTD or SelectGM.
		if(GearManager.isTrying()) return;

		
		if( DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.Core )
		{

			DismissPopUp();

			CloseProductPanel();

			GoBackToLocker = false;
			_inHomeBase = false;

			if(_EditMode)
			{
				SaveAvatarSettings();
			}
			_EditMode = false;
			PopMgr.DismissImmediate();
			DisableAllButIndex(1);
			EnvGameSelect.SetActive(true);

			// The avatar is reparented to the home base environment so it stays visible behind the
			// game select panel.
			this.AvatarContainer.transform.parent = EnvHomeBase.transform;
			
			PanelMgr.BringIn("Panel Game Select");
			CloseMenuPanel();
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker){
			SelectTD();
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley){
			SelectGM();
		}
	}
	
	void EnableHomeBaseBtn(){
		// Shows the home base button with a 0.5 scale punch over 0.5 seconds.
		HomeBaseBtn.SetActive(true);
		iTween.PunchScale(HomeBaseBtn.gameObject, new Vector3(0.5f, 0.5f, 0.5f) , 0.5f);
	}
	
	/// <summary>
	/// Neutral screen with no highlight; UpdateShit uses it for returning players due a daily
	/// bonus.
	/// </summary>
	public void BringInEmpty()
	{
		_EditMode = false;
		HomeBaseBtn.SetActive(true);
		DisableAllHighlights();
		
		UpdateHomeBaseAvatarScreen();
		PanelMgr.BringIn("Panel Empty");
		
		CloseMenuPanel();
	}
	
	/// <summary>
	/// Home base: refreshes sound icons, marks the home base for Escape handling, slides the locker
	/// out, saves pending edits, shows the panel and checks the competition reminder.
	/// </summary>
	public void BringInHomeBase()
	{
		if(GearManager.isTrying()) return;

		Menu_UpdateSound();
		_inHomeBase = true;
		
		MoveLockerOut();

		this.AvatarContainer.transform.parent = EnvHomeBase.transform;
		
		CloseProductPanel();
		GoBackToLocker = false;
		FingerGestures.OnSwipe -= LevelSelect_Swipe;
		if(_EditMode)
		{
			SaveAvatarSettings();
		}
		DismissPopUp();
		_EditMode = false;
		HomeBaseBtn.SetActive(true);
		DisableAllButIndex(0);
		UpdateHomeBaseAvatarScreen();
		PanelMgr.BringIn("Panel Home Base");
		CompManager.CheckReminder();

		CloseMenuPanel();
	}

	/// <summary>
	/// First-time gender choice; it acts only when the choice changes. The chosen model goes to the
	/// front point, the other to its side point, an effect spawns at the front, the avatar is reset
	/// or restored by AvatarOnSelectMale, and the confirm button becomes usable.
	/// </summary>
	public void FirstTimeSelectMale()
	{
		if(GenderType != 1){
			GenderType = 1;
			GenderPanelBtn.collider.enabled = true;
			GenderPanelBtn.renderer.material.color = new Color(0.5f,0.5f,0.5f,1);
			GenderAvatars[0].transform.localPosition = GenderPoints[0].localPosition;
			GenderAvatars[1].transform.localPosition = GenderPoints[2].localPosition;
			Instantiate(GenderPanelFX, GenderPoints[0].position, GenderPoints[0].transform.rotation);
			AvatarOnSelectMale();
			GenderHighlight[0].renderer.enabled = true;
			GenderHighlight[1].renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Mirror of FirstTimeSelectMale with the female model in front and the male one moved to point
	/// 1.
	/// </summary>
	public void FirstTimeSelectFemale()
	{
		if(GenderType != 2){
			GenderType = 2;
			GenderPanelBtn.collider.enabled = true;
			GenderPanelBtn.renderer.material.color = new Color(0.5f,0.5f,0.5f,1);
			GenderAvatars[1].transform.localPosition = GenderPoints[0].localPosition;
			GenderAvatars[0].transform.localPosition = GenderPoints[1].localPosition;
			Instantiate(GenderPanelFX, GenderPoints[0].position, GenderPoints[0].transform.rotation);
			AvatarOnSelectFemale();
			GenderHighlight[0].renderer.enabled = false;
			GenderHighlight[1].renderer.enabled = true;
		}
	}
	
	
	/// <summary>
	/// Must run before any locker movement, since every move method offsets from _DefaultLockerPos;
	/// Init calls it last.
	/// </summary>
	public void InitLocker()
	{
		_DefaultLockerPos = LockerGoTo.localPosition;
		MoveLockerOutImmediate();
	}

	/// <summary>
	/// Off-screen locker position is the default x plus 20.
	/// </summary>
	public void MoveLockerOutImmediate(){
		Vector3 goTo = Locker.transform.localPosition;
		goTo.x = _DefaultLockerPos.x + 20;
		Locker.transform.localPosition = goTo;
	}
	public void MoveLockerInImmediate(){
		Vector3 goTo = Locker.transform.localPosition;
		goTo.x = _DefaultLockerPos.x;
		Locker.transform.localPosition = goTo;
	}

	
	/// <summary>
	/// Home-base exit: the name label grows to 1.5 and slides to local x 4.75, the locker button
	/// returns to the LockerGoTo x, the camera moves to 0.25 and the locker slides to default x
	/// plus 20, all within 0.5 seconds.
	/// </summary>
	public void MoveLockerOut()
	{
		iTween.ScaleTo(LockerPlayerName, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
		iTween.MoveTo(LockerPlayerName, iTween.Hash("x", 4.75f,  "time",0.5f, "delay",0.0f, "easetype","linear", "islocal",true));
		
		Vector3 goTo = LockerGoTo.localPosition;
		iTween.MoveTo(LockerBtn, iTween.Hash("x", goTo.x,  "time",0.5f, "delay",0.0f, "easetype","linear", "islocal",true));

		goTo.x = _DefaultLockerPos.x + 20;
		iTween.MoveTo(LockerHomeBaseCamera, iTween.Hash("x",0.25f,"time",0.25f, "delay",0.0f, "easetype","easeOutSine", "islocal",true));
		iTween.MoveTo(Locker, iTween.Hash("x",goTo.x,"time",0.25f, "delay",0.0f, "easetype","linear", "islocal",true));
	}
	
	public void MoveLockerIn()
	{
		// Snapping out first makes the slide always start from off-screen, even if the locker was
		// already in.
		MoveLockerOutImmediate();
		Vector3 goTo = _DefaultLockerPos;

		iTween.MoveTo(LockerBtn, iTween.Hash("x", goTo.x + 20,  "time",0.25f, "delay",.4f, "easetype","linear", "islocal",true));
		
		// Camera and locker start 0.5 seconds later; easeOutBack gives the locker a slight
		// overshoot on arrival.
		iTween.MoveTo(LockerHomeBaseCamera, iTween.Hash("x",1.5f,"time",0.5f, "delay",0.5f, "easetype","easeOutSine", "islocal",true));
		iTween.MoveTo(Locker, iTween.Hash("x",goTo.x,"time",0.5f, "delay",0.5f, "easetype","easeOutBack", "islocal",true));
	}



	public void SelectGM()
	{
		// Flashes the icon's emission at 0.9 and fades it to 0.6 over 0.15 seconds.
		GameSelectIcons[0].renderer.material.SetColor("_Emission", new Color(0.9f, 0.9f, 0.9f, 1));
		iTween.ColorTo(GameSelectIcons[0], iTween.Hash("color", new Color(0.6f, 0.6f, 0.6f, 1), "time", 0.15f, "namedcolorvalue", "_Emission"));
		
		// Cancelling first means repeated taps queue only one BringInPlay, 0.2 seconds after the
		// last tap.
		CancelInvoke("BringInPlay");
		Invoke("BringInPlay", 0.2f);
	}
	
	public void SelectTD()
	{
		GameSelectIcons[1].renderer.material.SetColor("_Emission", new Color(0.9f, 0.9f, 0.9f, 1));
		iTween.ColorTo(GameSelectIcons[1], iTween.Hash("color", new Color(0.6f, 0.6f, 0.6f, 1), "time", 0.1f, "NamedColorValue", "_Emission"));

		// Same debounce as SelectGM, launching through Cheat_LoadTD.
		CancelInvoke("Cheat_LoadTD");
		Invoke("Cheat_LoadTD", 0.2f);
	}


	void OnUpdateCoinsSuccess(int amount){
		
	}
	void OnUpdateZazaSuccess(int amount){
		
	}

/// <summary>
/// Credits coins: returns to the locker if a purchase began there, updates coins on the server and
/// logs a buy-in to analytics. The logged price depends on the amount: 5000 logs 19.99, 750 logs
/// 4.99, 300 logs 1.99 and any other amount, such as 50, 150 or 0, logs 0.99, with the store named
/// by AmazonIAPbool.
/// </summary>
void UpdateCoins(int amount){
	Debug.Log("UpdateCoins:" + GoBackToLocker);
	if(GoBackToLocker){
		BackToLocker();
	}
	ServiceManager.UpdateCoins(amount);
	OnUpdateCoinsSuccess(amount);

	string currency = "zoin";
	int realCurrencyAmount = amount;
	double paymentCurrencyAmount = 9.99;
	string paymentCurrencyType = "USD";
	string IAP = "google";

	if(AmazonIAPbool){
		IAP = "amazon";
	}else{
		IAP = "google";
	}

	if(amount == 5000)
	{
		paymentCurrencyAmount = 19.99;
	}
	else if(amount == 750)
	{
		paymentCurrencyAmount = 4.99;
	}
	else if(amount == 300)
	{
		paymentCurrencyAmount = 1.99;
	}
	else
	{
		paymentCurrencyAmount = 0.99;
	}
	SwrveComponent.Instance.BuyIn (currency, realCurrencyAmount, paymentCurrencyAmount, paymentCurrencyType, IAP);
}

void BackToLocker(){
	// Clears the flag before BringInLocker so the return happens once.
	GoBackToLocker = false;
	PanelMgr.BringIn("Panel Gear");
	BringInLocker();
}

	/// <summary>
	/// Starts a purchase for coin pack 1 to 6 on the store AmazonIAPbool selects; other numbers
	/// send the event but start no purchase.
	/// </summary>
	void AddCoins(int amount)
	{
		EventManager.SendEvent("BUY_COINS", PanelMgr.CurrentPanel.name, amount);

		if(AmazonIAPbool){
			switch(amount)
			{
			case 1:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_1" );
				break;
			case 2:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_2" );
				break;
			case 3:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_3" );
				break;
			case 4:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_4" );
				break;
			case 5:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_5" );
				break;
			case 6:
				AmazonIAP.initiatePurchaseRequest( "com.spacesports.core.coins_6" );
				break;
			}
		}else{
			switch(amount)
			{
			case 1:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_1" );
				break;
			case 2:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_2" );
				break;
			case 3:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_3" );
				break;
			case 4:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_4" );
				break;
			case 5:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_5" );
				break;
			case 6:
				GoogleIAB.purchaseProduct( "com.spacesports.core.coins_6" );
				break;
			}

		}

		
	}
	
	public void BuyCoins_1()
	{
		// Buttons for packs 1 to 6 map straight to AddCoins.
		AddCoins(1);
	}
	public void BuyCoins_2()
	{
		AddCoins(2);
	}
	public void BuyCoins_3()
	{
		AddCoins(3);
	}
	public void BuyCoins_4()
	{
		AddCoins(4);
	}
	public void BuyCoins_5()
	{
		AddCoins(5);
	}
	public void BuyCoins_6()
	{
		AddCoins(6);
	}
	
	
	void InitPopUp()
	{
		// Puts the product container into the product scroller and moves it and its children to
		// layer 9.
		ProductScroller.AddItem(ProductContainer);
		ProductContainer.gameObject.layer = 9;
		MoveToLayer(ProductContainer.gameObject.transform, 9);
	}

	/// <summary>
	/// Recursively sets the layer on root and every descendant, parents before children.
	/// </summary>
	void MoveToLayer(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach(Transform t in root)
		{
			MoveToLayer(t, layer);
		}
	}
	
	
	/// <summary>
	/// Shows the product panel with the gear, special and boost sections all hidden.
	/// </summary>
	public void PopUpWithHair()
	{
		Debug.Log ("PopUpWithSpecial:");
		
		CatalogScroller.gameObject.SetActive(false);
		ProductScroller.gameObject.SetActive(true);
		
		GearItemContainer.SetActive(true);
		ProductPanel.SetActive(true);		
		
		GearItem.SetActive(false);
		SpecialItem.SetActive(false);
		BoostItem.SetActive(false);
		
		MoveToLayer(ProductContainer.gameObject.transform, 9);
	}

	/// <summary>
	/// Shows the product panel with only the special section and the owned ball count from prefs, 0
	/// when unset.
	/// </summary>
	public void PopUpWithSpecial()
	{
		Debug.Log ("PopUpWithSpecial:");
		
		CatalogScroller.gameObject.SetActive(false);
		ProductScroller.gameObject.SetActive(true);
		
		GearItemContainer.SetActive(true);
		ProductPanel.SetActive(true);
		
		GearItem.SetActive(false);
		SpecialItem.SetActive(true);
		BoostItem.SetActive(false);

		MoveToLayer(ProductContainer.gameObject.transform, 9);

		//update the ball count
		int ballCount = PlayerPrefs.GetInt("Item_Iceball", 0);
		// The count lives only in PlayerPrefs under "Item_Iceball".
		SpecialBallCount.Text = ballCount.ToString ();

		


	}

	/// <summary>
	/// Boost section variant; it shows the same ball count as the special section.
	/// </summary>
	public void PopUpWithBoost()
	{
		Debug.Log ("PopUpWithSpecial:");
		
		CatalogScroller.gameObject.SetActive(false);
		ProductScroller.gameObject.SetActive(true);
		
		GearItemContainer.SetActive(true);
		ProductPanel.SetActive(true);
		
		GearItem.SetActive(false);
		SpecialItem.SetActive(false);
		BoostItem.SetActive(true);
		
		MoveToLayer(ProductContainer.gameObject.transform, 9);
		
		//update the ball count
		int ballCount = PlayerPrefs.GetInt("Item_Iceball", 0);
		SpecialBallCount.Text = ballCount.ToString ();
		
		
		
		
	}



	/// <summary>
	/// Adds 1 to the stored ball count and label; BuySpecial_10 adds 10. Only PlayerPrefs and the
	/// label change here.
	/// </summary>
	public void BuySpecial_1(){
		int ballCount = PlayerPrefs.GetInt("Item_Iceball", 0);
		ballCount += 1;
		PlayerPrefs.SetInt ("Item_Iceball", ballCount);
		SpecialBallCount.Text = ballCount.ToString();
	}
	public void BuySpecial_10(){
		int ballCount = PlayerPrefs.GetInt("Item_Iceball", 0);
		ballCount += 10;
		PlayerPrefs.SetInt ("Item_Iceball", ballCount);
		SpecialBallCount.Text = ballCount.ToString();
	}

	
	/// <summary>
	/// Plays the locker open animation and fits the name label to the screen shape. newScale is 0
	/// at an aspect of 1.33 and 1 at 1.70; at 1.70 the label scales to 1.5 and ends 2 units left of
	/// LockerEnd in world space, at 1.33 it scales to 1.1 at LockerEnd's x.
	/// </summary>
	public void OpenLocker(){ 
		CORE_Anim_Controller.StayIdle = true;
		if(LockerObject != null)
		{
        	LockerObject.animation.Play("Take 001");
		}
		
		float newScale = 0.0f;
		
		float currentAspect = (float)Screen.width / (float)Screen.height;
		
		newScale = (currentAspect - 1.33f ) / 0.37f;
		
		iTween.ScaleTo(LockerPlayerName, new Vector3(1.1f + newScale * 0.4f, 1.1f + newScale * 0.4f, 1.1f + newScale * 0.4f), 0.5f);
		iTween.MoveTo(LockerPlayerName, iTween.Hash("x", LockerEnd.transform.position.x - 2 * newScale,  "time",0.5f, "delay",0.0f, "easetype","linear", "islocal",false));

		Invoke ("DisplayLockerTexture", 0.4f);
	}

	void DisplayLockerTexture()
	{
	}

	public void Locker_ClearBonus()
	{
		// Endurance is not cleared here, only skill, speed and power.
		ProductTextSkill.Text = string.Empty;
		ProductTextSpeed.Text = string.Empty;
		ProductTextPower.Text = string.Empty;
	}

	/// <summary>
	/// Flips the "MUTED" pref between 0 and 1 and applies it.
	/// </summary>
	public void Menu_Button_ToggleSound()
	{
		if(PlayerPrefs.GetInt("MUTED", 0) == 1)
		{
			PlayerPrefs.SetInt("MUTED", 0);
		}
		else
		{
			PlayerPrefs.SetInt("MUTED", 1);
		}
		Menu_UpdateSound();
	}

	/// <summary>
	/// Muting sets global volume to 0 and pauses the audio listener; both sound icons are swapped
	/// to match.
	/// </summary>
	public void Menu_UpdateSound()
	{
		if(PlayerPrefs.GetInt("MUTED", 0) == 1){
			AudioListener.volume = 0;
			AudioListener.pause = true;
			MenuBtnSoundOff.SetActive(true);
			MenuBtnSoundOn.SetActive(false);
		}else{
			AudioListener.volume = 1;
			AudioListener.pause = false;
			MenuBtnSoundOff.SetActive(false);
			MenuBtnSoundOn.SetActive(true);
		}
	}
	

	/// <summary>
	/// Fills the gear product popup for item. The icon comes from the suit when set. Each stat
	/// preview is the avatar's value plus the new item's bonus minus the bonus of the item
	/// currently equipped in that slot; e.g. Speed 20 with an equipped +5 and a new +8 previews 23
	/// in green, a new +3 previews 18 uncoloured. The buy, select and remove buttons are shown by
	/// scaling one of them up and the others to 0.
	/// </summary>
	public void PopUpWithProduct(SSItem item, bool isSuit)
	{
		Debug.Log ("PopUpWithProduct:" + item.ItemID);
		LockerItemName.Text = item.ItemName;
		CatalogScroller.gameObject.SetActive(false);
		ProductScroller.gameObject.SetActive(true);
		
		GearItemContainer.SetActive(true);
		GearItem.SetActive(true);
		SpecialItem.SetActive(false);
		
		MoveToLayer(ProductContainer.gameObject.transform, 9);		
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		
		// Suit items use the suit icon; others use their own item icon.
		if(item.Suit != string.Empty)
		{
			ProductIcon.renderer.material.mainTexture = AvatarBuilder.GetIcon(item.Suit);
		}
		else
		{
			ProductIcon.renderer.material.mainTexture = AvatarBuilder.GetIcon(item.ItemIcon);
		}
		ProductTextPrice.Text = item.SpaceGemCost.ToString();
		
		// Defaults before the real preview below overwrites them.
		ProductTextSkill.Text = "[#AAAAAA]0";
		ProductBarSkill.Text = a.AttributeMatrix.Agility.Value.ToString();
		ProductTextSpeed.Text = "[#AAAAAA]0";
		ProductBarSpeed.Text = a.AttributeMatrix.Speed.Value.ToString();
		ProductTextPower.Text = "[#AAAAAA]0";
		ProductBarPower.Text = a.AttributeMatrix.Power.Value.ToString();
		
		int avatarHighstat = 0;
		int avatarStat = 0;
		
		Dictionary<string, decimal> statsDict;
		int equippedID = 0;
		int attHigh = 0;
		int spdHigh = 0;
		int endHigh = 0;
		int pwrHigh = 0;
		int attMod = 0;
		int spdMod = 0;
		int endMod = 0;
		int pwrMod = 0;
		
		// Equipped item ID for this slot from prefs, 0 meaning empty, in which case nothing is
		// subtracted.
		equippedID = PlayerPrefs.GetInt("_" + item.ItemType, 0);
		SSItem myItem = null;
		if(equippedID != 0)
		{
			myItem = ServiceManager.GetItem(equippedID.ToString());
			if(myItem != null)
			{
				statsDict = ServiceManager.GetItemStats(myItem);
				// Only keys present in the stats are read; the rest stay 0.
				if(statsDict.ContainsKey("Power")) pwrHigh = (int)statsDict["Power"];
				if(statsDict.ContainsKey("Speed")) spdHigh = (int)statsDict["Speed"];
				if(statsDict.ContainsKey("Skill")) attHigh = (int)statsDict["Skill"];
				if(statsDict.ContainsKey("Endurance")) endHigh = (int)statsDict["Endurance"];
			}
		}
		foreach(SpaceSports.Data.Entities.Output.System.Attribute att in item.Attributes)
		{
			// Attribute names are matched exactly; Skill feeds the avatar's Agility value.
			if(att.Name == "Skill")
			{
				attMod = (int)att.Value;
			}
			if(att.Name == "Speed")
			{
				spdMod = (int)att.Value;
			}
			if(att.Name == "Power")
			{
				pwrMod = (int)att.Value;
			}
			if(att.Name == "Endurance")
			{
				endMod = (int)att.Value;
			}
		}
		
		avatarHighstat = (int)a.AttributeMatrix.Agility.Value;
		avatarStat = avatarHighstat + attMod - attHigh;
		// Green only when the preview beats the current value; Mathf.Abs shows a negative preview
		// without its sign, e.g. -4 displays "4".
		if(avatarStat > avatarHighstat)
		{
			ProductTextSkill.Text = "[#00FF00]" + Mathf.Abs(avatarStat).ToString();
		}else{
			ProductTextSkill.Text = Mathf.Abs(avatarStat).ToString();
			
		}
		ProductBarSkill.Text = avatarHighstat.ToString();
		
		avatarHighstat = (int)a.AttributeMatrix.Speed.Value;
		avatarStat = avatarHighstat + spdMod - spdHigh;
		if(avatarStat > avatarHighstat)
		{
			ProductTextSpeed.Text = "[#00FF00]" + Mathf.Abs(avatarStat).ToString();
		}else{
			ProductTextSpeed.Text = Mathf.Abs(avatarStat).ToString();
			
		}
		ProductBarSpeed.Text = avatarHighstat.ToString();
		
		avatarHighstat = (int)a.AttributeMatrix.Power.Value;
		avatarStat = avatarHighstat + pwrMod - pwrHigh;
		if(avatarStat > avatarHighstat)
		{
			ProductTextPower.Text = "[#00FF00]" + Mathf.Abs(avatarStat).ToString();
		}else{
			ProductTextPower.Text = Mathf.Abs(avatarStat).ToString();
			
		}
		ProductBarPower.Text = avatarHighstat.ToString();
		
		// An item counts as owned if its "_OWN" pref exists or it costs no coins.
		if(PlayerPrefs.HasKey(item.ItemID + "_OWN") || item.CoinCost <= 0 ){
			Debug.Log("Item owned, is suit " + isSuit);
			// Equipped means this slot's pref or, for suits, the "_Suit" pref holds this item ID;
			// then only the remove button shows.
			if(PlayerPrefs.GetInt("_" + item.ItemType, 0) == item.ItemID || (item.Suit != string.Empty && PlayerPrefs.GetInt("_Suit", 0) == item.ItemID))
			{
				ProductRemove.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				ProductBuy.transform.localScale = new Vector3(0,0,0);
				ProductSelect.transform.localScale = new Vector3(0,0,0);
			}
			else
			{
				ProductRemove.transform.localScale = new Vector3(0,0,0);
				ProductSelect.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				ProductBuy.transform.localScale = new Vector3(0,0,0);
			}
		}else{
			ProductBuy.transform.localScale = new Vector3(1,1,1);
			ProductSelect.transform.localScale = new Vector3(0,0,0);
			ProductRemove.transform.localScale = new Vector3(0,0,0);
		}
		

		
		ProductPanel.SetActive(true);
		// The try-it state is cleared once a product has been shown.
		if(PlayerPrefs.GetString("PM_STATE") == "PM_TRYIT")
		{
			PlayerPrefs.SetString("PM_STATE", string.Empty);
		}
	}
	
	
	/// <summary>
	/// Hides the product panel and, outside Skin and Hair modes, swaps back to the catalog
	/// scroller, then blanks the stat previews.
	/// </summary>
	public void CloseProductPanel()
	{
		if(ProductPanel != null)
		{
			ProductPanel.SetActive(false);
		}
		
		if(GearManager._Instance.ItemMode != "Skin" && GearManager._Instance.ItemMode != "Hair")
		{
			CatalogScroller.gameObject.SetActive(true);
			ProductScroller.gameObject.SetActive(false);
		}
		
		Locker_ClearBonus();
	}
	
	// Avatar Helper Functions
	// =======================================================================
	
		public void SetAvatarSettings(){
			// Set name
			// -------------------------------------------------------
		SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
		// Writes the current avatar's name into the text field with the caret at the end; nothing
		// changes when there is no current avatar.
		if(avatar != null)
		{
			
			InsertionPt = avatar.Name.Length;
			AvatarName.SetInputText(avatar.Name, ref InsertionPt);
		}
	}

	
	/// <summary>
	/// Loads the name bank for the current avatar's gender, 2 being female and anything else male,
	/// and restarts the picker at index 0.
	/// </summary>
	public void OnGetNames(string[] new_names){
		Debug.Log("OnGetNames");
		SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
		if(avatar.GenderID == 2){

			AvatarNames = ServiceManager.GetFemaleNames();
		}else{
			AvatarNames = ServiceManager.GetMaleNames();
		}
		AvatarCurrentName = 0;
	}
	
	/// <summary>
	/// Steps the name picker forward, loading the bank first if needed. At the last name, e.g.
	/// index 4 of 5, it asks the server for more names for the avatar's gender instead of
	/// advancing; otherwise the next name is written to the avatar and the field.
	/// </summary>
	public void AvatarOnNextName(){
		if(AvatarNames == null){
			SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
			if(avatar.GenderID == 2){
				
				AvatarNames = ServiceManager.GetFemaleNames();
			}else{
				AvatarNames = ServiceManager.GetMaleNames();
			}
		}
		AvatarName_PrevBtn.SetActive(true);
		if(AvatarCurrentName >= AvatarNames.Length - 1)
		{
			ServiceManager.UpdateNameBank(ServiceManager.GetCurrentAvatar().GenderID == 2 ? "female" : "male");
			
		}else
		{
			ServiceManager.GetCurrentAvatar().Name = AvatarNames[++AvatarCurrentName].Value;
			AvatarUpdateName();
		}
	}
	
	/// <summary>
	/// Steps the name picker back; at index 0 it hides the previous button and keeps the name.
	/// </summary>
	public void AvatarOnPrevName(){
		if(AvatarNames == null){
			SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
			if(avatar.GenderID == 2){
				
				AvatarNames = ServiceManager.GetFemaleNames();
			}else{
				AvatarNames = ServiceManager.GetMaleNames();
			}
		}
		if(AvatarCurrentName <= 0)
		{
			AvatarName_PrevBtn.SetActive(false);
		}else
		{
			ServiceManager.GetCurrentAvatar().Name = AvatarNames[--AvatarCurrentName].Value;
			AvatarUpdateName();
		}
	}
	/// <summary>
	/// Reloads the field from the avatar's stored name. The OnNameEntryFocus call also sets
	/// _EditMode whenever an account is loaded and records the name as PrevName.
	/// </summary>
	public void AvatarUpdateName()
	{
		string name = ServiceManager.GetCurrentAvatarName();
		InsertionPt = name.Length;
		AvatarName.SetInputText(name, ref InsertionPt);

		OnNameEntryFocus();
	}
	public void AvatarCreateNew()
	{
		// Creation replies arrive in OnCreateAvatarSuccess.
		ServiceManager.CreateAvatar(string.Empty);
	}
	
	public void AvatarDelete()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		// Deletion replies arrive in OnDeleteAvatarSuccess.
		ServiceManager.DeleteAvatar(a.ID);
	}
	
	/// <summary>
	/// Writes the editor state into the current avatar and sends it to the server. An empty or
	/// bad-word name falls back to PrevName. Zero-based indices become one-based IDs, e.g. index 0
	/// saves as ID 1; gender is not written here because gender selection sets it directly.
	/// </summary>
	public void SaveAvatarSettings()
	{
		Debug.Log("Saving Avatar");
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		if(!BadWordCheck.IsBadWord(AvatarName.Text) && AvatarName.Text != string.Empty)
		{
			a.Name = AvatarName.Text;
		}else{
			a.Name = PrevName;
		}
		a.ChestStyleID = AvatarShirtIndex + 1;
		a.PantStyleID = AvatarLegsIndex + 1;
		a.HairStyleID = AvatarHairIndex + 1;

		a.ChestStyleColorID = AvatarShirtColorIndex + 1;
		a.PantStyleColorID = AvatarLegsColorIndex + 1;
		a.HairStyleColorID = AvatarHairColorIndex + 1;
		a.FacialStructureColorID = AvatarSkinColorIndex + 1;
		
		// The UI is refreshed from the avatar before the update is sent, so it shows what is being
		// saved.
		UpdateUICharacters();
		ServiceManager.UpdateAvatar();
	}
	



	/// <summary>
	/// Runs on pause and resume alike since no flag is read; while the home base is active it
	/// rearms a connectivity check about 0.01 seconds away.
	/// </summary>
	void OnApplicationPause()
	{
		if(HomeBaseBtn.active)
		{
			CheckConnectionCurrent = 0.01f;
		}
		
	}
	

	/// <summary>
	/// Per frame: in edit mode the name field is mirrored into the labels and the current avatar;
	/// otherwise Escape on the home base opens the quit prompt.
	/// </summary>
	void Update()
	{
		if(_EditMode)
		{
			AvatarNameText.Text = AvatarName.text;
			if(ServiceManager.GetAccount() != null)
			{
				SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
				if(a != null)
				{
					a.Name = AvatarName.text.ToString();
					TxtAvatarName.Text = AvatarName.text;
				}
			}
		}


		else if (HomeBaseBtn.active && Input.GetKeyDown(KeyCode.Escape) && _inHomeBase)
		{

			// Escape is handled only outside edit mode with the home base up.
			BringInExit();
		}
		
		// Countdown runs only while the home base button is active; reaching 0 sets -1 and starts
		// one check, e.g. 0.01 minus a 0.016 frame gives -0.006, so the check starts on the first
		// frame.
		if(HomeBaseBtn.active && CheckConnectionCurrent != -1)
		{
			CheckConnectionCurrent -= Time.deltaTime;
			if(CheckConnectionCurrent <= 0)
			{
				CheckConnectionCurrent = -1;
				
				StartCoroutine(CheckNetwork());
			}
		}

		// The home base name label follows the field every frame, in and out of edit mode.
		TxtAvatarName.Text = AvatarName.text;

		// Handles the launch request once: hides the taxi behind the load screen panel, shows the
		// GoalyMoley loader when that mode is set, then clears the request.
		if(_launchLevel != string.Empty){
			SSMenuManager.EnableTaxi(false, "Panel LoadScreen");

			if (SSGameLauncher.GameMode == "game_GoalyMoley") {
				BringInGMLoadScreen();
			}
				
			_launchLevel = string.Empty;
		}
	}




	
	/// <summary>
	/// Enters edit mode and records the field text as the fallback name, but only when an account
	/// is loaded.
	/// </summary>
	void OnNameEntryFocus()
	{
		if(ServiceManager.GetAccount() != null)
		{
			_EditMode = true;
			SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
			if(a != null)
			{
				PrevName = AvatarName.text.ToString();
			}
		}
	}
	
	/// <summary>
	/// Commits the typed name: a valid one is applied to the labels and avatar, an empty or
	/// bad-word one is replaced by PrevName. Both paths then save through SaveAvatarSettings, which
	/// repeats the name check.
	/// </summary>
	void OnNameEntryCommit( IKeyFocusable control )
	{
		EventManager.SendEvent("EDITNAME", PanelMgr.CurrentPanel.name);

		if(!BadWordCheck.IsBadWord(AvatarName.text) && AvatarName.text != string.Empty)
		{
			AvatarNameText.Text = AvatarName.text;
			TxtAvatarName.Text = AvatarName.text;
			if(ServiceManager.GetAccount() != null)
			{
				SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
				if(a != null)
				{
					a.Name = AvatarName.text.ToString();
				}
			}
		}
		else
		{
			AvatarName.Text = PrevName;
			AvatarNameText.Text = AvatarName.text;
			TxtAvatarName.Text = AvatarName.text;
			if(ServiceManager.GetAccount() != null)
			{
				SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
				if(a != null)
				{
					a.Name = AvatarName.text.ToString();
				}
			}
		}
		SaveAvatarSettings();
	}

	public void enableAvatarEnvironment(){
		// Only reloads the name field.
		SetAvatarSettings();
	}

	public void disableAvatarEnvironment(){
	}
	
	
	/// <summary>
	/// Applies the male choice. If the snapshot already held a male avatar, the snapshot and its
	/// four equipped item prefs are restored and each item re-applied. Otherwise item types 1 to 4
	/// are removed, a male name is drawn, styles reset to ID 1, the gender set to 1, every equipped
	/// pref including the suit cleared, the models rebuilt and all four attributes zeroed.
	/// </summary>
	public void AvatarOnSelectMale(){
		Debug.Log("AvatarOnSelectMale");
		AvatarGender = 1;
		EventManager.SendEvent("SELECTMALE", PanelMgr.CurrentPanel.name);
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		Debug.Log(PreviousGender + " " + AvatarGender + " " + PrevName);

		if(PreviousGender == AvatarGender)
		{

			// A clone is installed so later edits do not change the snapshot, which can be
			// restored again.
			ServiceManager.SetCurrentAvatar(ServiceManager.CloneAvatar(PreviousAvatariPhone));
			PlayerPrefs.SetInt("_Bottoms", PreviousBottoms);
			PlayerPrefs.SetInt("_Shirts", PreviousShirts);
			PlayerPrefs.SetInt("_Accessories", PreviousAcc);
			PlayerPrefs.SetInt("_Shoes", PreviousShoes);
			Debug.Log(PreviousBottoms);
			// Item IDs are looked up as strings; a 0 or unknown ID finds nothing and is skipped.
			SSItem item = ServiceManager.GetItem(PreviousBottoms.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}

			item = ServiceManager.GetItem(PreviousShirts.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}
			
			item = ServiceManager.GetItem(PreviousAcc.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}

			item = ServiceManager.GetItem(PreviousShoes.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}

			UpdateUICharacters();
		}
		else
		{
			ServiceManager.RemoveItemType(1, a.ID);
			ServiceManager.RemoveItemType(2, a.ID);
			ServiceManager.RemoveItemType(3, a.ID);
			
			ServiceManager.RemoveItemType(4, a.ID);
			AvatarNames = ServiceManager.GetMaleNames();
			// A name is drawn only when the bank has entries; otherwise the avatar keeps its name.
			if(AvatarNames != null && AvatarNames.Length > 0)
			{
				a.Name = AvatarNames[UnityEngine.Random.Range(0, AvatarNames.Length - 1)].Value;
			}
			
			AvatarShirtIndex = 0;
			AvatarLegsIndex = 0;
			AvatarHairIndex = 0;
			SpaceSports.Data.Entities.Output.Account.Avatar avatar = a;
			avatar.ChestStyleID = AvatarShirtIndex + 1;
			avatar.PantStyleID = AvatarLegsIndex + 1;
			avatar.HairStyleID = AvatarHairIndex + 1;
			avatar.GenderID = 1;
			
			PlayerPrefs.SetInt("_Bottoms", 0);
			PlayerPrefs.SetInt("_Shirts", 0);
			PlayerPrefs.SetInt("_Accessories", 0);
			PlayerPrefs.SetInt("_Shoes", 0);
			PlayerPrefs.SetInt("_Suit", 0);
			
			for(int i = 0; i < AvatarBuilders.Length; ++i)
			{
				// Containers without a builder are skipped.
				if(AvatarBuilders[i].Builder != null)
				{
					AvatarBuilders[i].Builder.Build(true);
					AvatarBuilders[i].HideBall();
				}
			}
			avatar.AttributeMatrix.Power = 0;
			avatar.AttributeMatrix.Speed = 0;
			avatar.AttributeMatrix.Endurance = 0;
			avatar.AttributeMatrix.Agility = 0;
		}
		
		
		
		AvatarUpdateName();
		
	}
	
	/// <summary>
	/// Female counterpart of AvatarOnSelectMale; it sets gender 2, draws from the female bank, and
	/// zeroes the attributes before the rebuild instead of after.
	/// </summary>
	public void AvatarOnSelectFemale()
	{
		Debug.Log("AvatarOnSelectFemale");
		AvatarGender = 2;
		EventManager.SendEvent("SELECTFEMALE", PanelMgr.CurrentPanel.name);
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		
		if(PreviousGender == AvatarGender)
		{
			
			ServiceManager.SetCurrentAvatar(ServiceManager.CloneAvatar(PreviousAvatariPhone));
			PlayerPrefs.SetInt("_Bottoms", PreviousBottoms);
			PlayerPrefs.SetInt("_Shirts", PreviousShirts);
			PlayerPrefs.SetInt("_Accessories", PreviousAcc);
			PlayerPrefs.SetInt("_Shoes", PreviousShoes);
			SSItem item = ServiceManager.GetItem(PreviousBottoms.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}
			
			item = ServiceManager.GetItem(PreviousShirts.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}
			
			item = ServiceManager.GetItem(PreviousAcc.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}
			
			item = ServiceManager.GetItem(PreviousShoes.ToString());
			if(item != null)
			{
				ServiceManager.ItemToAvatar(item.ItemID, a.ID, item.ItemTypeID);
			}
			
			UpdateUICharacters();
		}
		else
		{
			ServiceManager.RemoveItemType(1, a.ID);
			ServiceManager.RemoveItemType(2, a.ID);
			ServiceManager.RemoveItemType(3, a.ID);
			
			ServiceManager.RemoveItemType(4, a.ID);

			AvatarNames = ServiceManager.GetFemaleNames();
			if(AvatarNames != null && AvatarNames.Length > 0)
			{
				a.Name = AvatarNames[UnityEngine.Random.Range(0, AvatarNames.Length - 1)].Value;
			}
			
			AvatarShirtIndex = 0;
			AvatarLegsIndex = 0;
			AvatarHairIndex = 0;
			SpaceSports.Data.Entities.Output.Account.Avatar avatar = a;
			avatar.ChestStyleID = AvatarShirtIndex + 1;
			avatar.PantStyleID = AvatarLegsIndex + 1;
			avatar.HairStyleID = AvatarHairIndex + 1;
			avatar.GenderID = 2;
			
			
			PlayerPrefs.SetInt("_Bottoms", 0);
			PlayerPrefs.SetInt("_Shirts", 0);
			PlayerPrefs.SetInt("_Accessories", 0);
			PlayerPrefs.SetInt("_Shoes", 0);
			PlayerPrefs.SetInt("_Suit", 0);


			avatar.AttributeMatrix.Power = 0;
			avatar.AttributeMatrix.Speed = 0;
			avatar.AttributeMatrix.Endurance = 0;
			avatar.AttributeMatrix.Agility = 0;
			
			for(int i = 0; i < AvatarBuilders.Length; ++i)
			{
				if(AvatarBuilders[i].Builder != null)
				{
					AvatarBuilders[i].Builder.Build(true);
					AvatarBuilders[i].HideBall();
				}
			}
		}
		
		
		
		AvatarUpdateName();
		
	}
	/// <summary>
	/// Parses a server colour of the form "r/g/b" into an opaque Color, e.g. "0.5/0.25/1" gives
	/// (0.5, 0.25, 1, 1). Parts after the third are ignored; fewer than three throws, and
	/// float.Parse follows the current culture.
	/// </summary>
	public static Color ConvertServerStringToColor(string col)
	{
		string[] params_str = col.Split("/"[0]);
		float[] params_flt = new float[3];;
		params_flt[0] = float.Parse(params_str[0]);
		params_flt[1] = float.Parse(params_str[1]);
		params_flt[2] = float.Parse(params_str[2]);
		Color res = new Color(params_flt[0], params_flt[1], params_flt[2]);
		return res;
	}



	/// <summary>
	/// Floored modulo rounded down to an int, giving a result from 0 up to b for positive b even
	/// with negative a, e.g. nfmod(-1, 3) = 2 and nfmod(7.5, 3) = 1.
	/// </summary>
	int nfmod(float a,float b)
	{ 
		return Mathf.FloorToInt(a - b * Mathf.Floor(a / b));
	}

	/// <summary>
	/// Shows help panel 0 by scaling it to full height and collapsing the others to y 0, then
	/// rebuilds the scroller and scrolls to the middle; Help2 to Help7 do the same for panels 1 to
	/// 6 with their own scroll fractions.
	/// </summary>
	public void Help1()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 0)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(0.5f); 
	}

	public void Help2()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 1)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		// Panel 1 shows only the section for this deployment's game, each with its own position
		// and scroll fraction; Core builds show both sections.
		if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker){
			TDHelp.transform.localScale = new Vector3(1, 1, 1);
			TDHelp.transform.localPosition = new Vector3(-0.9418335f, -10f, -12.27877f);
			GMHelp.transform.localScale = new Vector3(1, 0, 1);
			UpdateHelpPosition();
			HelpScroller.ScrollListTo(0.75f); 
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley){
			TDHelp.transform.localScale = new Vector3(1, 0, 1);
			TDHelp.transform.localPosition = new Vector3(-0.9418335f, -53f, -12.27877f);
			UpdateHelpPosition();
			HelpScroller.ScrollListTo(0.28f);
		}else{
			GMHelp.transform.localScale = new Vector3(1, 1, 1);
			TDHelp.transform.localScale = new Vector3(1, 1, 1);
			TDHelp.transform.localPosition = new Vector3(-0.9418335f, -60f, -12.27877f);
			UpdateHelpPosition();
			HelpScroller.ScrollListTo(0.21f); 
		}
	}

	public void Help3()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 2)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(0.38f); 
	}

	public void Help4()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 3)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(1); 
	}

	public void Help5()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 4)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(1); 
	}



	public void Help6()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 5)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(0.025f); 
	}

	public void Help7()
	{
		for(int i = 0; i < HelpPanels.Length; ++i)
		{
			if(i == 6)
				HelpPanels[i].transform.localScale = new Vector3(1, 1, 1);
			else
				HelpPanels[i].transform.localScale = new Vector3(1, 0, 1);;
		}
		if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker){
			// FAQ text uses SpriteText colour tags in square brackets and differs only in the
			// scoring line per deployment.
			FAQText.Text = "[#0078FF]1. Can I Customize My Character?\r\n[#FFFFFF]- Yup. Visit Home Base to change your gear, hair, skin color and name.\r\n\t\t\t\r\n[#0078FF]3. How do I move up a level?\r\n[#FFFFFF]- Score points, make baskets and stay healthy to move on to the next level.\r\n\t\t\t\r\n[#0078FF]5. What are Zoins?\r\n[#FFFFFF]- While in the ZaZa Galaxy buy special Zoins to get the very best gear for your character.  For our younger players, make sure to get your parents permission first. \r\n\t\t\t\r\n[#0078FF]7. How do I buy special gear?\r\n[#FFFFFF]- Visit Home Base to buy awesome gear and increase your Health, Speed and Defense.\r\n\t\t\t\r\n[#0078FF]8. Am I cool?\r\n[#FFFFFF]- Yes, you are super cool, you are part of the Space Sports Universe!";
		}else if(DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.GoalyMoley){
			FAQText.Text = "[#0078FF]1. Can I Customize My Character?\r\n[#FFFFFF]- Yup. Visit Home Base to change your gear, hair, skin color and name.\r\n\t\t\t\r\n[#0078FF]3. How do I move up a level?\r\n[#FFFFFF]- Score points, make goals and stay healthy to move on to the next level.\r\n\t\t\t\r\n[#0078FF]5. What are Zoins?\r\n[#FFFFFF]- While in the ZaZa Galaxy buy special Zoins to get the very best gear for your character.  For our younger players, make sure to get your parents permission first. \r\n\t\t\t\r\n[#0078FF]7. How do I buy special gear?\r\n[#FFFFFF]- Visit Home Base to buy awesome gear and increase your Health, Speed and Defense.\r\n\t\t\t\r\n[#0078FF]8. Am I cool?\r\n[#FFFFFF]- Yes, you are super cool, you are part of the Space Sports Universe!";
		}else{
			FAQText.Text = "[#0078FF]1. Can I Customize My Character?\r\n[#FFFFFF]- Yup. Visit Home Base to change your gear, hair, skin color and name.\r\n\t\t\t\r\n[#0078FF]3. How do I move up a level?\r\n[#FFFFFF]- Score points, make goals and baskets and stay healthy to move on to the next level.\r\n\t\t\t\r\n[#0078FF]5. What are Zoins?\r\n[#FFFFFF]- While in the ZaZa Galaxy buy special Zoins to get the very best gear for your character.  For our younger players, make sure to get your parents permission first. \r\n\t\t\t\r\n[#0078FF]7. How do I buy special gear?\r\n[#FFFFFF]- Visit Home Base to buy awesome gear and increase your Health, Speed and Defense.\r\n\t\t\t\r\n[#0078FF]8. Am I cool?\r\n[#FFFFFF]- Yes, you are super cool, you are part of the Space Sports Universe!";
		}
		UpdateHelpPosition();
		HelpScroller.ScrollListTo(0.42f); 
	}
	
	/// <summary>
	/// Re-adding the container makes the scroller measure it again after panels change scale; the
	/// order clear, add, find edges, update camera is what keeps the scroll extents right.
	/// </summary>
	public void UpdateHelpPosition()
	{
		HelpScroller.ClearList(false);
		HelpScroller.AddItem(HelpContainer);
		HelpContainer.FindOuterEdges();
		HelpScroller.UpdateCamera();
	}
	
	public void BringInGMLoadScreen()
	{
		PanelMgr.BringIn("Panel Loader GM");
	}

	public void BringInLoadScreen()
	{
		PanelMgr.BringIn("Panel Loader");
	}
	
	/// <summary>
	/// Help screen: highlight 3, help content moved to layer 14 with its children, then panel 0
	/// shown and scrolled to the top, overriding Help1's middle position.
	/// </summary>
	public void BringInHelp()
	{
		if(GearManager.isTrying()) return;
		
		DisableAllButIndex(3);

		MoveToLayer(HelpContainer.gameObject.transform, 14);	

		EventManager.SendEvent("OPENHELPSCREEN", PanelMgr.CurrentPanel.name);
		
		Help1();
		
		 
		
		HelpScroller.ScrollListTo(0.0f);
		PanelMgr.BringIn("Panel Help");
		CloseMenuPanel();
	}

	public void UpdateRungIcons()
	{
	}
	
	
	/// <summary>
	/// Two level pages: a right swipe goes back from page 1 and a left swipe forward from page 0;
	/// swipes past either end are ignored.
	/// </summary>
	private void LevelSelect_Swipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity) {
		if(direction == FingerGestures.SwipeDirection.Right && _currentPagePos > 0) {
			LevelSelect_ScrollLeft();
		}else if(direction == FingerGestures.SwipeDirection.Left && _currentPagePos < 1) {
			LevelSelect_ScrollRight();
		}
	}
	
	private void LevelSelect_ScrollLeft() {
		if(_currentPagePos > 0) {
			_currentPagePos--;
			
			// Page x is page number times -32, e.g. page 1 sits at -32 and page 0 at 0; the arrow
			// at the reached edge is dimmed and disabled, the other restored.
			iTween.MoveTo(LevelSelectPage, iTween.Hash("x", (_currentPagePos * -32), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			ArrowBtns[0].collider.enabled = false;
			ArrowBtns[0].renderer.material.color = new Color(0.2f,0.2f,0.2f);
			
			ArrowBtns[1].collider.enabled = true;
			ArrowBtns[1].renderer.material.color = Color.gray;
		}
	}

	private void LevelSelect_ScrollRight() {
		if(_currentPagePos < 1) {
			_currentPagePos++;
			
			iTween.MoveTo(LevelSelectPage, iTween.Hash("x", (_currentPagePos * -32), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			ArrowBtns[1].collider.enabled = false;
			ArrowBtns[1].renderer.material.color = new Color(0.2f,0.2f,0.2f);
			
			ArrowBtns[0].collider.enabled = true;
			ArrowBtns[0].renderer.material.color = Color.gray;
		}
	}


	
	/// <summary>
	/// Each LoadLeve_N stores N in both phase prefs and launches 0.1 seconds later; LaunchGame
	/// reports PHASE_1 with its load event.
	/// </summary>
	public void LoadLeve_1()
	{
		PlayerPrefs.SetInt("PHASE_1", 1);
		PlayerPrefs.SetInt("PHASE_2", 1);
		Debug.Log ("launch");
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_2()
	{
		PlayerPrefs.SetInt("PHASE_1", 2);
		PlayerPrefs.SetInt("PHASE_2", 2);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_3()
	{
		PlayerPrefs.SetInt("PHASE_1", 3);
		PlayerPrefs.SetInt("PHASE_2", 3);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_4()
	{
		PlayerPrefs.SetInt("PHASE_1", 4);
		PlayerPrefs.SetInt("PHASE_2", 4);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_5()
	{
		PlayerPrefs.SetInt("PHASE_1", 5);
		PlayerPrefs.SetInt("PHASE_2", 5);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_6()
	{
		PlayerPrefs.SetInt("PHASE_1", 6);
		PlayerPrefs.SetInt("PHASE_2", 6);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_7()
	{
		PlayerPrefs.SetInt("PHASE_1", 7);
		PlayerPrefs.SetInt("PHASE_2", 7);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_8()
	{
		PlayerPrefs.SetInt("PHASE_1", 8);
		PlayerPrefs.SetInt("PHASE_2", 8);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_9()
	{
		PlayerPrefs.SetInt("PHASE_1", 9);
		PlayerPrefs.SetInt("PHASE_2", 9);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_10()
	{
		PlayerPrefs.SetInt("PHASE_1", 10);
		PlayerPrefs.SetInt("PHASE_2", 10);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_11()
	{
		PlayerPrefs.SetInt("PHASE_1", 11);
		PlayerPrefs.SetInt("PHASE_2", 11);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_12()
	{
		PlayerPrefs.SetInt("PHASE_1", 12);
		PlayerPrefs.SetInt("PHASE_2", 12);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_13()
	{
		PlayerPrefs.SetInt("PHASE_1", 13);
		PlayerPrefs.SetInt("PHASE_2", 13);
		Invoke("LaunchGame", 0.1f);
	}

	public void LoadLeve_14()
	{
		PlayerPrefs.SetInt("PHASE_1", 14);
		PlayerPrefs.SetInt("PHASE_2", 14);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_15()
	{
		PlayerPrefs.SetInt("PHASE_1", 15);
		PlayerPrefs.SetInt("PHASE_2", 15);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_16()
	{
		PlayerPrefs.SetInt("PHASE_1", 16);
		PlayerPrefs.SetInt("PHASE_2", 16);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_17()
	{
		PlayerPrefs.SetInt("PHASE_1", 17);
		PlayerPrefs.SetInt("PHASE_2", 17);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_18()
	{
		PlayerPrefs.SetInt("PHASE_1", 18);
		PlayerPrefs.SetInt("PHASE_2", 18);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_19()
	{
		PlayerPrefs.SetInt("PHASE_1", 19);
		PlayerPrefs.SetInt("PHASE_2", 19);
		Invoke("LaunchGame", 0.1f);
	}
	public void LoadLeve_20()
	{
		PlayerPrefs.SetInt("PHASE_1", 20);
		PlayerPrefs.SetInt("PHASE_2", 20);
		Invoke("LaunchGame", 0.1f);
	}

	/// <summary>
	/// Switches the leaderboard to game 1: its tab slides to x 13 and the other to 11, its page and
	/// glow show, and the current period is requested again for this game.
	/// </summary>
	public void SetLeaderboardTD()
	{
		_GameID = 1;
		
		iTween.MoveTo(GameModeBtns[1].gameObject, iTween.Hash("islocal", true, "x", 13, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(GameModeBtns[0].gameObject, iTween.Hash("islocal", true, "x", 11, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		GameModePage[1].SetActive(true);
		GameModePage[0].SetActive(false);
		GameModeBtnsGlow[1].SetActive(true);
		GameModeBtnsGlow[0].SetActive(false);

		if(_highscoreMode == "today")
		{
			SelectToday();
		}else if(_highscoreMode == "week")
			{
			SelectWeek();
			}else
			{
			SelectAllTime();
			}

		YourChamp.Text = string.Empty;
		YourChampScore.Text = string.Empty;
		
	}
	
	/// <summary>
	/// Mirror of SetLeaderboardTD for game 0.
	/// </summary>
	public void SetLeaderboardGM()
	{
		_GameID = 0;
		
		iTween.MoveTo(GameModeBtns[0].gameObject, iTween.Hash("islocal", true, "x", 13, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(GameModeBtns[1].gameObject, iTween.Hash("islocal", true, "x", 11, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		GameModePage[0].SetActive(true);
		GameModePage[1].SetActive(false);
		GameModeBtnsGlow[0].SetActive(true);
		GameModeBtnsGlow[1].SetActive(false);

		if(_highscoreMode == "today")
		{
			SelectToday();
		}else if(_highscoreMode == "week")
			{
			SelectWeek();
			}else
			{
			SelectAllTime();
			}
		YourChamp.Text = string.Empty;
		YourChampScore.Text = string.Empty;
		
	}
	
	/// <summary>
	/// Requests all-time scores. Each period method highlights its tab, locks all three tabs until
	/// a reply, clears both lists and subscribes OnGetHighscoresSuccess for this one request; the
	/// handler and the failure path both unsubscribe it.
	/// </summary>
	public void SelectAllTime()
	{
		_highscoreMode = "alltime";
		HighscoreHl[0].renderer.enabled = false;
		HighscoreHl[1].renderer.enabled = false;
		HighscoreHl[2].renderer.enabled = true;
		
		HighscoreBtns[0].collider.enabled = false;
		HighscoreBtns[1].collider.enabled = false;
		HighscoreBtns[2].collider.enabled = false;
		HighscoreFeedback.Text = "Updating...";
		
		
		HighscoreList[0].ClearList(true);
		HighscoreList[1].ClearList(true);

		ServiceManager.OnGetHighscoresSuccess += OnGetHighscoresSuccess;
		int levelID = 2;
		if (_GameID == 1) {
			levelID = 3;
		}

		ServiceManager.GetScore(_highscoreMode, SSCompetitionPullType.BY_DATE, levelID);


	}
	
	public void SelectToday()
	{
		_highscoreMode = "today";
		HighscoreHl[0].renderer.enabled = true;
		HighscoreHl[1].renderer.enabled = false;
		HighscoreHl[2].renderer.enabled = false;
		
		HighscoreBtns[0].collider.enabled = false;
		HighscoreBtns[1].collider.enabled = false;
		HighscoreBtns[2].collider.enabled = false;
		HighscoreFeedback.Text = "Updating...";
		
		
		HighscoreList[0].ClearList(true);
		HighscoreList[1].ClearList(true);

		ServiceManager.OnGetHighscoresSuccess += OnGetHighscoresSuccess;
		int levelID = 2;
		if (_GameID == 1) {
			levelID = 3;
		}
		ServiceManager.GetScore(_highscoreMode, SSCompetitionPullType.BY_DATE, levelID);
	}

	public void SelectWeek()
	{
		_highscoreMode = "week";
		HighscoreHl[0].renderer.enabled = false;
		HighscoreHl[1].renderer.enabled = true;
		HighscoreHl[2].renderer.enabled = false;
		
		HighscoreBtns[0].collider.enabled = false;
		HighscoreBtns[1].collider.enabled = false;
		HighscoreBtns[2].collider.enabled = false;
		HighscoreFeedback.Text = "Updating...";
		
		
		HighscoreList[0].ClearList(true);
		HighscoreList[1].ClearList(true);
		ServiceManager.OnGetHighscoresSuccess += OnGetHighscoresSuccess;
		int levelID = 2;
		if (_GameID == 1) {
			levelID = 3;
		}
		ServiceManager.GetScore(_highscoreMode, SSCompetitionPullType.BY_DATE, levelID);
	}


	/// <summary>
	/// Fills the champion labels. An empty reply changes nothing. The top entry is the current
	/// champion; if the current avatar appears, its own row is shown and the method returns.
	/// Otherwise the locally stored level 14 high score is used when present, and the prompt to
	/// play level 14 stays when not.
	/// </summary>
	public void OnGetCompHighscoresSuccess(SSHighscoreEntry[] data)
	{
		Debug.Log("OnGetCompetitionLis");
		
		if(data.Length <= 0)
		{
			return;
		}
		SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
		long AvatarID = avatar.ID;
		
		CurChamp.Text = data[0].Name;
		CurChampScore.Text = data[0].Score.ToString();
		
		string winner = string.Empty;
		int winnerScore = 0;
		bool winnerOnn = false;
		
		YourChamp.Text = string.Empty;
		YourChampScore.Text = "Play Level 14    ";
		
		for(int i = 0; i < data.Length; ++i)
		{
			if(data[i].AvatarID == AvatarID)
			{
				YourChamp.Text = data[i].Name;
				YourChampScore.Text = data[i].Score.ToString();
				return;
			}
		}
		
		if(PlayerPrefs.HasKey("AvatarHighScore14_" + avatar.ID.ToString()))
		{
			int score = PlayerPrefs.GetInt("AvatarHighScore14_" + avatar.ID.ToString());
			YourChamp.Text = avatar.Name;
			YourChampScore.Text = score.ToString();
		}
		
	}


	/// <summary>
	/// Handles one leaderboard reply: unsubscribes itself, unlocks the two tabs not in use and
	/// shows the top entry as champion. It then adds a row per score, highlighting the current
	/// avatar's rows and showing its best score, and a final row with a blank name. An empty reply
	/// leaves the lists empty after unlocking the tabs.
	/// </summary>
	public void OnGetHighscoresSuccess(SSHighscoreEntry[] data)
	{
		Debug.Log("OnGetHighscoresSuccess:" + data.Length);
		
		ServiceManager.OnGetHighscoresSuccess -= OnGetHighscoresSuccess;
		
		HighscoreFeedback.Text = string.Empty;
		
		if(_highscoreMode == "today")
		{
			HighscoreBtns[0].collider.enabled = false;
			HighscoreBtns[1].collider.enabled = true;
			HighscoreBtns[2].collider.enabled = true;
		}
		else if(_highscoreMode == "week")
		{
			HighscoreBtns[0].collider.enabled = true;
			HighscoreBtns[1].collider.enabled = false;
			HighscoreBtns[2].collider.enabled = true;
		}
		else
		{
			HighscoreBtns[0].collider.enabled = true;
			HighscoreBtns[1].collider.enabled = true;
			HighscoreBtns[2].collider.enabled = false;
		}
		
		if(data.Length <= 0)
		{
			return;
		}
		SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();
		long AvatarID = avatar.ID;
		
		CurChamp.Text = data[0].Name;
		CurChampScore.Text = data[0].Score.ToString();

		HighScoreEntry item;
		
		string winner = string.Empty;
		int winnerScore = 0;
		bool winnerOnn = false;
		
		for(int i = 0; i < data.Length; ++i)
		{
			item = Instantiate(NameEntry[_GameID]) as HighScoreEntry;
			item.Score.Text = data[i].Score.ToString();
			item.Name.Text = data[i].Name;
			item.Level.Text = data[i].Level.ToString();
			item.Rank.Text = data[i].Rank.ToString();
			// Only row prefabs with a baskets label show the baskets count.
			if(item.Baskets != null){
				item.Baskets.Text = data[i].BasketsMade.ToString();
			}
			
			if(data[i].AvatarID == AvatarID)
			{
				if(data[i].Score > winnerScore)
				{
					winnerScore = data[i].Score;
					winner = data[i].Name;
				}
				item.HL.transform.localScale = new Vector3(1, 1, 1);
			}
			HighscoreList[_GameID].AddItem(item.gameObject);
		}
		
		// Your-champion labels stay blank unless the avatar has a score above 0.
		if(winnerScore > 0)
		{
			YourChamp.Text = winner;
			YourChampScore.Text = winnerScore.ToString();
		}
		else
		{
			YourChamp.Text = string.Empty;
			YourChampScore.Text = string.Empty;
		}
		
		item = Instantiate(NameEntry[_GameID]) as HighScoreEntry;
		item.Name.Text = "   ";
		
		HighscoreList[_GameID].AddItem(item.gameObject);
	}

	/// <summary>
	/// Shows a connection message, drops the pending success handler and unlocks all three tabs so
	/// the player can retry.
	/// </summary>
	public void OnGetHighscoresFail(string error)
	{
		HighscoreFeedback.Text = "Unable To Connect";
		ServiceManager.OnGetHighscoresSuccess -= OnGetHighscoresSuccess;
		
		HighscoreBtns[0].collider.enabled = true;
		HighscoreBtns[1].collider.enabled = true;
		HighscoreBtns[2].collider.enabled = true;
	}

	void Cheat_UnlockAll()
	{
		// Marks levels 0 to 20 for the current avatar by writing 1 to keys like "42LEVELRANK_0"
		// for avatar ID 42, 21 keys in all.
		int avatarid = PlayerPrefs.GetInt("CURRENTAVATARID");
		for(int i = 0; i <= 20; ++i)
		{
			PlayerPrefs.SetInt(avatarid + "LEVELRANK_" + i, 1);
		}
	}
	
	void Cheat_ResetStats()
	{
		// Deletes every pref, including DEVICEID and "IsNewUser", so the next Awake writes the
		// device ID again and the next Init treats the player as new.
		PlayerPrefs.DeleteAll();
	}
	
	void Cheat_GiveCoins()
	{
		// Goes through UpdateCoins, so analytics logs it as a 5000-coin purchase at 19.99.
		UpdateCoins(5000);
	}
	
	void Cheat_Cheater()
	{
		PlayerPrefs.SetInt("CHEATER", 1);
	}

	void Cheat_DisableAvatar()
	{
		ServiceManager.DisableAvatar();
	}

	/// <summary>
	/// If SSMenuManager already has a container for this same avatar, that container is dismissed;
	/// otherwise the same handlers as in LaunchGame are removed and LaunchTD starts the
	/// TrunkerDunker launch.
	/// </summary>
	void Cheat_LoadTD()
	{
		SpaceSports.Data.Entities.Output.Account.Avatar avatar = ServiceManager.GetCurrentAvatar();

		if (SSMenuManager.GetContainer () && SSMenuManager.currentAvatar == (int)avatar.ID) {
			SSMenuManager.Dismiss (SSMenuManager.GetContainer ());
		} else {
			GearManager._Instance.DisableDelegates ();
			ServiceManager.OnGetNamesSuccess -= OnGetNames;
			ServiceManager.OnGetUserSuccess -= OnGetUser;
			ServiceManager.OnUpdateAvatarSuccess -= OnUpdateAvatarSuccess;
			FingerGestures.OnSwipe -= LevelSelect_Swipe;
			ServiceManager.OnUpdateZazaSuccess -= OnUpdateZazaSuccess;
			ServiceManager.OnUpdateCoinsSuccess -= OnUpdateCoinsSuccess;
			ServiceManager.OnCreateAvatarSuccess -= OnCreateAvatarSuccess;
			ServiceManager.OnDeleteAvatarSuccess -= OnDeleteAvatarSuccess;
			ServiceManager.OnGetHighscoresSuccess -= OnGetHighscoresSuccess;
			ServiceManager.OnGetHighscoresFail -= OnGetHighscoresFail;
			ServiceManager.OnUnableToConnect -= OnUnableToConnect;
			ServiceManager.OnGetVersionSuccess -= OnGetVersion;
			CompManager.OnDisableCallback ();
			LaunchTD ();
		}
		
	}

}
