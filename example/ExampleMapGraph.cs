// The host's part: the map graph that the Map Graph asset would hold. It places the level nodes
// row by row (the first child is the start, then Basic and Hard rows, then the Boss), joins them by
// paths, and places a reward node at the centre of each path through the game's own
// Connection Center Points node.
using System.Collections.Generic;
using InsaneScatterbrain.DataStructures;
using InsaneScatterbrain.ScriptGraph;
using UnityEngine;

public static class ExampleMapGraph
{
    public static void Build(ScriptGraphRunner runner, Transform map, GameObject nodePrefab)
    {
        var levels = new PlaceLevelsNode { map = map, nodePrefab = nodePrefab };
        var centers = new ConnectionCenterPointsNode();
        var rewards = new PlaceRewardsNode { map = map, nodePrefab = nodePrefab };
        centers.InPorts["Connections"].Connect(levels.OutPorts["Paths"]);
        rewards.InPorts["Points"].Connect(centers.OutPorts["Center Points"]);
        runner.Nodes.AddRange(new ProcessorNode[] { levels, centers, rewards });
        runner.OutputParameters["Paths"] = levels.OutPorts["Paths"];
    }

    private static void Place(Transform map, GameObject nodePrefab, Vector2Int at, string tag)
    {
        GameObject node = Object.Instantiate(nodePrefab, map);
        node.transform.localPosition = new Vector3(at.x, at.y, 0);
        node.tag = tag;
        node.name = tag;
    }

    [ScriptNode("Place Levels", "Example")]
    private class PlaceLevelsNode : ProcessorNode
    {
        [OutPort("Paths", typeof(Pair<Vector2Int>[]))]
        private OutPort pathsOut = null;

        public Transform map;
        public GameObject nodePrefab;

        // Rows four apart; each node gets one or two exits, and each node of a row an entry.
        protected override void OnProcess()
        {
            System.Random random = Get<System.Random>();
            var rows = new List<Vector2Int[]> { new[] { new Vector2Int(0, 0) } };
            Place(map, nodePrefab, rows[0][0], "Start");
            for (int r = 1; r <= 4; r++)
            {
                int count = r == 4 ? 1 : r == 1 ? 2 : random.Next(2, 4);
                var row = new Vector2Int[count];
                for (int i = 0; i < count; i++)
                {
                    row[i] = new Vector2Int((2 * i - count + 1) * 2, r * 4);
                    Place(map, nodePrefab, row[i], r == 4 ? "Boss" : random.Next(3) == 0 ? "Hard" : "Basic");
                }
                rows.Add(row);
            }

            var paths = new List<Pair<Vector2Int>>();
            for (int r = 0; r < 4; r++)
            {
                Vector2Int[] from = rows[r], to = rows[r + 1];
                var exits = new List<int>[from.Length];
                for (int i = 0; i < from.Length; i++)
                {
                    exits[i] = new List<int> { Nearest(i, from.Length, to.Length) };
                }
                // A node that nothing leads to gets a path from its nearest node; then, now and
                // then, a node with one exit gets the next node to the right as well, if no path
                // would cross.
                for (int j = 0; j < to.Length; j++)
                {
                    int i = Nearest(j, to.Length, from.Length);
                    if (!System.Array.Exists(exits, e => e.Contains(j)))
                    {
                        exits[i].Add(j);
                    }
                }
                for (int i = 0; i < from.Length; i++)
                {
                    int next = exits[i][0] + 1;
                    if (exits[i].Count == 1 && next < to.Length && (i + 1 == from.Length || exits[i + 1][0] >= next) && random.Next(2) == 0)
                    {
                        exits[i].Add(next);
                    }
                    exits[i].ForEach(j => paths.Add(new Pair<Vector2Int>(from[i], to[j])));
                }
            }
            Pair<Vector2Int>[] result = paths.ToArray();
            pathsOut.Set(() => result);
        }

        private static int Nearest(int index, int count, int otherCount)
        {
            return count == 1 ? (otherCount - 1) / 2 : (int)System.Math.Round(index * (otherCount - 1) / (double)(count - 1));
        }
    }

    [ScriptNode("Place Rewards", "Example")]
    private class PlaceRewardsNode : ProcessorNode
    {
        private static readonly string[] Rewards = { "RewardCard", "RewardCoin", "RewardTrinket" };

        [InPort("Points", typeof(Vector2Int[]), true)]
        private InPort pointsIn = null;

        public Transform map;
        public GameObject nodePrefab;

        protected override void OnProcess()
        {
            System.Random random = Get<System.Random>();
            foreach (Vector2Int point in pointsIn.Get<Vector2Int[]>())
            {
                Place(map, nodePrefab, point, Rewards[random.Next(Rewards.Length)]);
            }
        }
    }
}
