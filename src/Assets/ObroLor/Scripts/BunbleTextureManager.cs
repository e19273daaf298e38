/*
 * Empty singleton component with no fields or methods of its own.
 */
using UnityEngine;

public class BunbleTextureManager : SingletonScript<BunbleTextureManager>
{
}
