/*
 * Exposes its list of waypoints to other code through a static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointsRoute : MonoBehaviour
{
    public static WaypointsRoute instance;

    public List<WaypopointDot> waypoints;

    void Awake()
    {
        instance = this;
    }
}
