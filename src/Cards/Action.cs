using System;

namespace CardGame
{
    /// <summary>
    /// Base of all card actions; type tells which subclass the action is.
    /// </summary>
    [Serializable]
    public class Action
    {
        public string name;
        public ActionType type;
        // An action with no chance given always happens.
        public int percentChance = 100;
    }
}
