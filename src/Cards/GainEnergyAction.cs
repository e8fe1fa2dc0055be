/*
 * Card action carrying how much energy it grants.
 */
using System;

namespace CardGame
{
    [Serializable]
    public class GainEnergyAction : Action
    {
        public int gainEnergyAmount;
    }
}
