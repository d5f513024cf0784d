/*
 * Grants a once-per-UTC-day reward from a JSON table. Start loads the table from the text asset
 * and registers the instance. CheckDailyBonus, a static entry point that reads that instance,
 * moves a PlayerPrefs day counter forward, lights the matching day graphics and applies that day's
 * rewards. isNewDay both tests and records today's date, so each calendar day yields at most one
 * bonus. Every static member reads _Instance, so Init must have run first.
 */
using System;
using System.Text;
using UnityEngine;
using JsonFx.Json;



public class DailyBonusManager : MonoBehaviour
{    
    private static DailyBonusManager _Instance;

    public TextAsset File;    
    public SpriteText[] TxtMessages;
    public GameObject[] DayHighlights;
    public GameObject[] DayGraphic;
    public UIPanelManager PanelMgr;
    public Texture2D[] BonusTextures;

    public GameObject BonusIcon;
    public SpriteText TxtBonusCount;

    //Data 
    public DailyBonusData _data;

    /// <summary>
    /// Returns true if the player was given a bonus
    /// </summary>
    /// <returns></returns>
    public static bool CheckDailyBonus()
    {
        // On the very first call the counter is set to 0 and today is recorded, so no bonus is
        // given until the next UTC day.
        if (!PlayerPrefs.HasKey("SSBonusDay"))
        {
            PlayerPrefs.SetInt("SSBonusDay", 0);
            System.DateTime data = System.DateTime.Now.ToUniversalTime();
            PlayerPrefs.SetString("SSBonusPrevDay", data.ToString("MM-dd-yyyy"));
            return false;
        }


        int day = PlayerPrefs.GetInt("SSBonusDay", 0);

        if (_Instance.isNewDay())
        {
            ++day;
            // The day counter wraps past DayReset: with DayReset 7, day 7 becomes 8 and then 1.
            if (day > _Instance._data.DayReset) day = 1;
            

            PlayerPrefs.SetInt("SSBonusDay", day);
            DailyBonusParams param = GetTodaysBonus(day);

            int k = 0;

            //Toggle Graphics
            for (k = 0; k < _Instance.DayGraphic.Length; k++)
            {
                // For day 3, only DayGraphic[2] is shown, while DayHighlights 0 to 2 are all lit.
                if (k == day-1)
                    _Instance.DayGraphic[k].SetActive(true);
                else
                    _Instance.DayGraphic[k].SetActive(false);
            }

            ////Toggle Highlights
            for (k = 0; k < _Instance.DayHighlights.Length; k++)
            {                
                if (k <= day-1)                
                    _Instance.DayHighlights[k].SetActive(true);
                else
                    _Instance.DayHighlights[k].SetActive(false);
            }
            // A day with no table entry still stores the new day and updates the graphics, but
            // shows no panel.
            if (param == null) return false;

            // Each positive reward is granted, but the count text and icon end up showing the last
            // one, in the order iceball, speed, Zoin; BonusTextures needs at least three entries.
            _Instance.TxtBonusCount.Text = string.Empty;

            //Add Money to players data
            if (param.IceballBonus > 0)
            {
                _Instance.TxtBonusCount.Text = "x"+param.IceballBonus;
                _Instance.BonusIcon.renderer.material.mainTexture = _Instance.BonusTextures[1];
                int snow = PlayerPrefs.GetInt("Item_Iceball", 0);
                PlayerPrefs.SetInt("Item_Iceball",snow + param.IceballBonus);
            }
            if (param.SpeedBonus > 0)
            {
                _Instance.TxtBonusCount.Text = "x"+param.SpeedBonus;
                _Instance.BonusIcon.renderer.material.mainTexture = _Instance.BonusTextures[0];
                int snow = PlayerPrefs.GetInt("speedTD", 0);
                PlayerPrefs.SetInt("speedTD", snow + param.SpeedBonus);
            }
            if (param.ZoinBonus > 0)
            {
                _Instance.TxtBonusCount.Text = string.Empty + param.ZoinBonus;
                _Instance.BonusIcon.renderer.material.mainTexture = _Instance.BonusTextures[2];
                ServiceManager.UpdateCoins(param.ZoinBonus);
            }

            _Instance.PanelMgr.BringIn("Panel Bonus");
            return true;
        }
        else
        {
            return false;
        }
    }

    public static DailyBonusParams GetTodaysBonus(int day = -1)
    {
        int refDay = day;
        // -1 means the stored day is used.
        if (day == -1)
        {
             refDay = PlayerPrefs.GetInt("SSBonusDay", 0);
        }

        // Returns the first entry whose Day matches, or null when none does.
        for (int i = 0; i < _Instance._data.Bonuses.Length; i++)
        {
            if (_Instance._data.Bonuses[i].Day == refDay)
                return _Instance._data.Bonuses[i];
        }

        return null;
    }

    void Start()
    {
        Init();
    }
    bool isNewDay()
    {
    
        System.DateTime data = System.DateTime.Now.ToUniversalTime();
        string lastvisit = PlayerPrefs.GetString("SSBonusPrevDay", string.Empty);

        // Writing the new date here means a second call on the same day returns false.
        if (lastvisit != data.ToString("MM-dd-yyyy"))
        {
            PlayerPrefs.SetString("SSBonusPrevDay", data.ToString("MM-dd-yyyy"));
            return true;
        }
        return false ;
    }
    void Init()
    {
        _Instance = this;
        if (File == null)
        {
            Debug.LogError("DailyBonusManager: Text file not set!");
        }
        _data = JsonReader.Deserialize<DailyBonusData>(File.text);

        //Init Text
        for (int i = 0; i < _Instance._data.Bonuses.Length; i++)
        {
            // TxtMessages needs at least as many entries as Bonuses, matched by index.
            TxtMessages[i].Text = _Instance._data.Bonuses[i].Message;
        }

    }

  


      /// <summary>
      /// Data container for each daily bonus
      /// </summary>
    public class DailyBonusParams
    {
        public int Day;        
        public string Message;
        public int ZoinBonus;
        public int IceballBonus;
        public int SpeedBonus;
        public int AccuracyBonus;
    }

    public class DailyBonusData
    {
        /// <summary>
        /// Highest day number before the counter goes back to 1.
        /// </summary>
        public int DayReset;
        public DailyBonusParams[] Bonuses;
    }
}
