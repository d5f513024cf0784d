/*
 * Tracks the current competition from ServiceManager, counts down to its end date once a second,
 * and when the time runs out asks for the results and shows whether the player's account owns a
 * winning avatar. Init subscribes OnGetCompetition. OnGetCompetition parses the end date and
 * starts the countdown. CountDown calls CompetitionOver at zero, which subscribes
 * OnGetHighscoresSuccess and requests results for the static CompetitionID. The four Cur fields
 * are shared by the countdown, CheckReminder and the cheat, and reminder popups are throttled
 * through PlayerPrefs keys prefixed with the competition name.
 */
using UnityEngine;
using System;
using SpaceSports.Data.Entities.Output.Account;
using SpaceSports.Data.Entities;

public class CompetitionManager : MonoBehaviour
{
    /// <summary>
    /// Used to make sure CompetitionManager would run once
    /// without this it would run everytime the game returns from back ground
    /// </summary>
    static bool InitRun = false;

    private SSCompetition Data;  //Holds current competition data    
    //[Default Properties]------------------------       
    
    //Countdown placeholder
    public SpriteText Description;   
    public SpriteText DaysText;    
    public SpriteText HoursText;    
    public SpriteText MinText;    
    public SpriteText SecText;
    public SpriteText DaysText2;
    public SpriteText HoursText2;
    public SpriteText MinText2;
    public SpriteText SecText2;

    private int CurDays = 0;
    private int CurHours = 0;
    private int CurMin = 0;
    private int CurSec = 0;
    public SpriteText CompHeader;
    public SpriteText CompSubHeader;
    public SpriteText CompInfo;
    
    public GameObject CompRedeemBtn;
    public GameObject CompGearBtn;
    /// <summary>
    /// Static, so CompetitionOver requests results for the ID stored by the last OnGetCompetition
    /// call, whichever instance made it.
    /// </summary>
    public static long CompetitionID;
    private string RedeemURL = string.Empty;

    public static CompetitionManager _Instance = null;

    public void OnDisableCallback()
    {
        // Delegate removal matches by target and method, so building a new delegate here still
        // removes the subscription that Init added.
        ServiceManager.OnCompetitionSuccess -= new ServiceManager.GetCompetitionSuccess(OnGetCompetition);
    }

    void OnDestroy()
    {
        OnDisableCallback();
        ServiceManager.OnCompetitionResultsSuccess -= new ServiceManager.GetCompetitionResultsSuccess(OnGetHighscoresSuccess);
    }

    /// <summary>
    /// Please call this manually before invoking any parts of this script
    /// </summary>
    public void Init()
    {        
        //Destroy singleton if already exists
        if (_Instance != null)
        {
            // If an instance already exists, it is unsubscribed and destroyed, _Instance is
            // cleared and this call returns without subscribing; only a later Init call on an
            // instance then registers it.
            _Instance.OnDisableCallback();
            GameObject.Destroy(_Instance);
            _Instance = null;
            return;
        }

        //Add callbacks only once
        ServiceManager.OnCompetitionSuccess += new ServiceManager.GetCompetitionSuccess(OnGetCompetition);

        //Set singleton
        _Instance = this;
    }

    /// <summary>
    /// automatically called when scene with menu manager is loaded
    /// </summary>
    void Start()
    {
        Init();
    }

    public void CheckReminder()
    {
        // InitRun is static and is set before the time check below, so at most one reminder
        // decision is made per application run, and only after competition data has been stored.
        if (InitRun || Data == null)
            return;
        Debug.Log("Check Reminder");
        InitRun = true;      
        // Returns when days are zero or less, or when hours, minutes and seconds are all zero or
        // less; for example, 0 days 5 hours and 2 days 0h 0m 0s both show nothing.
        if (CurDays <= 0 || ((CurHours <= 0 ) && ( CurMin <= 0 ) && ( CurSec <= 0)))
            return;

        // The first-time popup is keyed per competition name, so a new competition shows it again.
        if (PlayerPrefs.GetInt(this.Data.Name + "FIRSTTIME", 0) == 0)
        {
            MenuManager.GetInstace().PopMgr.BringIn("Comp First");
            PlayerPrefs.SetInt(this.Data.Name + "FIRSTTIME", 1);
            
        }
        else if (this.CurDays == 7)
        {
            // show one time messaget
            MenuManager.GetInstace().PopMgr.BringIn("Comp Reminder");            
            // DismissHelper is called by name through Invoke, so renaming it stops the automatic
            // dismissal after six seconds.
            this.Invoke("DismissHelper", 6.0f);
        }
        else if (CurDays > 0 || CurHours > 0 || CurMin > 0 || CurSec > 0)
        {
            // Counts runs per competition: a stored 2 becomes 3, so the reminder shows and 0 is
            // saved, which brings the popup up on every third run outside the first-time and
            // seven-day cases.
            int num = PlayerPrefs.GetInt(Data.Name + "RUNS", 0);
            num += 1;
            if (num >= 3)
            {
                MenuManager.GetInstace().PopMgr.BringIn("Comp Reminder");                
                num = 0;
                this.Invoke("DismissHelper", 6.0f);
            }
            PlayerPrefs.SetInt(Data.Name + "RUNS", num);
        }        
    }

    void DismissHelper()
    {
        MenuManager.GetInstace().PopMgr.Dismiss();
    }
    
    void StartCountDown(int days, int hours, int min, int sec)
    {
        CurDays = days;
        CurHours = hours;
        CurMin = min;
        CurSec = sec;
        // First tick after 1 second, then every second until CompetitionOver cancels it; new data
        // restarts it.
        CancelInvoke("CountDown");
        InvokeRepeating("CountDown", 1f, 1f);
    }

    public void CountDown()
    {
        // Borrows down the units: 1d 0h 0m 0s becomes 0d 23h 59m 59s after one tick.
        --CurSec;
        if (CurSec < 0)
        {
            CurSec = 59;
            --CurMin;
        }
        if (CurMin < 0)
        {
            CurMin = 59;
            --CurHours;
        }
        if (CurHours < 0)
        {
            CurHours = 23;
            --CurDays;
        }                    
        // Ends the competition once days go negative or everything reaches zero, then zeroes the
        // fields so the display stays at 0.
        if (CurDays < 0 || (CurDays == 0 && CurHours <= 0 && CurMin <= 0 && CurSec <= 0))
                {
                    CompetitionOver();
                    CurSec = 0;
                    CurDays = 0;
                    CurMin = 0;
                    CurHours = 0;
                }
        UpdateCountdownText();
    }

    void UpdateCountdownText()
    {
    }

    /// <summary>
    /// Callback for when a competition is over
    /// </summary>
    void CompetitionOver()
    {
        Debug.Log("CompetitionOver");
        this.CancelInvoke("CountDown");
        // Subscribed here once; OnGetHighscoresSuccess removes it only when results are non-empty.
        ServiceManager.OnCompetitionResultsSuccess -= new ServiceManager.GetCompetitionResultsSuccess(OnGetHighscoresSuccess);
        ServiceManager.OnCompetitionResultsSuccess +=new ServiceManager.GetCompetitionResultsSuccess(OnGetHighscoresSuccess);
        ServiceManager.GetCompetitionResults(CompetitionManager.CompetitionID);
    }

    /// <summary>
    /// Called on initial get competition completion
    /// </summary>
    /// <param name="comp"></param>
    public void OnGetCompetition(SSCompetition comp)
    {
        Description.Text = string.Empty;
        // A null competition clears Data, so CheckReminder does nothing.
        if (comp == null)
        {
            Data = null;
            return;
        }       
        CompetitionManager.CompetitionID = comp.ID;
        Description.Text = comp.Description;
        Data = comp;

        // EndDate is read as yyyy-MM-ddTHH:mm:ss: split at 'T', then the date part at '-' into
        // year, month and day, and the time part at ':' into hour, minute and second.
        String[] strArray = comp.EndDate.Split("T"[0]);
        String[] strArray2 = strArray[0].Split("-"[0]);
        String[] strArray3 = strArray[1].Split(":"[0]);
        
        String[] strArray4 = System.DateTime.Now.ToString("MM-dd-yyyy-hh-mm-ss").Split("-"[0]);
        int[] num = new int[6];
        int[] num2 = new int[6];
        num[0] = int.Parse(strArray4[0]);
        num[1] = int.Parse(strArray4[1]);
        num[2] = int.Parse(strArray4[2]);
        num[3] = int.Parse(strArray4[3]);
        num[4] = int.Parse(strArray4[4]);
        num[5] = int.Parse(strArray4[5]);
        num2[0] = int.Parse(strArray2[0]);
        num2[1] = int.Parse(strArray2[1]);
        num2[2] = int.Parse(strArray2[2]);
        num2[3] = int.Parse(strArray3[0]);
        num2[4] = int.Parse(strArray3[1]);
        num2[5] = int.Parse(strArray3[2]);

        DateTime dt = new DateTime(num2[0], num2[1], num2[2], num2[3], num2[4], num2[5]);
        // The cast truncates TotalDays, and Hours, Minutes and Seconds are the leftover parts; for
        // example, 2.5 days gives 2, 12, 0, 0. A past end date gives negative parts, so the first
        // tick pushes CurDays below zero and ends the competition.
        TimeSpan ts = (dt - System.DateTime.Now);
        this.StartCountDown((int)ts.TotalDays, ts.Hours, ts.Minutes, ts.Seconds);
        UpdateChamps();
    }

    public static void UpdateChamps()
    {
                
    }

    /// <summary>
    /// Cheat for ending the competition before the endtime
    /// </summary>
    void Cheat_EndComp()
    {
        // With ten seconds left, CountDown ends the competition on its tenth tick, provided it is
        // already repeating.
        CurDays = 0;
        CurHours = 0;
        CurMin = 0;
        CurSec = 10;
    }
    
    void Cheat_LoadTD()
    {
        Application.LoadLevel("TrunkerDunker");
    }

    /// <summary>
    /// Gets called when a competition winners have been retrieved
    /// </summary>
    /// <param name="data"></param>
    public void OnGetHighscoresSuccess(SSCompetitionResults[] data)
    {
        // An empty result leaves the subscription in place, so a later results event is still
        // handled.
        if (data.Length == 0)
            return;

        Debug.Log("Comp Winner : " + data[0].AvatarName);

        ServiceManager.OnCompetitionResultsSuccess -= new ServiceManager.GetCompetitionResultsSuccess(OnGetHighscoresSuccess);
        Int64 accountID = ServiceManager.GetAccount().ID;
        SpaceSports.Data.Entities.Output.Account.Avatar retAva = null;

        // The output popup opens before win or loss is decided; the handlers below only fill it
        // in.
        MenuManager.GetInstace().PopMgr.BringIn("Comp Output");               

        // data[0] supplies the winner name and redeem URL, while the loop counts as a win if the
        // account owns any avatar in the list.
        for (int i = 0; i < data.Length; ++i)
        {
            retAva = ServiceManager.AccountOwnsAvatar(data[i].AvatarID);
            if (retAva != null)
            {
                OnCurrentUserWin(data[0].AvatarName);
                this.RedeemURL = data[0].RedeemURL;
                return;
            }
        }

        OnCurrentUserLose(data[0].AvatarName);
    }

    /// <summary>
    /// Called when user won the competition
    /// </summary>
    public void OnCurrentUserWin(string Winnername)
    {
        Debug.Log("OnCurrentUserWin");
        CompHeader.Text = Winnername;
        // Only the gear button is hidden here, and only the redeem button on a loss; neither
        // method turns a button back on.
        CompGearBtn.SetActive(false);
    }

    /// <summary>
    /// Called when user lost the competition
    /// </summary>
    public void OnCurrentUserLose(string Winnername)
    {
        Debug.Log("OnCurrentUserLose");
        CompHeader.Text = Winnername;
        CompRedeemBtn.SetActive(false);
    }

    /// <summary>
    /// Calls Terms and condition Page
    /// </summary>
    public void OpenTC()
    {
        Application.OpenURL("http://www.game-portal.example/Home/Prizes");
    }

    /// <summary>
    /// Calls Redeem Page
    /// </summary>
    public void RedeemAward()
    {
        // RedeemURL stays empty unless a win has stored one.
        Application.OpenURL(this.RedeemURL);
    }


}
