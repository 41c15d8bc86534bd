using UnityEngine;

public enum SpawnerTimeType
{
    Local,//Per level
    Global,//Per bug
}

public enum TimerType
{
    incres,//From 0 to Infinity
    decres//From time to 0
}
