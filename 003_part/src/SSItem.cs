/*
 * Plain data record for an item: identifiers, asset names, display fields, and coin and gem
 * prices.
 */
using System;
using System.Collections.Generic;
using SpaceSports.Data.Entities.Output.Application;
using SpaceSports.Data.Entities.Output.System;

public class SSItem
{
    public long ItemID;
    public int GenderID;
    public int ItemTypeID;
    public int MinimumRankID;
    public string AssetIdentifier;
    public string AssetTextureIdentifier;
    public string Suit;
    public bool ShowInLocker;

    public string ItemType;
    public string ItemName;
    public string ItemIcon;

    public int CoinCost;
    public int SpaceGemCost;

    /// <summary>
    /// Null until assigned; no list is created here.
    /// </summary>
    public List<SpaceSports.Data.Entities.Output.System.Attribute> Attributes;
}
