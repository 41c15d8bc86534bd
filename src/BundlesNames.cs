/*
 * Enumeration of bundle categories, numbered explicitly from zero through eight.
 */
using UnityEngine;

public enum BundlesNames
{
    menu = 0,
    backgrounds = 1,
    shadow = 2,
    obstacles = 3,
    bugs = 4,
    spawners = 5,
    sounds = 6,
    scenes = 7,
    storyart = 8
}
