using System;
using System.Collections.Generic;

namespace CardGame
{
    [Serializable]
    public class MoveAction : Action
    {
        public List<Direction> directions = new List<Direction>();
        public bool jump, sturdy, climb;

        // A copy, so callers cannot change the card.
        public virtual List<Direction> GetDirections()
        {
            return new List<Direction>(directions);
        }
    }
}
