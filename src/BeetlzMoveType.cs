/*
 * Two enumerations with explicitly numbered values: how a bug moves, and which kind of bug it is.
 */
using System;

using UnityEngine;

#region Bugs
public enum BeetlzMoveType
{
    Random = 0,
    Direct = 1,
    Up = 2,
    Custom = 3
}

public enum BeetlzType
{
    Brown = 0,
    Armored = 1,
    Infected = 2,
    Turbo = 3,
    Stalker = 4,
    BlackDeath = 5,
    Terminator = 6
}
#endregion
