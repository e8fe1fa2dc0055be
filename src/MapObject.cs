/*
 * Builds one map node from a placed scene object. It records the node's grid position, reads its
 * level type from the tag, and collects exits from paths that lead upward to a child object. It
 * places a reward point halfway to each exit and, unless the tag marks a reward node, fetches a
 * level from gameWorlds using the type, exits and levelLocal. GetNextLevelLocation later picks one
 * exit by horizontal position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using InsaneScatterbrain.DataStructures;
using UnityEngine;

public class MapObject
{
    public Vector2Int location { get; set; }

    public List<Tuple<Level.LevelType, Vector2Int>> exits { get; set; }

    public List<Vector2Int> rewards { get; set; }

    public Level level { get; set; }

    public Level.LevelType levelType { get; set; }
    public RewardType rewardType { get; set; }

    public GameObject preFab { get; set; }

    public MapObject(GameObject mapItem, Pair<Vector2Int>[] paths, List<GameObject> children, GameWorlds gameWorlds, bool isStartLevel, Level.LevelLocation levelLocal)
    {
        preFab = mapItem;
        // The position is truncated to whole numbers, so path endpoints and child positions must
        // sit on integer coordinates for the equality checks below to match.
        location = new Vector2Int((int)preFab.transform.position.x, (int)preFab.transform.position.y);
        if (isStartLevel)
            levelType = Level.LevelType.Start;
        else if (!preFab.tag.Contains("Reward"))
        {
            try
            {
                // A tag that does not parse as a level type is logged, and levelType keeps its
                // default value.
                levelType = (Level.LevelType)Enum.Parse(typeof(Level.LevelType), preFab.tag);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        exits = new List<Tuple<Level.LevelType, Vector2Int>>();
        // Each path is a pair checked from both ends, so the node can be either end. A neighbour
        // counts as an exit only when its y is greater than this node's, so exits always lead
        // upward.
        foreach (Pair<Vector2Int> p in paths)
        {
            if (p.First == location)
            {
                if (p.Second.y > location.y)
                {
                    // An exit is skipped if no child sits exactly at the other end. A "Hard" tag
                    // on that child makes a Hard exit; any other tag makes a Basic one.
                    GameObject child = children.FirstOrDefault(obj => obj.transform.position.x == p.Second.x && obj.transform.position.y == p.Second.y);
                    if (child != null)
                    {
                        Level.LevelType exitType = Level.LevelType.Basic;
                        if (child.tag == "Hard")
                        {
                            exitType = Level.LevelType.Hard;
                        }
                        exits.Add(Tuple.Create<Level.LevelType, Vector2Int>(exitType, p.Second));
                    }
                }
            }

            if (p.Second == location)
            {
                if (p.First.y > location.y)
                {
                    GameObject child = children.FirstOrDefault(obj => obj.transform.position.x == p.First.x && obj.transform.position.y == p.First.y);
                    if (child != null)
                    {
                        Level.LevelType exitType = Level.LevelType.Basic;
                        if (child.tag == "Hard")
                        {
                            exitType = Level.LevelType.Hard;
                        }
                        exits.Add(Tuple.Create<Level.LevelType, Vector2Int>(exitType, p.First));
                    }
                }
            }

        }

        // A non-Boss node with no exits is read as a reward node, and its tag minus "Reward" is
        // parsed as the reward type; for example, a tag "XReward" is parsed as "X".
        if (exits.Count == 0 && levelType != Level.LevelType.Boss)
        {
            try { rewardType = (RewardType)Enum.Parse(typeof(RewardType), preFab.tag.Replace("Reward", "")); }
            catch (Exception ex) { Debug.Log(ex.ToString()); }
        }

        rewards = new List<Vector2Int>();
        foreach (Tuple<Level.LevelType, Vector2Int> exit in exits)
        {
            rewards.Add(rewardLocation(exit.Item2));
        }

        // Reward nodes are no levels.
        if (!preFab.tag.Contains("Reward"))
            level = gameWorlds.getLevel(levelType, exits, levelLocal);
    }

    public Vector2Int rewardLocation(Vector2Int level)
    {
        // The two positions are summed, then divided with integer division, so location (2,0) and
        // exit (4,3) give (6,3)/2 = (3,1).
        return (location + level) / 2;
    }

    public Vector2Int GetNextLevelLocation(bool useLeftPortal)
    {
        // This needs at least one exit. With exactly one, the portal choice is ignored; otherwise
        // only the first two exits are compared, and equal x returns the second.
        if (exits.Count == 1)
        {
            return exits[0].Item2;
        }

        if (useLeftPortal)
        {
            if (exits[0].Item2.x < exits[1].Item2.x)
            {
                return exits[0].Item2;
            }
            else
            {
                return exits[1].Item2;
            }
        }
        else
        {
            if (exits[0].Item2.x > exits[1].Item2.x)
            {
                return exits[0].Item2;
            }
            else
            {
                return exits[1].Item2;
            }
        }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("MapObject at" + location.ToString());
        sb.AppendLine("Level Type:" + levelType.ToString());
        exits.ForEach(delegate (Tuple<Level.LevelType, Vector2Int> x) { sb.AppendLine("Exit: " + x.Item1.ToString() + ", " + x.Item2.ToString()); });
        sb.AppendLine("Reward:" + rewardType.ToString());

        return sb.ToString();
    }
}
