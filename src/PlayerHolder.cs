using UnityEngine;

/// <summary>
/// Root of the player prefab: points at the guide that runs the player and at the point the
/// camera follows.
/// </summary>
public class PlayerHolder : MonoBehaviour
{
    public GameObject PlayerGuide;
    public GameObject CameraTagert;
}
