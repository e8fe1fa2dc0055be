/*
 * Card action carrying how many cards to draw.
 */
using System;

namespace CardGame
{
    [Serializable]
    public class DrawCardAction : Action
    {
        public int numberOfCardsToDraw;
    }
}
