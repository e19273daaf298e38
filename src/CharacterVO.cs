/*
 * Holds one character's voice and crash-sound clip arrays on a component, filled one group at a
 * time through SetAudio. The switch in SetAudio runs in the same order as CollectionPaths, so
 * index i names both a folder suffix and the field that case i sets. A caller can walk
 * CollectionPaths and pass each position with its clips.
 */
using UnityEngine;

public class CharacterVO : MonoBehaviour
{
    public int id;
    
    public AudioClip[] menuIdleCrumbs; 
    public AudioClip[] menuIdleFunnyCrumbs;
    public AudioClip[] letsRideCrumbs; 
    public AudioClip[] customizeCrumbs;
    public AudioClip[] closeCallCrumbs;
    public AudioClip[] crashedCrumbs;
    public AudioClip[] gibberishCrumbs;
    public AudioClip[] levelStartCrumbs;
    public AudioClip[] playAgainCrumbs; 
    
    /// <summary>
    /// Impact clips, set by cases 8 to 10 from the three Crash_Pain folders, in minor, major, mega
    /// order.
    /// </summary>
    public AudioClip[] softHitClips;
    public AudioClip[] hardHitClips;
    public AudioClip[] yellingClips;

    /// <summary>
    /// Eleven folder suffixes, each ending in a slash; reordering them breaks the index pairing
    /// with SetAudio's cases.
    /// </summary>
    public static string[] CollectionPaths =
    {
        "Game_Close_Call/", 
        "Game_Crashed/",
        "Game_Gibberish/", 
        "Game_Start/", 
        "Menu_Idle/",
        "Menu_Idle_Funny/", 
        "Game_Ride_Again/", 
        "Menu_Lets_Ride/",
        "Crash_Pain_Minor/", 
        "Crash_Pain_Major/", 
        "Crash_Pain_Mega/",
    };

    /// <summary>
    /// Stores the caller's array reference in the chosen field. An index outside 0 to 10 falls to
    /// default and changes nothing, so a new path needs its own case.
    /// </summary>
    public void SetAudio(int i, AudioClip[] clips)
    {
        switch(i)
        {
            case 0:
                closeCallCrumbs = clips;
                break;
            case 1:
                crashedCrumbs = clips;
                break;
            case 2:
                gibberishCrumbs = clips;
                break;
            case 3:
                levelStartCrumbs = clips;
                break;
            case 4:
                menuIdleCrumbs = clips;
                break;
            case 5:
                menuIdleFunnyCrumbs = clips;
                break;
            case 6:
                playAgainCrumbs = clips;
                break;
            case 7:
                letsRideCrumbs = clips;
                break;
            case 8:
                softHitClips = clips;
                break;
            case 9:
                hardHitClips = clips;
                break;
            case 10:
                yellingClips = clips;
                break;
            default:
                break;
        }
    }
}
