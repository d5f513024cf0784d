/*
 * Plain data records for a competition, a competition result and a highscore entry. String fields
 * start as empty strings rather than null, so they can be read before they are filled.
 */
using SpaceSports.Data.Entities.Output.Application;
using SpaceSports.Data.Entities.Output.System;

public class SSCompetition
{
    public long ID;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public string BeginDate = string.Empty;
    public string EndDate = string.Empty;
}

public class SSCompetitionResults
{
    public long CompetitionID;
    public long AvatarID;
    public string AvatarName = string.Empty;
    public string RedeemURL = string.Empty;
    public string CreatedDate = string.Empty;
    public string RedeemedDate = string.Empty;
}

public class SSHighscoreEntry
{
    public int Level;
    public int Score;
    public long AccountID;
    public long AvatarID;
    public int BasketsMade;
    public string Rank = string.Empty;
    public string Name = string.Empty;
    /// <summary>
    /// Starts at 1, unlike the other numeric fields, which default to 0.
    /// </summary>
    public int LevelReached = 1;
}
