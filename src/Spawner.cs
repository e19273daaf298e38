using UnityEngine;

public class Spawner : MonoBehaviour {

	public bool isactive = false;
	
	void Start () {
		// Destroy if this spawner is meant for gameplay and we're inside of the title screen.
		if (FindObjectOfType(typeof(TitleManager))) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		// Only interesting if we're the player or a crashing opponent and the collider is a spanwser
		int triggerLayer = col.gameObject.layer;
		GameState state = SingletonScript<GameManager>.i.GameState;
		
		// isactive starts false. It fires at most once per arming and must be set true again
		// before the next hit.
		if (!isactive) {
			return;
		}
		
		if (!((state == GameState.Crashing && triggerLayer == 16) || (state == GameState.Playing && triggerLayer == 9))) {
			return;
		}
		
		// Tell the highway manager to spawn in a new set of objects.
		SingletonScript<HighwayManager>.i.HitSpawner(col);
		// Disarming here stops colliders that stay overlapped from spawning repeatedly.
		isactive = false;
	}
}
