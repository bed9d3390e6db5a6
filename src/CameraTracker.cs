/*
 * Each LateUpdate eases the camera toward Target plus Offset at z -10, closing Time.deltaTime
 * times SmoothSpeed of the gap.
 */
using UnityEngine;

public class CameraTracker : MonoBehaviour
{
    public Transform Target;
    public Vector3 Offset;
    public float SmoothSpeed = 5f;

    void LateUpdate()
    {
        Vector3 desiredPosition = Target.position + Offset;
        desiredPosition.z = -10;
        transform.position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * SmoothSpeed);
    }
}
