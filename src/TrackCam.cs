using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from its target.
/// </summary>
public class TrackCam : MonoBehaviour
{
    public Transform target;
    [SerializeField]
    private Vector3 offset = new Vector3(0, 6, -6);

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
