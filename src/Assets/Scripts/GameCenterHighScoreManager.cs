/*
 * Singleton component with an empty body and no behavior of its own.
 */
using UnityEngine;

public class GameCenterHighScoreManager : SingletonScript<GameCenterHighScoreManager>
{
}
