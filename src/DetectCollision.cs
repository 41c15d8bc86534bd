/*
 * Delegate reporting a collision state through a single boolean argument.
 */
using UnityEngine;

public delegate void DetectCollision(bool value);
