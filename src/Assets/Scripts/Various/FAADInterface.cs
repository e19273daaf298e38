/*
 * An empty singleton component; anything it does comes from SingletonScript.
 */
using UnityEngine;

public class FAADInterface : SingletonScript<FAADInterface> {
}
