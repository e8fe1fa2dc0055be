/*
 * Picks a level for a map node by its type: start and boss nodes get the world's fixed levels, and
 * every other type goes to World.getLevel with the node's exits and location.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The worlds the map takes its levels from.
/// </summary>
[CreateAssetMenu(fileName = "GameWorlds", menuName = "Game Worlds")]
public class GameWorlds : ScriptableObject
{
    public World world;

    public Level getLevel(Level.LevelType type, List<Tuple<Level.LevelType, Vector2Int>> exits, Level.LevelLocation levelLocal)
    {
        switch (type)
        {
            case Level.LevelType.Start:
                return world.getStartLevel();
            case Level.LevelType.Boss:
                return world.getFinalLevel();
            default:
                return world.getLevel(type, exits, levelLocal);
        }
    }
}
