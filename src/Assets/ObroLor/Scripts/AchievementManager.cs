/*
 * Sends achievement progress to Game Center when it is available, and records the progress and a
 * completed flag in player prefs.
 */
using UnityEngine;

public class AchievementManager : SingletonScript<AchievementManager>
{

    public static void ReportAchievement(string name, float completion)
    {
        if (!GameCenterBinding.isGameCenterAvailable())
        {
            return;
        }

        // A stored 1 marks the achievement as completed, and no further reports are sent for it.
        if (PlayerPrefs.GetInt(name, 0) == 1)
            return;

        GameCenterBinding.reportAchievement(name, completion);

        PlayerPrefsx.SetString("Achievement-" + name, completion.ToString("n0"));

        if (completion >= 100f)
            PlayerPrefs.SetInt(name, 1);
    }
}
