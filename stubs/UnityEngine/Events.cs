// Stand-in for Unity's events module (not the real engine): only what the game's scripts and the host example use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>Calls the listeners registered so far, in order; changes made during the call apply to the next Invoke.</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray()) listener();
        }
    }
}
