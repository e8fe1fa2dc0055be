using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event asset that scene objects raise and listeners elsewhere (such as the GameManager)
/// answer, so neither needs a reference to the other.
/// </summary>
[CreateAssetMenu(fileName = "GameEvent", menuName = "Game Event")]
public class GameEvent : ScriptableObject
{
    private readonly List<IGameEventListener> listeners = new List<IGameEventListener>();

    /// <summary>
    /// Goes backwards so a listener may unregister itself while it answers.
    /// </summary>
    public void Raise(Collectable collectable)
    {
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].OnEventRaised(collectable);
        }
    }

    public void RegisterListener(IGameEventListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void UnregisterListener(IGameEventListener listener)
    {
        listeners.Remove(listener);
    }
}
