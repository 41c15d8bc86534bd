/*
 * Laser phases: none, showing, idle and hiding.
 */
using UnityEngine;

public enum LaserStateType
{
    None,
    Show,
    Idle,
    Hide
}
