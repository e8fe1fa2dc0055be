using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable level. Its name is the name of its scene.
/// </summary>
[CreateAssetMenu(fileName = "Level", menuName = "Level")]
public class Level : ScriptableObject
{
    public enum LevelType { Start, Basic, Hard, Boss }
    public enum LevelLocation { First, Second }

    public LevelType type;
    public LevelLocation location;
    // How many exit portals the level's scene holds.
    public int numberOfExits;

    public bool hasDesiredExits(List<Tuple<LevelType, Vector2Int>> exits)
    {
        return exits.Count == numberOfExits;
    }
}
