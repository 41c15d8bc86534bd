/*
 * Enumeration of three build targets: Android, Windows desktop player and iOS.
 */
using UnityEngine;

public enum EditorTargetPlatform
{
    Android,
    WindowsPlayer,
    IOS
}
