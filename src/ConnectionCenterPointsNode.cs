/*
 * Computes the midpoint of each connection pair of grid points and publishes the midpoints as an
 * array on the output port. Each process run reads the connections, averages each pair's
 * coordinates with integer division, and gathers the results in a list from the instance provider
 * before turning it into an array.
 */
using InsaneScatterbrain.DataStructures;
using InsaneScatterbrain.ScriptGraph;
using System;
using System.Collections.Generic;
using UnityEngine;
using InsaneScatterbrain.MapGraph;

[Serializable]
[ScriptNode("Connection Center Points", "Custom", true)]
public class ConnectionCenterPointsNode : ProcessorNode
{
    [InPort("Connections", typeof(Pair<Vector2Int>[]), true)]
    [SerializeReference] private InPort connectionsIn = null;

    [OutPort("Center Points", typeof(Vector2Int[]))]
    [SerializeReference] private OutPort centerPointsOut = null;

    private Pair<Vector2Int>[] connections;
    private Vector2Int[] centerPoints;

    protected override void OnProcess()
    {
        List<Vector2Int> centerPointsList = Get<IInstanceProvider>().Get<List<Vector2Int>>();

        connections = connectionsIn.Get<Pair<Vector2Int>[]>();
        foreach (var connection in connections)
        {
            Vector2Int first = connection.First;
            Vector2Int second = connection.Second;
            // C# integer division truncates toward zero, so (1,0) and (4,3) give (2,1), and a sum
            // of -3 gives -1 rather than -2.
            Vector2Int centerPoint = new Vector2Int((first.x + second.x) / 2, (first.y + second.y) / 2);
            centerPointsList.Add(centerPoint);
        }
        centerPoints = centerPointsList.ToArray();
        // The output returns the array built in this run, held in a field.
        centerPointsOut.Set(() => centerPoints);
    }
}
