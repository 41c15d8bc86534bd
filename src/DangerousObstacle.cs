/*
 * Holds an obstacle type; the boss robot turns this component off in its Idle and Deactivated
 * shield states.
 */
using UnityEngine;

public class DangerousObstacle : MonoBehaviour
{
    public DangerousObstacleType ObstacleType;

    void Start()
    {

    }
}
