/*
 * Level-set asset that returns a random level of a wanted kind: a start level, a boss level, or
 * one matching a type, required exits and a location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "World", menuName = "World", order = 0)]
public class World : ScriptableObject
{
    [SerializeField]
    public string name;


    [SerializeField]
    public List<Level> levels;

    public Level getStartLevel()
    {
        var startLevels = levels.Where(l => l.type == Level.LevelType.Start);
        // Integer Range excludes the maximum, so with at least one match the index is a valid
        // position; with none the count is 0 and ElementAt throws.
        int index = UnityEngine.Random.Range(0, startLevels.Count());
        return startLevels.ElementAt(index);
    }

    public Level getLevel(Level.LevelType type, List<Tuple<Level.LevelType,Vector2Int>> exits, Level.LevelLocation levelLocal)
    {
        IEnumerable<Level> levelQuery =
            from level in levels
            where level.type == type 
            && level.hasDesiredExits(exits)
            && level.location == levelLocal
            select level;

        int index = UnityEngine.Random.Range(0, levelQuery.Count());

       return levelQuery.ElementAt(index);
    }

    public Level getFinalLevel()
    {
        var bossLevels = levels.Where(l => l.type == Level.LevelType.Boss);
        int index = UnityEngine.Random.Range(0, bossLevels.Count());
        return bossLevels.ElementAt(index);
    }
}
