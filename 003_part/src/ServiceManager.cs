using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using JsonFx.Json;
using SpaceSports.Data.Entities.Output.Account;

/// <summary>
/// The game's client of its web service. A request goes to the service at once and its answer comes
/// back on the next frame through the events below, as a network answer would arrive. The logged-in
/// account, its coins, the catalog, the ranks and the name banks are kept here, so the getters answer
/// at once.
/// </summary>
public static class ServiceManager
{
    public delegate void GetCompetitionSuccess(SSCompetition comp);
    public delegate void GetCompetitionResultsSuccess(SSCompetitionResults[] data);

    public class NameSlot
    {
        public string Value;
    }

    public class Rank
    {
        public int ID;
    }

    /// <summary>
    /// The device user id the account is logged in with.
    /// </summary>
    public static string UserID;

    /// <summary>
    /// Index of the current avatar in the account's avatars; login sets it to 0.
    /// </summary>
    public static int CurrentAvatar;

    /// <summary>
    /// True when the game runs against the staging service; a setting, false unless set.
    /// </summary>
    public static bool DevMode;

    public static event GetCompetitionSuccess OnCompetitionSuccess;
    public static event GetCompetitionResultsSuccess OnCompetitionResultsSuccess;
    public static event Action<SSItem[]> OnGetCatalogSuccess;
    public static event Action<SSItem[]> OnGetLockerSuccess;
    public static event Action<Account, int> OnGetUserSuccess;
    public static event Action<Account, int> OnCreateAvatarSuccess;
    public static event Action<Account, int> OnDeleteAvatarSuccess;
    public static event Action<string[]> OnGetNamesSuccess;
    public static event Action<SpaceSports.Data.Entities.Output.Account.Avatar> OnUpdateAvatarSuccess;
    public static event Action<int> OnUpdateZazaSuccess;
    public static event Action<int> OnUpdateCoinsSuccess;
    public static event Action<SSHighscoreEntry[]> OnGetCompHighscoresSuccess;
    public static event Action<SSHighscoreEntry[]> OnGetHighscoresSuccess;
    public static event Action<string> OnGetHighscoresFail;
    public static event Action<int> OnUnableToConnect;
    public static event Action<string, string> OnGetVersionSuccess;

    private static Account account;
    private static int coins;
    private static SSItem[] catalog;
    private static Rank[] ranks;
    private static NameSlot[] maleNames;
    private static NameSlot[] femaleNames;

    // Answers waiting for their frame, each with the frame its request was made in.
    private static List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
    private static Pump pump;

    /// <summary>
    /// Raises the answers on the frame after their requests. It lives on a hidden object kept across
    /// level loads.
    /// </summary>
    private class Pump : MonoBehaviour
    {
        void Update()
        {
            // Each answer is taken off before it is raised: a handler that throws loses only its own
            // answer, and the others come on the next frame.
            while (answers.Count > 0 && answers[0].Key < Time.frameCount)
            {
                Action answer = answers[0].Value;
                answers.RemoveAt(0);
                answer();
            }
        }
    }

    private static void Answer(Action answer)
    {
        if (!pump)
        {
            // A missing pump means a fresh start: answers of an earlier run are dropped.
            answers.Clear();
            GameObject go = new GameObject("ServiceManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<Pump>();
        }
        answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    private class Login
    {
        public Account Account;
        public int Coins;
    }

    private static NameSlot[] Slots(string[] names)
    {
        NameSlot[] slots = new NameSlot[names.Length];
        for (int i = 0; i < names.Length; ++i)
        {
            slots[i] = new NameSlot();
            slots[i].Value = names[i];
        }
        return slots;
    }

    /// <summary>
    /// Forgets the session, the answers on their way and every subscriber, as a fresh start of the
    /// game does. For a host that starts the game again in the same process (the tests).
    /// </summary>
    public static void Reset()
    {
        UserID = null;
        CurrentAvatar = 0;
        DevMode = false;
        account = null;
        coins = 0;
        catalog = null;
        ranks = null;
        maleNames = femaleNames = null;
        answers.Clear();
        if (pump)
            UnityEngine.Object.Destroy(pump.gameObject);
        pump = null;
        OnCompetitionSuccess = null;
        OnCompetitionResultsSuccess = null;
        OnGetCatalogSuccess = OnGetLockerSuccess = null;
        OnGetUserSuccess = OnCreateAvatarSuccess = OnDeleteAvatarSuccess = null;
        OnGetNamesSuccess = null;
        OnUpdateAvatarSuccess = null;
        OnUpdateZazaSuccess = OnUpdateCoinsSuccess = null;
        OnGetCompHighscoresSuccess = OnGetHighscoresSuccess = null;
        OnGetHighscoresFail = null;
        OnUnableToConnect = null;
        OnGetVersionSuccess = null;
    }

    /// <summary>
    /// Logs in with UserID and loads the catalog, ranks and name banks: OnGetUserSuccess, then
    /// OnGetCatalogSuccess. Without a user id the service refuses: OnUnableToConnect(0).
    /// </summary>
    public static void StartSpaceSports()
    {
        string user;
        try
        {
            user = GameServer.GetUser(UserID);
        }
        catch (ArgumentException)
        {
            Answer(() => { if (OnUnableToConnect != null) OnUnableToConnect(0); });
            return;
        }
        string items = GameServer.GetCatalog();
        string rankList = GameServer.GetRanks();
        string male = GameServer.GetNames("male");
        string female = GameServer.GetNames("female");
        Answer(() =>
        {
            Login login = JsonReader.Deserialize<Login>(user);
            account = login.Account;
            coins = login.Coins;
            CurrentAvatar = 0;
            catalog = JsonReader.Deserialize<SSItem[]>(items);
            ranks = JsonReader.Deserialize<Rank[]>(rankList);
            maleNames = Slots(JsonReader.Deserialize<string[]>(male));
            femaleNames = Slots(JsonReader.Deserialize<string[]>(female));
            if (OnGetUserSuccess != null) OnGetUserSuccess(account, account.Avatars.Count);
            if (OnGetCatalogSuccess != null) OnGetCatalogSuccess(catalog);
        });
    }

    /// <summary>
    /// Counts a session of the logged-in account on the service.
    /// </summary>
    public static void StartSession()
    {
        if (account != null)
            GameServer.StartSession(account.ID);
    }

    /// <summary>
    /// The service's version of the game as JSON text, e.g. "5.0" with its quotes, and the address to
    /// update from: OnGetVersionSuccess. The service has one version for every app.
    /// </summary>
    public static void CheckVersion(string app)
    {
        string url;
        string version = GameServer.GetVersion(out url);
        Answer(() => { if (OnGetVersionSuccess != null) OnGetVersionSuccess(version, url); });
    }

    public static Account GetAccount()
    {
        return account;
    }

    public static int GetAvatarCount()
    {
        return account == null ? 0 : account.Avatars.Count;
    }

    /// <summary>
    /// The live avatar at CurrentAvatar (changes to it are saved by UpdateAvatar), or null before
    /// login.
    /// </summary>
    public static SpaceSports.Data.Entities.Output.Account.Avatar GetCurrentAvatar()
    {
        if (account == null || CurrentAvatar < 0 || CurrentAvatar >= account.Avatars.Count)
            return null;
        return account.Avatars[CurrentAvatar];
    }

    /// <summary>
    /// Puts the avatar in the current avatar's place.
    /// </summary>
    public static void SetCurrentAvatar(SpaceSports.Data.Entities.Output.Account.Avatar a)
    {
        if (GetCurrentAvatar() != null)
            account.Avatars[CurrentAvatar] = a;
    }

    public static int GetCurrentAvatarGender()
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        return a == null ? 0 : a.GenderID;
    }

    public static string GetCurrentAvatarName()
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        return a == null ? string.Empty : a.Name;
    }

    /// <summary>
    /// The account's avatar with this ID, or null when the account does not own it.
    /// </summary>
    public static SpaceSports.Data.Entities.Output.Account.Avatar AccountOwnsAvatar(long avatarID)
    {
        if (account == null)
            return null;
        return account.Avatars.Find(a => a.ID == avatarID);
    }

    /// <summary>
    /// An independent copy: nothing done to the copy, its stats included, changes the original.
    /// </summary>
    public static SpaceSports.Data.Entities.Output.Account.Avatar CloneAvatar(SpaceSports.Data.Entities.Output.Account.Avatar a)
    {
        SpaceSports.Data.Entities.Output.Account.Avatar copy = Copy(a);
        copy.AttributeMatrix = Copy(a.AttributeMatrix);
        return copy;
    }

    private static T Copy<T>(T source) where T : new()
    {
        T copy = new T();
        foreach (FieldInfo field in typeof(T).GetFields())
            field.SetValue(copy, field.GetValue(source));
        return copy;
    }

    /// <summary>
    /// A new avatar, named from the name bank when the name is empty: OnCreateAvatarSuccess with the
    /// account and its avatar count, the new avatar last.
    /// </summary>
    public static void CreateAvatar(string name)
    {
        string avatar = GameServer.CreateAvatar(account.ID, name);
        Answer(() =>
        {
            account.Avatars.Add(JsonReader.Deserialize<SpaceSports.Data.Entities.Output.Account.Avatar>(avatar));
            if (OnCreateAvatarSuccess != null) OnCreateAvatarSuccess(account, account.Avatars.Count);
        });
    }

    public static void DeleteAvatar(long avatarID)
    {
        GameServer.DeleteAvatar(account.ID, avatarID);
        Answer(() =>
        {
            account.Avatars.RemoveAll(a => a.ID == avatarID);
            if (OnDeleteAvatarSuccess != null) OnDeleteAvatarSuccess(account, account.Avatars.Count);
        });
    }

    /// <summary>
    /// Disables the current avatar on the service; it is gone from the account from the next login.
    /// </summary>
    public static void DisableAvatar()
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        if (a != null)
            GameServer.DisableAvatar(a.ID);
    }

    /// <summary>
    /// Saves the current avatar: OnUpdateAvatarSuccess, then OnUpdateZazaSuccess with the saved Zaza
    /// balance.
    /// </summary>
    public static void UpdateAvatar()
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        if (a == null)
            return;
        string saved = GameServer.UpdateAvatar(a);
        Answer(() =>
        {
            SpaceSports.Data.Entities.Output.Account.Avatar ava = JsonReader.Deserialize<SpaceSports.Data.Entities.Output.Account.Avatar>(saved);
            if (OnUpdateAvatarSuccess != null) OnUpdateAvatarSuccess(ava);
            if (OnUpdateZazaSuccess != null) OnUpdateZazaSuccess(ava.ZazaDollars);
        });
    }

    public static int GetCoins()
    {
        return coins;
    }

    /// <summary>
    /// Adds the delta (negative to spend) to the balance at once; the service's new balance comes
    /// with OnUpdateCoinsSuccess. Before login only the balance kept here changes.
    /// </summary>
    public static void UpdateCoins(int delta)
    {
        coins += delta;
        int balance = account == null ? coins : GameServer.UpdateCoins(account.ID, delta);
        Answer(() => { if (OnUpdateCoinsSuccess != null) OnUpdateCoinsSuccess(balance); });
    }

    /// <summary>
    /// The current avatar's Zaza balance.
    /// </summary>
    public static int GetZaza()
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        return a == null ? 0 : a.ZazaDollars;
    }

    /// <summary>
    /// The catalog, or null before login.
    /// </summary>
    public static SSItem[] GetCatalog()
    {
        return catalog;
    }

    /// <summary>
    /// Index in GetCatalog() of the item with this ID, -1 when absent.
    /// </summary>
    public static int GetItemIndex(string itemID)
    {
        if (catalog == null)
            return -1;
        return Array.FindIndex(catalog, item => item.ItemID.ToString() == itemID);
    }

    public static SSItem GetItem(string itemID)
    {
        int i = GetItemIndex(itemID);
        return i < 0 ? null : catalog[i];
    }

    public static SSItem GetItemByName(string itemName)
    {
        return catalog == null ? null : Array.Find(catalog, item => item.ItemName == itemName);
    }

    /// <summary>
    /// The item's stats by name ("Power", "Speed", "Skill", "Endurance"); only the stats it has.
    /// </summary>
    public static Dictionary<string, decimal> GetItemStats(SSItem item)
    {
        Dictionary<string, decimal> stats = new Dictionary<string, decimal>();
        foreach (SpaceSports.Data.Entities.Output.System.Attribute att in item.Attributes)
            stats[att.Name] = att.Value;
        return stats;
    }

    /// <summary>
    /// Equips the item on the avatar in its type's slot.
    /// </summary>
    public static void ItemToAvatar(long itemID, long avatarID, int itemTypeID)
    {
        GameServer.ItemToAvatar(itemID, avatarID, itemTypeID);
    }

    /// <summary>
    /// Takes off the avatar's item of this type: 1 shirts, 2 bottoms, 3 shoes, 4 accessories.
    /// </summary>
    public static void RemoveItemType(long itemTypeID, long avatarID)
    {
        GameServer.RemoveItemType(itemTypeID, avatarID);
    }

    /// <summary>
    /// Puts a bought item in the current avatar's locker.
    /// </summary>
    public static void ItemToLocker(long itemID)
    {
        SpaceSports.Data.Entities.Output.Account.Avatar a = GetCurrentAvatar();
        if (a != null)
            GameServer.ItemToLocker(a.ID, itemID);
    }

    /// <summary>
    /// The items in the avatar's locker: OnGetLockerSuccess.
    /// </summary>
    public static void UpdateLocker(long avatarID)
    {
        string items = GameServer.GetLocker(avatarID);
        Answer(() => { if (OnGetLockerSuccess != null) OnGetLockerSuccess(JsonReader.Deserialize<SSItem[]>(items)); });
    }

    /// <summary>
    /// Ranks from the lowest up.
    /// </summary>
    public static Rank[] GetRanks()
    {
        return ranks;
    }

    public static NameSlot[] GetMaleNames()
    {
        return maleNames;
    }

    public static NameSlot[] GetFemaleNames()
    {
        return femaleNames;
    }

    /// <summary>
    /// Loads the name bank of "male" or "female" again: OnGetNamesSuccess with its names.
    /// </summary>
    public static void UpdateNameBank(string gender)
    {
        string names = GameServer.GetNames(gender);
        Answer(() =>
        {
            string[] list = JsonReader.Deserialize<string[]>(names);
            if (gender == "female")
                femaleNames = Slots(list);
            else
                maleNames = Slots(list);
            if (OnGetNamesSuccess != null) OnGetNamesSuccess(list);
        });
    }

    /// <summary>
    /// The high scores of a level (2 goal-keeper game, 3 runner game) for "today", "week" or
    /// "alltime", best first: OnGetHighscoresSuccess, or OnGetHighscoresFail when the service
    /// refuses. Scores are pulled by date, the only pull type.
    /// </summary>
    public static void GetScore(string period, SSCompetitionPullType pullType, int levelID)
    {
        string scores;
        try
        {
            scores = GameServer.GetHighscores(period, levelID);
        }
        catch (ArgumentException e)
        {
            string error = e.Message;
            Answer(() => { if (OnGetHighscoresFail != null) OnGetHighscoresFail(error); });
            return;
        }
        Answer(() => { if (OnGetHighscoresSuccess != null) OnGetHighscoresSuccess(JsonReader.Deserialize<SSHighscoreEntry[]>(scores)); });
    }

    /// <summary>
    /// The current competition (null when there is none): OnCompetitionSuccess, then its leaderboard
    /// through OnGetCompHighscoresSuccess.
    /// </summary>
    public static void GetCompetition()
    {
        string comp = GameServer.GetCompetition();
        string board = GameServer.GetCompetitionHighscores();
        Answer(() =>
        {
            if (OnCompetitionSuccess != null) OnCompetitionSuccess(JsonReader.Deserialize<SSCompetition>(comp));
            if (OnGetCompHighscoresSuccess != null) OnGetCompHighscoresSuccess(JsonReader.Deserialize<SSHighscoreEntry[]>(board));
        });
    }

    /// <summary>
    /// The competition's winners, none until it is over: OnCompetitionResultsSuccess.
    /// </summary>
    public static void GetCompetitionResults(long competitionID)
    {
        string results = GameServer.GetCompetitionResults(competitionID);
        Answer(() => { if (OnCompetitionResultsSuccess != null) OnCompetitionResultsSuccess(JsonReader.Deserialize<SSCompetitionResults[]>(results)); });
    }

    /// <summary>
    /// Records the event with the service and keeps its TriggerCount under its name in PlayerPrefs,
    /// where EventManager counts on from.
    /// </summary>
    public static void SendEvent(SSEvent e)
    {
        GameServer.SendEvent(e);
        if (e.EventName != null)
            PlayerPrefs.SetInt(e.EventName, e.TriggerCount);
    }

    public static bool IsDevMode()
    {
        return DevMode;
    }
}
