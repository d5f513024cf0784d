/*
 * Drives the in-game HUD and menu panels through one scene-wide instance that Awake stores in a
 * static field, so the static methods below act on the most recently awakened object and fail with
 * a null reference if called before any Awake. Score, coin, timer and health setters write the
 * same value into the normal HUD labels and their power-band copies. Pause-style dialogs set
 * Time.timeScale to 0 and slide the top and bottom HUD away with iTween moves that ignore time
 * scale, and the matching close or purchase handlers restore the scale to 1 and slide the HUD
 * back. Panel changes go through UIManager, while ScreenUp and CurrentPanel record what was last
 * requested.
 */
using UnityEngine;

/// <summary>
/// Game menu manager.
/// </summary>
public class GameMenuManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static accessors all read through it, so they need an awakened instance.
	/// </summary>
	private static GameMenuManager _Instance = null;
	private static bool _firstRun;
	
	public static GameObject PlayerRef;
	public GameObject PausePanel;
	public UIPanelManager UIManager ;
	public UIBtnChangePanel CloseCoinDialog;
	
	public GameObject PC;
	public GameObject GC;
	public GameObject[] PowerUpIcons;
	public UIListItem PowerUpBtn;
	
	//GUI TEXT
	public SpriteText Score;
	public SpriteText HighScore;
	public SpriteText Rank;
	public SpriteText Goals;
	public SpriteText MolesHit ;
	public SpriteText HitPoints ;
	public SpriteText Zaza ;
	public SpriteText TotalZaza ;
	public SpriteText LevelName;
	public SpriteText Power ;
	public SpriteText Skill ;
	public SpriteText Speed ;
	public SpriteText Endurance ;
	
	public UIProgressBar PowerBar;
	public UIProgressBar SkillBar;
	public UIProgressBar SpeedBar;
	public UIProgressBar EnduranceBar;
	public UIProgressBar RankBar;
	
	//NUX.
	public GameObject Tut1_BGFader;
	public GameObject Tut1a_BGFader;
	public GameObject Tut2_BGFader;
	public GameObject Tut3_BGFader;
	
	public SpriteText PowerBandHealth;
	public GameObject[] HealthBar;
	public GameObject[] PowerBandHealthBar;
	
	//STATIC STUFF
	public static bool ScreenUp = false;
	public static string CurrentPanel;
	
	//Powerband stuff
	public SpriteText CurrentScore;
	public SpriteText BestDistance;
	public SpriteText Zoin;
	public SpriteText Timer;
	
	public SpriteText PB_Level;
	public SpriteText PB_Score;
	public SpriteText PB_BestScore;
	public SpriteText PB_Zoin;
	public SpriteText PowerUpText;
	public SpriteText SpeedCountText;
	public SpriteText IceballCountText;
	
	public GameObject BtnResumeGame;
	
	//HUD
	public GameObject HUDTop;
	public GameObject HUDBottom;
	
	public GameObject ProgressBarHead;
	public UIListItem ProgressBarLine;
	public GameObject ProgressBarLeft;
	public GameObject ProgressBarRight;
	
	
	private int _currentScore = 0;
	private int _bestScore = 0;
	/// <summary>
	/// Game phase string: "phase1" routes PowerUpText to the speed count, and any other value
	/// routes it to the ice-ball count.
	/// </summary>
	private string _mode = "phase1";
	public static bool isPaused = false;
	
	/// <summary>
	/// Counts purchases made through this instance since it was created, kept apart from the stored
	/// totals in PlayerPrefs.
	/// </summary>
	private int _iceBallsPurchased;
	private int _speedPurchased;
	
	public GameObject Loader;
	public GameObject Loader2;
	
	public static GameMenuManager GetInstance()
	{
		return _Instance;
	}
	
	public static int GetIceBallsPurchased()
	{
		return _Instance._iceBallsPurchased;
	}
	
	public static int GetSpeedPurchased()
	{
		return _Instance._speedPurchased;
	}
	
	public static void SetGameMode(string mode)
	{
		_Instance._mode = mode;
		
		int cosmetics = PlayerPrefs.GetInt("Item_Iceball",0);
		
		if (_Instance._mode != "phase1")
		{
			// Counts above 99 show as "99+" so the label stays short; for example, 150 shows "99+"
			// and 42 shows "42".
			if (cosmetics > 99)
			{
				_Instance.PowerUpText.Text = "99+";
			}
			else
			{
				_Instance.PowerUpText.Text = cosmetics.ToString();
			}
		}
		
		// In "phase1" PowerUpText keeps the speed count, so the ice-ball label shows the stored
		// count itself; otherwise it is copied from PowerUpText.
		_Instance.IceballCountText.Text = _Instance._mode == "phase1" ? cosmetics.ToString() : _Instance.PowerUpText.Text;

	}
	
	public static void SetProgress(float v)
	{
		Vector3 pos = _Instance.ProgressBarHead.transform.position;
		
		pos.x = Mathf.Lerp(_Instance.ProgressBarLeft.transform.position.x,_Instance.ProgressBarRight.transform.position.x, v);
		_Instance.ProgressBarLine.width = (pos.x - _Instance.ProgressBarLeft.transform.position.x)-1f;
		_Instance.ProgressBarLine.CalcSize();
		_Instance.ProgressBarHead.transform.position = pos;
	}
	
	public static void SetBestDistance(int dist)
	{
		Debug.Log("Set Best Score:" + dist);
		// Keeping _bestScore in step here stops SetScore from reporting a record for a later,
		// smaller score.
		_Instance._bestScore = dist;
		_Instance.BestDistance.Text = dist.ToString();
		_Instance.PB_BestScore.Text = dist.ToString();
		GetInstance().HighScore.Text = dist.ToString();
	}
	
	public static void SetScore(int v)
	{
		_Instance._currentScore = v;
		_Instance.PB_Score.Text = v.ToString();
		_Instance.CurrentScore.Text = v.ToString();
		
		//Check of new high score
		if (_Instance._currentScore > _Instance._bestScore)
		{
			SetBestScore(v);
			SetBestDistance(v);
		}
	}
	
	public static void SetBestScore(int v)
	{
		_Instance.PB_BestScore.Text = v.ToString();
		GetInstance().HighScore.Text = v.ToString();
	}
	
	public static void SetLevel(int v)
	{
		_Instance.PB_Level.Text = v.ToString();
	}
	
	public static void SetTime(int time)
	{
		// Seconds become minutes:seconds with two-digit seconds; for example, 125 gives "2:05".
		_Instance.Timer.Text = string.Format("{0}:{1:00}",time/60,time%60);
	}
	
	public static void SetZoin(int coin)
	{
		// Both coin labels cap at "9999+"; for example, 12000 shows "9999+".
		if (coin > 9999)
		{
			_Instance.Zoin.Text = "9999+";
			_Instance.PB_Zoin.Text = "9999+";
		}
		else
		{
			_Instance.Zoin.Text = coin.ToString();
			_Instance.PB_Zoin.Text = coin.ToString();
		}
	}
	
	public static void SetDistance(int dist)
	{
	}
	
	/// <summary>
	/// Sets the numeric label and both ten-segment bars, and punch adds an iTween scale pulse to
	/// the number.
	/// </summary>
	public static void SetHealth (int health, bool punch = false)
	{
		if (health < 0)
		{
			health = 0;
		}
		_Instance.PowerBandHealth.Text = health.ToString();
		
		// Each of the ten segments stands for 10 points, and health from 1 to 9 still lights one
		// segment: 45 lights four, 5 lights one and 0 lights none. HealthBar and
		// PowerBandHealthBar must each hold at least ten objects.
		int healthDiv = 0;
		
		if (health < 10 && health > 0)
		{
			healthDiv = 1;
		}
		else if (healthDiv > 10)
		{
			healthDiv = 10;
		}
		else
		{
			healthDiv = health / 10;
		}
		
		// Every index from 0 to 9 is written either on or off, so segments left on by a higher
		// earlier value get switched off.
		for (int i = 0; i < 10; i++)
		{
			if(i < healthDiv )
			{
				_Instance.HealthBar[i].renderer.enabled = true;
				_Instance.PowerBandHealthBar[i].renderer.enabled = true;
			}
			else
			{
				_Instance.HealthBar[i].renderer.enabled = false;
				_Instance.PowerBandHealthBar[i].renderer.enabled = false;
			}
		}
		
		if (punch)
		{
			iTween.PunchScale(_Instance.PowerBandHealth.gameObject,new Vector3(1.1f,1.1f,1.1f), 0.5f);
		}
	}
	
	/// <summary>
	/// Uses the same segment rule as SetHealth but touches only the power-band bar, leaving the
	/// number label and the HUD bar alone.
	/// </summary>
	public static void SetPowerBarHealth (int health, bool punch = false)
	{		
		if (health < 0)
		{
			health = 0;
		}

		int healthDiv = 0;
		
		if (health < 10 && health > 0)
		{
			healthDiv = 1;
		}
		else if (healthDiv > 10)
		{
			healthDiv = 10;
		}
		else
		{
			healthDiv = health / 10;
		}
		
		for (int i = 0; i < 10; i++)
		{
			if(i < healthDiv )
			{
				_Instance.PowerBandHealthBar[i].renderer.enabled = true;
			}
			else
			{
				_Instance.PowerBandHealthBar[i].renderer.enabled = false;
			}
		}
	}
	
	public static void BringInGameHUD()
	{
		// The current UI panel is dismissed first, then both HUD bars slide in after 0.2s.
		_Instance.UIManager.Dismiss();
		BringInHUD(0.5f,0.2f);
		BringInBottomHUD(0.5f,0.2f);
	}
	
	public static void BringOutGameHUD()
	{
		BringOutHUD(0.5f,0.2f);
		BringOutBottomHUD(0.5f,0.2f);
	}
	
	//HUD
	public static void BringInHUD(float time = 1f, float delay = 0f)
	{
		// The local y targets are the on-screen and off-screen positions: -15.50623 in for both
		// bars, -6 out for the top and -21 out for the bottom. "ignoretimescale" keeps these moves
		// running while Time.timeScale is 0.
		iTween.MoveTo(_Instance.HUDTop, iTween.Hash("y", -15.50623f, "islocal", true, "time", time, "delay",delay,
			"easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true));
	}
	
	public static void BringOutHUD(float time , float delay = 0f)
	{
		iTween.MoveTo(_Instance.HUDTop, iTween.Hash("y", -6f, "islocal", true, "time", time,"delay",delay,
			"easetype", iTween.EaseType.linear, "ignoretimescale", true));
	}
	
	public static void BringInBottomHUD(float time, float delay = 0f)
	{
		iTween.MoveTo(_Instance.HUDBottom, iTween.Hash("y", -15.50623f, "islocal", true, "time", time, "delay",delay,
			"easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true));
	}
	
	public static void BringOutBottomHUD(float time, float delay = 0f)
	{
		iTween.MoveTo(_Instance.HUDBottom, iTween.Hash("y", -21f, "islocal", true, "time", time,"delay",delay,
			"easetype", iTween.EaseType.linear, "ignoretimescale", true));
	}
	

	
	
	//Tutorial 1
	public static void BringInTut_1()
	{
		BringIn("Panel Tutorial 1");
		// Invoke finds Tut1FadeIn by name, so renaming that method stops the background fade,
		// which starts 2 seconds after the panel.
		_Instance.Invoke("Tut1FadeIn",2f);
	}
	
	//Delay BG fade
	private void Tut1FadeIn()
	{
		iTween.FadeTo(Tut1_BGFader,1f,0.25f);
	}
	
	public void DismissTut_1()
	{
		// A zero-length fade hides the background at once, before the HUD comes in and the
		// scoreboard panel follows 0.25s later.
		iTween.FadeTo(Tut1_BGFader,0f,0f);
		BringInGameHUD();
		BringInDelay("Scoreboard 1 Panel", 0.25f);
	}
	
	//Tutorial 1a**
	public static void BringInTut_1a()
	{
		BringIn("Panel Tutorial 1a");
		_Instance.Invoke("Tut1aFadeIn",2f);
	}
	
	//Delay BG fade
	private void Tut1aFadeIn()
	{
		iTween.FadeTo(Tut1a_BGFader,1f,0.5f);
	}
	
	public void DismissTut_1a()
	{
		iTween.FadeTo(Tut1a_BGFader,0f,0f);
		BringInGameHUD();
		BringInDelay("Scoreboard 1 Panel", 0.25f);
	}
	
	
	
	//Tutorial 2
	public static void BringInTut_2()
	{
		BringIn("Panel Tutorial 2");
		// Unlike tutorials 1 and 1a, this one slides the HUD out as soon as the panel is brought
		// in.
		BringOutHUD(0.5f,0);
		BringOutBottomHUD(0.5f,0);
		_Instance.Invoke("Tut2FadeIn",2f);
	}
	
	//Delay BG fade
	private void Tut2FadeIn()
	{
		iTween.FadeTo(Tut2_BGFader,1f,0.5f);
	}
	
	public void DismissTut_2()
	{
		iTween.FadeTo(Tut2_BGFader,0f,0f);
		BringInGameHUD();
	}
	
	//Tutorial 3
	public static void BringInTut_3()
	{
		BringIn("Panel Tutorial 3");
	}
	
	//Delay BG fade
	private void Tut3FadeIn()
	{
		iTween.FadeTo(Tut3_BGFader,1f,0.25f);
	}
	
	public void DismissTut_3()
	{
		iTween.FadeTo(Tut3_BGFader,0f,0f);
		BringInDelay("Scoreboard 3 Panel", 0.25f);
	}
	
	
	//Paused Coin Dialog
	private void BringInCoinsPaused()
	{
		// Time is frozen before the coin screen opens. The name CloseCoinUnpause is passed along
		// with this object, and that method asks the player object to unpause and brings the HUD
		// back.
		UnityEngine.Time.timeScale = 0f;
		PlayerRef.SendMessage("ClosePausePanel");
		BringOutHUD(0.5f,0f);
		BringOutBottomHUD(0.5f,0f);
		PlayerMessaging.BringInCoins(gameObject,null,"CloseCoinUnpause");
	}
	
	public void CloseCoinUnpause()
	{
		PlayerRef.SendMessage("UnPause");
		BringInHUD(0.5f,0f);
		BringInBottomHUD(0.5f,0f);
	}
	
	private void BringInCoins()
	{
		SwrveComponent.Instance.NamedEvent("GoalyMoley.Dialog.CoinScreen", null);
		PlayerRef.SendMessage("ClosePausePanel");
		PlayerMessaging.BringInCoins(null,string.Empty,string.Empty);
	}
	
	public void GUI_BringPurchase(string mode)
	{
		GetInstance().UIManager.BringIn("PowerUpPurchase");
		
		PlayerRef.SendMessage("ClosePausePanel");
		
		// "phase1" offers the speed power-up and any other mode the ice ball. methodToInvoke holds
		// the handler as a string, so it must match PurchaseSpeedPowerUp or
		// PurchaseIceballPowerUp.
		if (mode == "phase1")
		{
			PowerUpIcons[0].SetActive(true);
			PowerUpIcons[1].SetActive(false);
			PowerUpBtn.methodToInvoke = "PurchaseSpeedPowerUp";
		}
		else
		{
			PowerUpIcons[0].SetActive(false);
			PowerUpIcons[1].SetActive(true);
			PowerUpBtn.methodToInvoke = "PurchaseIceballPowerUp";
		}
		// Gameplay stays frozen while the purchase panel is shown, until
		// Button_ClosePowerUpPurchase or a successful purchase sets the scale back to 1.
		UnityEngine.Time.timeScale = 0f;
		BringOutHUD(0.5f,0f);
		BringOutBottomHUD(0.5f,0f);
	}
	
	public void Button_ClosePowerUpPurchase()
	{
		UnityEngine.Time.timeScale = 1f;
		BringInHUD(0.5f,0f);
		BringInBottomHUD(0.5f,0f);
		
		GetInstance().UIManager.Dismiss();
	}
	
	public void GUI_BringPowerBand()
	{
		BringOutHUD(0.5f,0f);
		BringOutBottomHUD(0.5f,0f);
		
		// The pause panel slides to local y 1 on screen, and Button_UnPausePowerBand sends it back
		// to y 40.
		iTween.MoveTo(PausePanel, iTween.Hash("y",1f, "time", .75f,
		                                      "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
		
		UnityEngine.Time.timeScale = 0f;
		PlayerRef.SendMessage("ClosePausePanel");
	}
	
	public void Button_UnPausePowerBand()
	{
		iTween.MoveTo(PausePanel, iTween.Hash("y",40f, "time", 2f,
		                                      "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
		
		BringInHUD(0.5f,0);
		BringInBottomHUD(0.5f,0);
		PlayerRef.SendMessage("GUI_UnPause");
	}
	
	public void PurchaseIceballPowerUp()
	{
		bool purchased = PurchaseIceballPowerUpPowerBand();
		
		// After a failed purchase the panel stays up and time stays frozen while the coin screen
		// opens.
		if (purchased)
		{
			UnityEngine.Time.timeScale = 1f;
			BringInHUD(0.5f,0f);
			BringInBottomHUD(0.5f,0f);
			
			GetInstance().UIManager.Dismiss();
		}
	}
	
	public bool PurchaseIceballPowerUpPowerBand()
	{
		int currentCoins = ServiceManager.GetCoins();
		
		// Each power-up costs 10 coins. With fewer than 10, the coin screen opens and false is
		// returned without changing any count.
		if (currentCoins < 10)
		{
			NotEnoughCoins();
			return false;
		}
		int currentCount = PlayerPrefs.GetInt("Item_Iceball",0);
		
		currentCount++;
		// The stored total and the session counter both go up by one.
		_iceBallsPurchased++;
		
		PlayerPrefs.SetInt("Item_Iceball",currentCount);
		
		// PowerUpText tracks ice balls only outside "phase1"; IceballCountText is always updated
		// and has no "99+" cap.
		if (_mode != "phase1")
		{
			if (currentCount > 99)
			{
				PowerUpText.Text = "99+";
			}
			else
			{
				PowerUpText.Text = currentCount.ToString();
			}
		}
		
		IceballCountText.Text = currentCount.ToString();
		
		ServiceManager.UpdateCoins(-10);
		// The label is set from the balance read before the purchase, so 25 coins shows 15, rather
		// than being read again from ServiceManager.
		SetZoin(currentCoins-10);
		return true;
	}
	
	public void PurchaseSpeedPowerUp()
	{
		bool purchased = PurchaseSpeedPowerUpPowerBand();
		
		if (purchased)
		{
			UnityEngine.Time.timeScale = 1f;
			BringInHUD(0.5f,0f);
			BringInBottomHUD(0.5f,0f);
			
			GetInstance().UIManager.Dismiss();
		}
	}
	
	public bool PurchaseSpeedPowerUpPowerBand()
	{
		int currentCoins = ServiceManager.GetCoins();
		
		if (currentCoins < 10)
		{
			NotEnoughCoins();
			return false;
		}
		int currentCount = PlayerPrefs.GetInt("speedTD",0);
		
		currentCount++;
		_speedPurchased++;
		
		PlayerPrefs.SetInt("speedTD",currentCount);
		
		// Mirrors the ice-ball rule: PowerUpText shows the speed count only in "phase1".
		if (_mode == "phase1")
		{
			if (currentCount > 99)
			{
				PowerUpText.Text = "99+";
			}
			else
			{
				PowerUpText.Text = currentCount.ToString();
			}
		}
		
		SpeedCountText.Text = currentCount.ToString();
		
		ServiceManager.UpdateCoins(-10);
		SetZoin(currentCoins-10);
		return true;
	}
	
	//Show NotEnoughCoins Sign
	public static void NotEnoughCoins()
	{
		SwrveComponent.Instance.NamedEvent("GoalyMoley.Dialog.NotEnoughZoins", null);
		GetInstance().BringInCoins();
	}
	
	public void Button_Coin()
	{
		PlayerMessaging.BringInCoins(null,string.Empty,string.Empty);
	}
	
	public static void BringInDelay(string panel, float delay)
	{
		
		ScreenUp = true;
		CurrentPanel = panel;
		// The helper reads the static CurrentPanel when the timer fires, so a BringIn call made
		// during the delay changes which panel appears.
		GetInstance().Invoke("BringInDelayHelper",delay);
	}
	
	private void BringInDelayHelper()
	{
		Debug.Log("Bring in delay");

		GetInstance().UIManager.BringIn(CurrentPanel);
	}
	
	public static void BringIn(string panel)
	{
		
		ScreenUp = true;
		CurrentPanel = panel;
		GetInstance().UIManager.BringIn(panel);
	}
	
	public static void BringInImmediate(string panel)
	{
		ScreenUp = true;
		CurrentPanel = panel;
		GetInstance().UIManager.BringInImmediate(panel);
	}
	
	public static void Dismiss()
	{
		// Each dismiss path clears ScreenUp and CurrentPanel before asking UIManager to hide the
		// panel.
		ScreenUp = false;
		CurrentPanel = "";
		GetInstance().UIManager.Dismiss();
	}
	public static void DismissImmediate()
	{
		ScreenUp = false;
		CurrentPanel = "";
		GetInstance().UIManager.DismissImmediate();
	}
	
	public void DismissInstance()
	{
		ScreenUp = false;
		CurrentPanel = "";
		GetInstance().UIManager.Dismiss();
	}
	
	
	private void Awake()
	{
		// Static fields outlive the scene that set them, so they are reset here for the new
		// instance.
		ScreenUp = false;
		CurrentPanel = "";
		_Instance = this;
	}
	
	public void ScreenUpOff()
	{
		CurrentPanel = "";
		ScreenUp = false;
	}

	// Use this for initialization
	void Start ()
	{
		// The key joins "HighScore" with the stored PHASE_2 integer, giving "HighScore0" when
		// PHASE_2 is unset; a missing key marks a first run.
		if (PlayerPrefs.HasKey("HighScore" + PlayerPrefs.GetInt("PHASE_2")))
		{
			_firstRun = false;
		}else{
			_firstRun = true;
		}
		
		GetInstance().Score.Text = string.Empty;
		GetInstance().HighScore.Text = string.Empty;
		GetInstance().Rank.Text = string.Empty;
		GetInstance().Goals.Text = string.Empty;
		GetInstance().MolesHit.Text = string.Empty;
		
		// PowerUpText starts with the speed count in every mode, and SetGameMode can replace it
		// with the ice-ball count. SpeedCountText copies it, including any "99+".
		int iceSpeedBalls = PlayerPrefs.GetInt("speedTD",0);
		
		if (iceSpeedBalls > 99)
		{
			PowerUpText.Text = "99+";
		}
		else
		{
			PowerUpText.Text = iceSpeedBalls.ToString();
		}
		SpeedCountText.Text = PowerUpText.Text;
		
		iceSpeedBalls = PlayerPrefs.GetInt("Item_Iceball",0);
		IceballCountText.Text = iceSpeedBalls.ToString();
	}
	
	public static void UpdateIceBallCount()
	{
		int currentCount = PlayerPrefs.GetInt("Item_Iceball",0);
		
		GetInstance().IceballCountText.Text = currentCount.ToString();
	}
	
	public static void DisplayMenuLoader()
	{
		// The loader survives scene loads and is stored in MenuManager.LoaderObject so that
		// RemoveLoader can destroy it later.
		GameObject loaderObj = MonoBehaviour.Instantiate(GetInstance().Loader) as GameObject;
		
		MenuManager.LoaderObject = loaderObj;
		
		GameObject.DontDestroyOnLoad(loaderObj);
	}
	
	public static void DisplayStage2Loader()
	{
		GameObject loaderObj = MonoBehaviour.Instantiate(GetInstance().Loader2) as GameObject;
		
		MenuManager.LoaderObject = loaderObj;
		
		GameObject.DontDestroyOnLoad(loaderObj);
	}
	
	public static void RemoveLoader()
	{
		if(MenuManager.LoaderObject != null)
		{
			Destroy(MenuManager.LoaderObject);
		}
	}
	
	private void LoadMenu()
	{
		Debug.Log("GameMenuManager: LoadMenu");
		// Both LoadMenu and Replay wait one second and then load scene index 0; Invoke looks up
		// the delayed method by name.
		Invoke("DelayLoadMenu",1f);
	}
	
	private void DelayLoadMenu()
	{
		Application.LoadLevel(0);
	}
	
	private void Replay ()
	{
		Debug.Log("GameMenuManager: Replay");
		Invoke("DelayReplay",1f);
	}
	
	private void DelayReplay()
	{
		Application.LoadLevel(0);
	}
}
