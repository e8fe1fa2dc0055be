/*
 * Splits a point's connections into those leading to a higher y and all the others, clearing both
 * lists first so callers can reuse them.
 */
using System.Collections.Generic;
using InsaneScatterbrain.DataStructures;
using UnityEngine;

public static class PointConnections
{
    public static void FilterByDirection(Vector2Int point, HashSet<Pair<Vector2Int>> connections, ref List<Pair<Vector2Int>> incomingConnections, ref List<Pair<Vector2Int>> outgoingConnections) {
        incomingConnections.Clear();
        outgoingConnections.Clear();
        foreach (var connection in connections)
        {
            Vector2Int nextPoint = connection.First == point ? connection.Second : connection.First;
            // Only a strictly greater y counts as outgoing; a connection to a point at equal or
            // lower y, such as a level link, goes to incoming.
            if (nextPoint.y > point.y)
            {
                outgoingConnections.Add(connection);
            } else {
                incomingConnections.Add(connection);
            }
        }
    }
}
