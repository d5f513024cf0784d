/*
 * Starts asynchronous additive loading of the scene named by the static GameMode, which callers
 * must set first.
 */
using UnityEngine;

public class SSGameLauncher : MonoBehaviour
{
    public static string Mode = "Additive";

    public static string GameMode;

    private void LaunchGame()
    {
        Application.LoadLevelAdditiveAsync(GameMode);
    }

    public static void QuickLaunch()
    {
        Application.LoadLevelAdditiveAsync(GameMode);
    }
}
