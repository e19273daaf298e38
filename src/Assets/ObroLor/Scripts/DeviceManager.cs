/*
 * Persistent device component that publishes itself through a static accessor in Awake, keeps the
 * screen from sleeping and targets 60 frames per second. It also answers device queries, where the
 * iPad and jailbreak checks always return false.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {

    public bool amazonAppStore;

    public bool simulateIPad;
    public bool simulateJailbroken;

    public bool debugMuteAudio;

    static DeviceManager instance;

    public static DeviceManager i
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;

        if( amazonAppStore )
            Debug.Log("Using Amazon App Store");

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        DontDestroyOnLoad(this);
    }

    public bool IsiPad()
    {
        return false;
    }

    public bool IsJailbroken()
    {
        return false;
    }

    public string OSVersion()
    {
        Debug.Log(SystemInfo.operatingSystem);

        return SystemInfo.operatingSystem;
    }
}
