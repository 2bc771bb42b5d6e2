using UnityEngine;

/// <summary>
/// Raises OnCollectCoin once when the player touches it, then is destroyed.
/// </summary>
public class Coin : MonoBehaviour {
  public delegate void OnCollectCoinDelegate();
  public event OnCollectCoinDelegate OnCollectCoin;

  #region Main Methods
  private void OnTriggerEnter2D(Collider2D other) {
    if (!other.CompareTag("Player")) return;

    if (OnCollectCoin != null) {
      OnCollectCoin();
    }
    Destroy(gameObject);
  }
  #endregion
}
