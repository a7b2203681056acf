using UnityEngine;

/// <summary>
/// A coin on a stair. When the ninja enters it, it flies to the counter (GameManager.UpCoin), which
/// counts it once, and is gone.
/// </summary>
public class Coin : MonoBehaviour {
    void OnTriggerEnter(Collider col) {
        if (col.gameObject.name == "Player") {
            GameManager.Instance.UpCoin(transform.position);
            Destroy(gameObject);
        }
    }
}
