using UnityEngine;

/// <summary>
/// Pays the delivery reward into the saved cash when a cargo lands on the player's ship.
/// </summary>
public class FreeRunManager : MonoBehaviour {
    public static FreeRunManager _instance;
    public string cashKey = "Cash";
    public int deliveryReward = 100;

    void Awake() {
        _instance = this;
    }

    public void WaypointReached(bool delivered) {
        Debug.Log("Cargo landed on the ship: " + delivered);
        if (delivered) {
            UtilitiesNConverters.rSaveToPlayerPref(cashKey, deliveryReward);
            Debug.Log("Cash: " + PlayerPrefs.GetInt(cashKey));
        }
    }
}
