using UnityEngine;

public class OBBManager : SingletonScript<OBBManager>
{
    // Use this for initialization
    void Start()
    {
    }
}
