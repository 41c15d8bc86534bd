/*
 * Draws an editor gizmo at this object's position in the chosen color, either a wire cube or a
 * wire sphere.
 */
using UnityEngine;

public class DrawWireCube : MonoBehaviour
{
    public enum ShapeType
    {
        cube, sphere
    };

    public ShapeType gizmoType;
    public string text = string.Empty;
    public Color color = Color.green;
    public float size = 1f;

    void OnDrawGizmos()
    {
        Gizmos.color = color;
        switch (gizmoType)
        {
            case ShapeType.cube:
                {
                    // For the cube, size is the full edge length, but for the sphere it is the
                    // radius, so at the same value the sphere looks twice as wide.
                    Gizmos.DrawWireCube(transform.position, Vector3.one * size);
                    break;
                }

            case ShapeType.sphere:
                {
                    Gizmos.DrawWireSphere(transform.position, size);
                    break;
                }
        }
    }
}
