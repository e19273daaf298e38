/*
 * Scores the player for passing cars (layer 10) and construction (layer 15). While a trigger
 * overlaps, the smallest sideways gap seen is kept; on exit that gap is reported to
 * GameManager.Score. In multiplayer, the opponent's copy removes itself, so only the local player
 * scores.
 */
using UnityEngine;

public class ScoreCollider : MonoBehaviour {
	public static int semiTruckPassCount = 0;
	
	public static string lastCarName = string.Empty;
	Motorcycle player;
	float minCarDistance = 0f;
	float minConstructionDistance = 0f;
	
	void Awake () {
		minCarDistance = 100f;
		minConstructionDistance = 100f;
	}
	
	void Start () {
		player = transform.parent.GetComponent<Motorcycle>();
		
		if (SingletonScript<GameManager>.i.MultiplayerGame && player == SingletonScript<GameManager>.i.Opponent) {
			Destroy(this);
		}
	}
			
	/// <summary>
	/// Records the closest x distance seen during the overlap; the starting value of 100 acts as
	/// "none seen yet".
	/// </summary>
	void OnTriggerStay (Collider collider)
	{
		int layer = collider.gameObject.layer;
		
		if (layer == 10) {
			float dist = Mathf.Abs(collider.transform.position.x - transform.position.x);
			minCarDistance = Mathf.Min(minCarDistance, dist);
		}
		else if (layer == 15) {
			float dist = Mathf.Abs(collider.transform.position.x - transform.position.x);
			minConstructionDistance = Mathf.Min(minConstructionDistance, dist);
		}
	}
	
	void OnTriggerExit (Collider collider)
	{
		int layer = collider.gameObject.layer;

		if (player == null || !player.IsAlive()) {
			return;
		}
		
		
		
		if (layer == 10|| layer == 15) {
			Transform t = collider.transform;
			Scorable scorable = t.GetComponent<Scorable>();

			// The collider may sit on a child, so parents are searched upward for the Scorable.
			while (scorable == null && t.parent != null) {
				t = t.parent;
				scorable = t.GetComponent<Scorable>();
			}
	
			if (scorable == null || scorable.Scored) {
				return;
			}
			
			// The gap is read before it is reset to 100, so the next pass starts fresh.
			float dist = layer == 10 ? minCarDistance : minConstructionDistance;
			if (layer == 10) {
				minCarDistance = 100f;
			}
			else if (layer == 15) {
				minConstructionDistance = 100f;
			}
			
			scorable.Score();
			SingletonScript<GameManager>.i.Score(player, dist);
			
			// Special count for semi trucks
			if (scorable.gameObject.name.Contains("Semi Truck")) {
				semiTruckPassCount++;
			}
			else {
				semiTruckPassCount = 0;
			}
		}
	}
}
