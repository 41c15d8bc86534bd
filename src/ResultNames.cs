/*
 * Names of the four recorded result stats: stars, time, kills and accuracy.
 */
using UnityEngine;

public enum ResultNames
{
    stars,
    time,
    kills,
    accuracy,
}
