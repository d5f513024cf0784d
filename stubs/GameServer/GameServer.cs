// Stand-in for the game's back-end web service, in process. It holds the accounts by device user id
// (avatars, coins, equipped items, lockers), the catalog, ranks, name banks, high scores, the current
// competition with its leaderboard and results, the version and the events it receives. It starts from
// the seed data beside this file (server.json, catalog.json) and starts again with every Engine.Reset.
// Answers are JSON text, as the service sends them; a refused request throws ArgumentException.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class GameServer
{
    public const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

    /// <summary>
    /// Everything the server holds: the seed data with its dates made absolute, then "Accounts" and
    /// "Events" as requests come in. Tests read and change the records here.
    /// </summary>
    public static JObject Data { get; private set; }

    static GameServer()
    {
        Engine.ResetParts += Load;
        Load();
    }

    static void Load()
    {
        Data = (JObject)Seed("server.json");
        JArray catalog = (JArray)Seed("catalog.json");
        // A non-suit item has an empty Suit, never a missing one.
        foreach (JObject item in catalog)
            if (item["Suit"] == null) item["Suit"] = "";
        Data["Catalog"] = catalog;
        // Seed dates are relative to now: high scores some days ago, the competition's end some days on.
        DateTime now = DateTime.Now;
        foreach (JObject entry in Data["Highscores"])
            entry["Date"] = now.AddDays(-(double)entry["DaysAgo"]).ToString(DateFormat);
        JObject comp = Data["Competition"] as JObject;
        if (comp != null)
            comp["EndDate"] = now.AddDays((double)comp["EndsInDays"]).ToString(DateFormat);
        Data["Accounts"] = new JArray();
        Data["Events"] = new JArray();
    }

    static JToken Seed(string file)
    {
        using (Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("GameServer." + file))
        using (JsonTextReader reader = new JsonTextReader(new StreamReader(s)) { DateParseHandling = DateParseHandling.None })
            return JToken.ReadFrom(reader);
    }

    static DateTime Date(JToken value) => DateTime.ParseExact((string)value, DateFormat, CultureInfo.InvariantCulture);

    static string Json(object value) => JsonConvert.SerializeObject(value);

    static long NextID()
    {
        long id = (long)Data["NextID"];
        Data["NextID"] = id + 1;
        return id;
    }

    static JObject Account(long accountID) =>
        Data["Accounts"].Cast<JObject>().FirstOrDefault(a => (long)a["ID"] == accountID)
        ?? throw new ArgumentException("Unknown account " + accountID);

    static JObject Avatar(long avatarID) =>
        Data["Accounts"].SelectMany(a => a["Avatars"]).Cast<JObject>().FirstOrDefault(a => (long)a["ID"] == avatarID)
        ?? throw new ArgumentException("Unknown avatar " + avatarID);

    static JObject[] Active(JObject account) =>
        account["Avatars"].Cast<JObject>().Where(a => !(bool)a["Disabled"]).ToArray();

    /// <summary>Highest score first, each with its place as Rank ("1", "2", ...).</summary>
    static string Board(System.Collections.Generic.IEnumerable<JToken> entries)
    {
        JArray board = new JArray(entries.OrderByDescending(e => (int)e["Score"]).Select(e => e.DeepClone()));
        for (int i = 0; i < board.Count; i++)
            board[i]["Rank"] = (i + 1).ToString();
        return board.ToString();
    }

    /// <summary>
    /// Logs in: the account of this user id with its active avatars and its coins. An unknown id gets
    /// a new account with the starting coins, and an account without an active avatar gets a new one.
    /// </summary>
    public static string GetUser(string userID)
    {
        if (string.IsNullOrEmpty(userID))
            throw new ArgumentException("No user id");
        JObject account = Data["Accounts"].Cast<JObject>().FirstOrDefault(a => (string)a["UserID"] == userID);
        if (account == null)
        {
            account = new JObject { ["ID"] = NextID(), ["UserID"] = userID, ["Coins"] = Data["StartCoins"], ["Sessions"] = 0, ["Avatars"] = new JArray() };
            ((JArray)Data["Accounts"]).Add(account);
        }
        if (Active(account).Length == 0)
            AddAvatar(account, null);
        return Json(new { Account = new { ID = (long)account["ID"], Avatars = Active(account) }, Coins = (int)account["Coins"] });
    }

    public static void StartSession(long accountID)
    {
        JObject account = Account(accountID);
        account["Sessions"] = (int)account["Sessions"] + 1;
    }

    static JObject AddAvatar(JObject account, string name)
    {
        JObject avatar = (JObject)Data["NewAvatar"].DeepClone();
        avatar["ID"] = NextID();
        if (string.IsNullOrEmpty(name))
        {
            JArray bank = (JArray)Data["Names"][(int)avatar["GenderID"] == 2 ? "female" : "male"];
            name = (string)bank[(int)((long)avatar["ID"] % bank.Count)];
        }
        avatar["Name"] = name;
        avatar["Disabled"] = false;
        avatar["Items"] = new JObject();
        avatar["Locker"] = new JArray();
        ((JArray)account["Avatars"]).Add(avatar);
        return avatar;
    }

    /// <summary>A new default avatar for the account, named from its name bank when no name is given.</summary>
    public static string CreateAvatar(long accountID, string name) => AddAvatar(Account(accountID), name).ToString();

    public static void DeleteAvatar(long accountID, long avatarID)
    {
        JObject avatar = Account(accountID)["Avatars"].Cast<JObject>().FirstOrDefault(a => (long)a["ID"] == avatarID);
        if (avatar != null)
            avatar.Remove();
    }

    /// <summary>A disabled avatar stays on record but is no longer given with its account.</summary>
    public static void DisableAvatar(long avatarID) => Avatar(avatarID)["Disabled"] = true;

    /// <summary>Saves the avatar's own fields (the one with the same ID) and answers the saved avatar.</summary>
    public static string UpdateAvatar(object avatar)
    {
        JObject sent = JObject.FromObject(avatar);
        JObject stored = Avatar((long)sent["ID"]);
        foreach (JProperty field in sent.Properties())
            stored[field.Name] = field.Value;
        return stored.ToString();
    }

    /// <summary>Adds the delta (negative to spend) to the account's coins and answers the new balance.</summary>
    public static int UpdateCoins(long accountID, int delta)
    {
        JObject account = Account(accountID);
        account["Coins"] = (int)account["Coins"] + delta;
        return (int)account["Coins"];
    }

    /// <summary>Equips the item in its type's slot (1 shirts, 2 bottoms, 3 shoes, 4 accessories).</summary>
    public static void ItemToAvatar(long itemID, long avatarID, int itemTypeID) =>
        Avatar(avatarID)["Items"][itemTypeID.ToString()] = itemID;

    public static void RemoveItemType(long itemTypeID, long avatarID) =>
        ((JObject)Avatar(avatarID)["Items"]).Remove(itemTypeID.ToString());

    public static void ItemToLocker(long avatarID, long itemID)
    {
        JArray locker = (JArray)Avatar(avatarID)["Locker"];
        if (!locker.Any(id => (long)id == itemID))
            locker.Add(itemID);
    }

    /// <summary>The catalog items in the avatar's locker.</summary>
    public static string GetLocker(long avatarID)
    {
        JArray locker = (JArray)Avatar(avatarID)["Locker"];
        return new JArray(Data["Catalog"].Where(item => locker.Any(id => (long)id == (long)item["ItemID"]))).ToString();
    }

    public static string GetCatalog() => Data["Catalog"].ToString();

    /// <summary>Ranks from the lowest up.</summary>
    public static string GetRanks() => Data["Ranks"].ToString();

    /// <summary>The name bank of "male" or "female".</summary>
    public static string GetNames(string gender) => (Data["Names"][gender] ?? new JArray()).ToString();

    /// <summary>
    /// The level's high scores of the period: "today" (entered today), "week" (the last seven days) or
    /// "alltime".
    /// </summary>
    public static string GetHighscores(string period, int levelID)
    {
        DateTime from;
        if (period == "today") from = DateTime.Today;
        else if (period == "week") from = DateTime.Now.AddDays(-7);
        else if (period == "alltime") from = DateTime.MinValue;
        else throw new ArgumentException("Unknown period " + period);
        return Board(Data["Highscores"].Where(e => (int)e["LevelID"] == levelID && Date(e["Date"]) >= from));
    }

    /// <summary>The current competition, or null when there is none.</summary>
    public static string GetCompetition() => Data["Competition"].ToString();

    public static string GetCompetitionHighscores()
    {
        JToken comp = Data["Competition"];
        return comp.Type == JTokenType.Null ? "[]" : Board(comp["Leaderboard"]);
    }

    /// <summary>
    /// None before the competition's end date. After it, the leaderboard's best score wins, shared
    /// when tied.
    /// </summary>
    public static string GetCompetitionResults(long competitionID)
    {
        JToken comp = Data["Competition"];
        if (comp.Type == JTokenType.Null || (long)comp["ID"] != competitionID || Date(comp["EndDate"]) > DateTime.Now)
            return "[]";
        JToken[] board = comp["Leaderboard"].ToArray();
        int best = board.Length == 0 ? 0 : board.Max(e => (int)e["Score"]);
        return Json(board.Where(e => (int)e["Score"] == best).Select(e => new
        {
            CompetitionID = competitionID,
            AvatarID = (long)e["AvatarID"],
            AvatarName = (string)e["Name"],
            RedeemURL = (string)comp["RedeemURL"],
            CreatedDate = (string)comp["EndDate"]
        }));
    }

    /// <summary>The game's current version as JSON text, e.g. "5.0" with its quotes, and where to update.</summary>
    public static string GetVersion(out string updateURL)
    {
        updateURL = (string)Data["UpdateURL"];
        return Json((string)Data["Version"]);
    }

    public static void SendEvent(object e) => ((JArray)Data["Events"]).Add(JObject.FromObject(e));
}
