using UnityEngine;

/// <summary>
/// A pickup in the level. When the player reaches it, it raises its event with itself and goes.
/// </summary>
public class Collectable : MonoBehaviour
{
    public enum CollectableType { Card, Coin, Trinket, None }

    public CollectableType type;
    // The object whose tag tells the value, such as Coin5 or Coin10.
    public GameObject item;
    public GameEvent gameEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            gameEvent.Raise(this);
            Destroy(gameObject);
        }
    }
}
