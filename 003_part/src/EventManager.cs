using System.Collections;
using UnityEngine;
using SpaceSports.Data.Entities.Output.Account;


/// <summary>
/// This is a static wrapper for sending events through the service manager
/// </summary>
public class EventManager : MonoBehaviour {

    /// <summary>
    /// Wraps Service's manager to send events for remote logging
    /// </summary>
    /// <param name="data">
    /// The hashtable object data contains two variables
    /// 1. Event to send
    /// 2. Screen is the screen where the event actually occured
    /// </param>
    public static void SendEvent(Hashtable data)
    {
        SSEvent eve = new SSEvent();

        // A missing key leaves that field unset; present values go through ToString, so a null
        // value throws.
        if (data.ContainsKey("eventname"))
            eve.EventName = data["eventname"].ToString();

        if (data.ContainsKey("screen"))
            eve.ScreenName = data["screen"].ToString();


        ServiceManager.SendEvent(eve);
    }

    public static void SendEvent(SSEvent eve , object val)
    {    

        // TriggerCount is the stored count for this event name plus one; a name never stored gives
        // 1.
        int i = PlayerPrefs.GetInt(eve.EventName, 0);
        ++i;
        eve.TriggerCount = i;
        eve.Value = val.ToString();

        ServiceManager.SendEvent(eve);
    }

    public static void SendEvent(SSEvent eve)
    {
        int i = PlayerPrefs.GetInt(eve.EventName, 0);
        ++i;
        eve.TriggerCount = i;

        ServiceManager.SendEvent(eve);
    }

    /// <summary>
    /// Sending raw string data
    /// </summary>
    /// <param name="EveName">Event Name</param>
    /// <param name="ScreenName">Screen Name</param>
    public static void SendEvent(string EveName , string ScreenName)
    {
        SSEvent eve = new SSEvent();
        // Needs a current avatar. Its rank is sent as AvatarLevel, along with seconds since app
        // start.
        SpaceSports.Data.Entities.Output.Account.Avatar Ava = ServiceManager.GetCurrentAvatar();
        eve.EventName = EveName;
        eve.ScreenName = ScreenName;
        eve.AvatarLevel = Ava.RankID;
        eve.ApplicationTimeFromStartUp = Time.realtimeSinceStartup;

        ServiceManager.SendEvent(eve);
    }

    public static void SendEvent(string EveName, string ScreenName , object val)
    {
        SSEvent eve = new SSEvent();
        SpaceSports.Data.Entities.Output.Account.Avatar Ava = ServiceManager.GetCurrentAvatar();
        eve.EventName = EveName;
        eve.ScreenName = ScreenName;
        eve.AvatarLevel = Ava.RankID;
        eve.ApplicationTimeFromStartUp = Time.realtimeSinceStartup;
        // val must be non-null, since ToString is called on it.
        eve.Value = val.ToString();

        ServiceManager.SendEvent(eve);
    }
}
