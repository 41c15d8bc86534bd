/*
 * Holds an obstacle type; the boss robot turns this component on in its Idle (shielded) state
 * and off in its Deactivated state.
 */
using UnityEngine;

public class DangerousObstacle : MonoBehaviour
{
    public DangerousObstacleType ObstacleType;

    void Start()
    {

    }
}
