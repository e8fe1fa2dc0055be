using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class for something that listens to an event to be raised.
/// Maps an event to a UnityEvent response, 
/// so a designer can have methods subscribe themselves in the editor.
/// </summary>
public class GameEventListener : MonoBehaviour, IGameEventListener
{
    [Tooltip("Event to register with.")]
    [SerializeField]
    private GameEvent @event;

    [Tooltip("Events to perform when the GameEvent is raised.")]
    [SerializeField]
    private UnityEvent response;

    private void OnEnable()
    {
        // Registration is skipped when no event is assigned.
        if (@event != null)
        {
            @event.RegisterListener(this);
        }
    }

    /// <summary>
    /// Unlike OnEnable, there is no null check here, so an unassigned event throws on disable.
    /// </summary>
    private void OnDisable()
    {
        @event.UnregisterListener(this);
    }

    /// <summary>
    /// Called when the event is raised.
    /// </summary>
    public void OnEventRaised()
    {
        Debug.Log("Observer: Something happened! I need to react.");
    }

    /// <summary>
    /// Called when the event is raised with a collectable.
    /// </summary>
    public void OnEventRaised(Collectable collectable)
    {
        switch (collectable.type)
        {
            case Collectable.CollectableType.Card:
                GameManager.instance.CollectCard(collectable);
                break;
            case Collectable.CollectableType.Coin:
                GameManager.instance.CollectCoin(collectable);
                break;
            case Collectable.CollectableType.Trinket:
                GameManager.instance.CollectTrinket(collectable);
                break;
            case Collectable.CollectableType.None:
                break;
        }
    }

    public void OnEventRaised(int value)
    {
    }
}
