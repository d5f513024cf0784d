using System.Collections.Generic;

// The game service's data entities, in the namespaces that the scripts' using directives name. The
// scripts always write Avatar and Attribute fully qualified (UnityEngine and System have types of those
// names), so nothing here may take a name that those files use unqualified from UnityEngine or System.

namespace SpaceSports.Data.Entities.Output.Account
{
    /// <summary>
    /// The player's account on the service. It owns the avatars; the current one is picked by
    /// ServiceManager.CurrentAvatar.
    /// </summary>
    public class Account
    {
        public long ID;
        public List<Avatar> Avatars = new List<Avatar>();
    }

    /// <summary>
    /// One avatar of an account. GenderID 1 is male and 2 female. Style and colour IDs start at 1.
    /// </summary>
    public class Avatar
    {
        public long ID;
        public string Name = string.Empty;
        public int RankID;
        public int GenderID;
        public int HairStyleID;
        public int HairStyleColorID;
        public int ChestStyleID;
        public int ChestStyleColorID;
        public int PantStyleID;
        public int PantStyleColorID;
        public int FacialStructureColorID;
        public int ZazaDollars;
        public AttributeMatrix AttributeMatrix = new AttributeMatrix();
    }

    /// <summary>
    /// The avatar's stats, kept by the locker as the sum of the equipped items' stats. An item's
    /// "Skill" stat is kept in Agility.
    /// </summary>
    public class AttributeMatrix
    {
        public decimal? Power = 0;
        public decimal? Speed = 0;
        public decimal? Endurance = 0;
        public decimal? Agility = 0;
    }

    /// <summary>
    /// Which product this build is: the hub app with both games, the runner game or the goal-keeper
    /// game.
    /// </summary>
    public enum DeploymentTypes
    {
        Core,
        TrunkerDunker,
        GoalyMoley
    }

    /// <summary>
    /// How high scores are pulled: by the date of the entries.
    /// </summary>
    public enum SSCompetitionPullType
    {
        BY_DATE
    }
}

namespace SpaceSports.Data.Entities.Output.System
{
    /// <summary>
    /// One stat of a catalog item, e.g. Name "Power" with Value 3.
    /// </summary>
    public class Attribute
    {
        public string Name;
        public decimal Value;
    }
}

// Named by the scripts' using directives; no script uses a type from them.
namespace SpaceSports.Data.Entities.Output.Catalog
{
}

namespace SpaceSports.Data.Entities.Output.Application
{
}
