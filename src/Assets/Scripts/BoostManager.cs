using UnityEngine;

public class BoostManager : SingletonScript<BoostManager> {
	const int StartingBoosts = 3;
	const float TankLength = 3f; // seconds of boosting in one tank
	const int CloseCallsPerTank = 4;
	
	int boosts;
	float currentBoostTankAmount;
	int earnedCloseCalls; // toward the next tank
	
	// Full tanks in stock.
	public int Boosts {
		get { return boosts; }
	}
	
	// What is left of the tank in use, 0 to 1.
	public float CurrentBoostTankAmount {
		get { return currentBoostTankAmount; }
	}
	
	void Awake() {
		boosts = PlayerPrefs.GetInt("Boosts", StartingBoosts);
		currentBoostTankAmount = PlayerPrefs.GetFloat("BoostTankAmount");
		earnedCloseCalls = PlayerPrefs.GetInt("BoostCloseCalls");
	}
	
	public bool IsBoostAvailable() {
		return currentBoostTankAmount > 0f || boosts > 0;
	}
	
	// Called every fixed step while boosting.
	public void UseBoost() {
		if (currentBoostTankAmount <= 0f) {
			if (boosts <= 0)
				return;
			boosts--;
			currentBoostTankAmount = 1f;
		}
		currentBoostTankAmount = Mathf.Max(0f, currentBoostTankAmount - Time.fixedDeltaTime / TankLength);
	}
	
	// Each close call fills part of a tank; a full one goes into stock.
	public void EarnBoost() {
		earnedCloseCalls++;
		if (earnedCloseCalls >= CloseCallsPerTank) {
			earnedCloseCalls = 0;
			boosts++;
		}
	}
	
	public void SaveBoost() {
		PlayerPrefs.SetInt("Boosts", boosts);
		PlayerPrefs.SetFloat("BoostTankAmount", currentBoostTankAmount);
		PlayerPrefs.SetInt("BoostCloseCalls", earnedCloseCalls);
	}
	
	public void PurchaseBoosts(int count, bool free) {
		boosts += count;
		SaveBoost();
	}
}
