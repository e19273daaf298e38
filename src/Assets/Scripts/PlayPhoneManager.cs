/*
 * Singleton component whose Start method does nothing.
 */
using UnityEngine;

public class PlayPhoneManager : SingletonScript<PlayPhoneManager>
{
    void Start()
    {
    }
}
