using UnityEngine;

// Construction hazard on a shoulder; scored as a close call through its Scorable like a car.
public class Hazard : MonoBehaviour {
	bool alive = false;
	bool reserved = false;
	
	Scorable scorable;
	Motorcycle player;
	
	/// <summary>
	/// Leaves the hazard hidden, without colliders and with FixedUpdate off until Show is called.
	/// </summary>
	public void Setup() {
		alive = false;
		reserved = false;
		SetVisibility(false);
		enabled = false;
		scorable = GetComponent<Scorable>();
	}
	
	public void Show(Vector3 position, int laneNumber) {
		player = GameManager.i.Player;
		
		// Clears the previous scoring so a reused hazard can be scored again.
		scorable.Reset();
		
		transform.position = position;
		SetVisibility(true);
		
		alive = true;
		enabled = true;
	}
	
	void FixedUpdate() {
		if (player == null) {
			Hide();
			return;
		}
		
		float playerZ = player.transform.position.z;
		// While crashing, distance is measured from the ragdoll body instead of the bike.
		if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
			playerZ = player.RiderRagdoll.body.transform.position.z;
		
		// Once 85 units behind the player, it is hidden and unreserved so it can be shown again.
		if (playerZ - transform.position.z > 85f)
			Hide();
	}
	
	void Hide() {
		alive = false;
		reserved = false;
		SetVisibility(false);
		enabled = false;
	}
	
	void SetVisibility(bool visible) {
		transform.SetVisibility(visible);
		transform.SetCollider(visible);
	}
	
	public bool IsAlive() {
		return alive;
	}
	
	public bool IsReserved() {
		return reserved;
	}
	
	public void Reserve() {
		reserved = true;
	}
	
	void OnDestroy() {
		Destroy(gameObject);
	}
}
