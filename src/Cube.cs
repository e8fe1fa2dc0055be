using UnityEngine;

/// <summary>
/// A block of the level: whether the player may stand on it and whether it is a spawn point.
/// </summary>
public class Cube : MonoBehaviour
{
    public bool walkable = true;
    public bool isSpawn;
}
