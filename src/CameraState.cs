/// <summary>
/// Camera modes: moving, following the player, or following a crash.
/// </summary>
public enum CameraState {
	Moving,
	FollowingPlayer,
	Crashing
}
