/*
 * Eases this object toward target each frame at a fixed z depth, and does nothing while target is
 * null.
 */
using UnityEngine;

public class CameraSlide : MonoBehaviour
{
    public Transform target;
    public float moveSpeed = 2f;
    public float zPosition = -10f;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        Vector3 tmpPos = Vector3.Lerp(transform.position, target.position, Time.deltaTime * moveSpeed);
        tmpPos.z = zPosition;
        transform.position = tmpPos;
    }
}
