/*
 * Waits one second after Start begins, then initializes the PocketChange Android plugin; Startup
 * does nothing.
 */
using UnityEngine;
using System.Collections;

public class PocketChangeManager : SingletonScript<PocketChangeManager>
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        PocketChangeAndroid.Initialize("YOUR_POCKETCHANGE_APP_KEY", true);
    }

    public void Startup()
    {
    }
}
