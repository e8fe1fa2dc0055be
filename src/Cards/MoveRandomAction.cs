using System;
using System.Collections.Generic;

namespace CardGame
{
    /// <summary>
    /// Only the number of directions counts; each step is rolled anew on every call.
    /// </summary>
    [Serializable]
    public class MoveRandomAction : MoveAction
    {
        public override List<Direction> GetDirections()
        {
            List<Direction> result = new List<Direction>();
            for (int i = 0; i < directions.Count; i++)
            {
                result.Add((Direction)UnityEngine.Random.Range(0, 4));
            }
            return result;
        }
    }
}
