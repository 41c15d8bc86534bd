/*
 * One progress entry per story and level: a lock flag, ids that default to -1 until set, and the
 * best results recorded so far. RefreshProgress merges a new result by keeping the better value of
 * each stat, and isLevelPlayed reports whether any result has been stored.
 */
using System;
using UnityEngine;

[Serializable]
public class Level
{
    //LevelSettings
    public bool isLock;
    public int storyId = -1;
    public int levelId = -1;

    public Level() { }

    public Level(int _storyId, int _levelId, bool _isLock)
    {
        storyId = _storyId;
        levelId = _levelId;
        isLock = _isLock;
    }

    //GameResult
    public int stars;
    public float time;
    public int kills;
    public int levelSpawned;
    public int accuracy;
    public bool isImageLooked;

    public bool GetLockStatus()
    {
        return isLock;
    }

    public void SetUnlock()
    {
        isLock = false;
    }

    public void RefreshProgress(LevelResult result)
    {
        stars = result.resultLifes > stars ? result.resultLifes : stars;
        // Shorter times win, but a time at or below Mathf.Epsilon counts as unset: stored 0 then
        // result 42 stores 42, and a later 50 keeps 42.
        time = result.resultTime < time || time <= Mathf.Epsilon ? result.resultTime : time;
        kills = result.resultKills > kills ? result.resultKills : kills;
        accuracy = result.resultAccuracy > accuracy ? result.resultAccuracy : accuracy;
        // Unlike the other stats, levelSpawned is overwritten by every result.
        levelSpawned = result.resultSpawned;
    }

    public bool isLevelPlayed()
    {
        return time > 0 || kills > 0 || accuracy > 0;
    }
}
