using System;
using System.Collections.Generic;

namespace CardGame
{
    /// <summary>
    /// A card's actions run in list order when it is played.
    /// </summary>
    [Serializable]
    public class Card
    {
        public string name;
        public int cost;
        public List<Action> actions = new List<Action>();
    }
}
