/*
 * Empty singleton component that declares no fields or methods.
 */
using UnityEngine;

public class GreeManager : SingletonScript<GreeManager>
{
}
