using UnityEngine;
using SpaceSports.Data.Entities.Output.Account;
using SpaceSports.Data.Entities;


/// <summary>
/// Determine what type of game we're making!
/// </summary>
public class DeploymentVariationHelper
{
    private static DeploymentVariationHelper instance = null;

    /// Initialize the different game standards
    public DeploymentTypes deployThisType = DeploymentTypes.TrunkerDunker;

    // Make private so we only have a single copy
    private DeploymentVariationHelper()
    {
    }

    // Singleton function to see only one instance of the object
    public static DeploymentVariationHelper Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access to Instance; deployThisType defaults to TrunkerDunker
                // until changed.
                instance = new DeploymentVariationHelper();
            }
            return instance;
        }
    }
}
