/*
 * On any trigger contact, plays the coin sound, awards gold and removes itself.
 */
using UnityEngine;

public class CoinInGame : MonoBehaviour {

    public void OnTriggerEnter2D(Collider2D collider)
    {
        AudioManager.Instance.PlayCoin();
        GameManager.Instance.AddGold();
        Destroy(gameObject);
    }
}
