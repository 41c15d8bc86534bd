/*
 * Enumeration of dangerous obstacle kinds, holding the single member Button.
 */
using UnityEngine;

public enum DangerousObstacleType
{
    Button
}
