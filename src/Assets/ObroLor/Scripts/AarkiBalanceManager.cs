/*
 * Component with one inspector-assigned AudioCrumb field and no behavior of its own.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;

public class AarkiBalanceManager : MonoBehaviour
{
    public AudioCrumb earnCrumb;
}
