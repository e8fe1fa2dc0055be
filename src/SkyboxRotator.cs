/*
 * Each frame, while rotation is on, sets the current skybox's rotation from elapsed time, speed
 * and a direction sign; public methods pause rotation or reverse its direction.
 */
using UnityEngine;

public class SkyboxRotator : MonoBehaviour
{
    [SerializeField]
    private float RotationPerSecond = 1f;
    private bool _rotate = true;
    private float _rotateDirection = -1f;

    protected void Update()
    {
        if (_rotate)
        {
            // The angle is derived from Time.time, not added up frame by frame, so at speed 1,
            // direction -1 and 10 seconds the rotation is -10, and resuming after a pause jumps to
            // that value.
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * RotationPerSecond * _rotateDirection);
        }
    }

    public void ToggleSkyboxRotation()
    {
        _rotate = !_rotate;
    }

    public void ToggleSkyboxRotationDirection()
    {
        // Alternates the sign between -1 and 1.
        _rotateDirection *= -1;
    }
}
