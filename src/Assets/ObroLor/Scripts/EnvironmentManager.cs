/*
 * Scene singleton that holds ambient color strings and skybox materials. The instance registers
 * itself on enable and clears itself on disable, and it falls back to a scene search when accessed
 * before enabling. IsDay always reports true.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    public string[] ambientColors;
    public Material[] skyboxes;

    WeatherState weatherState;

    static EnvironmentManager s_Instance = null;

    public static EnvironmentManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(EnvironmentManager)) as EnvironmentManager;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one EnvironmentManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    public bool IsDay()
    {
        return true;
    }
}
