/*
 * Holds inspector-configured push notification entries and a reward audio crumb. Each entry
 * carries a delay in minutes, message and button text, and a callback target and message name.
 */
using UnityEngine;

public class PushRewardManager : SingletonScript<PushRewardManager>
{
    [System.Serializable]
    public class Notification
    {
        public string identifier = "SAMPLE_NAME";

        public int minutes;
        public string pushMessage;
        public string pushButtonName;

        public GameObject callbackObject;
        public string callbackMessage;

        public int turnOverMultiplier = 1;
    }

    public Notification[] notifications;
    public AudioCrumb giveRewardCrumb;
}
