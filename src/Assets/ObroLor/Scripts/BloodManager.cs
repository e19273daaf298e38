/*
 * Gives access to the one BloodManager in the scene, found by a scene search on first use. Reset
 * clears spawned blood by destroying every child of the blood parent transform.
 */
using UnityEngine;

public class BloodManager : MonoBehaviour
{
    private static BloodManager _instance = null;
    public static BloodManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(BloodManager)) as BloodManager;
                if (_instance == null)
                {
                    Debug.Log("Could not locate an BloodManager object.  You have to have exactly one BloodManager in the scene.");
                }
            }
            return _instance;
        }
    }

    public BloodSplat bloodPrefab;
    public Transform bloodParentTransform;

    /// <summary>
    /// Clears the cached instance so that a later access searches the scene again.
    /// </summary>
    void OnDisable()
    {
        _instance = null;
    }

    public void Reset()
    {
        foreach (Transform t in bloodParentTransform)
        {
            Destroy(t.gameObject);
        }
    }

}
