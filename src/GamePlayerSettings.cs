/*
 * Serializable player save state: mute flags, gold, owned and selected smashers, advanced items,
 * rating and ad flags, and level progress. The shop methods record ownership and pass the matching
 * price from the IAPManager tables to ApplicationManager.OnShopSpendGold instead of changing
 * playerGold here. Progress is one flat list of Level entries keyed by storyId and levelId, and
 * every lookup filters that list. UnlockNextLevel asks ApplicationManager for the level after a
 * given one and appends it as unlocked when no entry for it is stored yet.
 */
using System;
using System.Linq;

using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GamePlayerSettings
{
    public bool isMusicMute;
    public bool isSoundMute;

    public int playerGold;
    public int playerLastPlayedStory;

    public int currentSelectedSmasher;
    public List<int> shopSmashers;

    public bool AdvancedLife;
    public bool AdvancedPoison;

    public bool showRateWindow;

    public bool isGameFinish;

    public bool isIntersitialAdsEnabled;

    public List<Level> playerProgress;

    /// <summary>
    /// A fresh save starts with 3 gold, smasher 0 owned, and only level 0 of story 0 stored,
    /// unlocked.
    /// </summary>
    public GamePlayerSettings()
    {
        playerGold = 3;
        shopSmashers = new List<int>() { 0 };
        showRateWindow = true;
        isIntersitialAdsEnabled = true;
        playerProgress = new List<Level>(){ new Level(0, 0, false) };
    }

    /// <summary>
    /// The int id is cast to SmasherType to find its price, so ids follow that enum's order.
    /// </summary>
    public void BuySmasher(int id)
    {
        shopSmashers.Add(id);
        currentSelectedSmasher = id;
        ApplicationManager.OnShopSpendGold(IAPManager.smashersPrice[(SmasherType)id]);
    }

    /// <summary>
    /// A price is reported only when switching on; switching off reports nothing.
    /// </summary>
    public void SetAdvancedLife(bool value)
    {
        AdvancedLife = value;
        if (value)
        {
            ApplicationManager.OnShopSpendGold(IAPManager.advancedItemsPrice[AdvancedItemType.Life]);
        }
    }

    public void SetAdvancedPoison(bool value)
    {
        AdvancedPoison = value;
        if (value)
        {
            ApplicationManager.OnShopSpendGold(IAPManager.advancedItemsPrice[AdvancedItemType.Poison]);
        }
    }

    public void BuyGold(int count)
    {
        playerGold += count;
    }
    public void SpendGold(int count)
    {
        playerGold -= count;
    }

    /// <summary>
    /// When no entry matches the two ids, nothing is recorded.
    /// </summary>
    public void RefreshProgress(int _storyId, int _levelId, LevelResult result)
    {
        var _level = playerProgress.Find(f => f.storyId == _storyId && f.levelId == _levelId);
        if (_level != null) {
            _level.RefreshProgress(result);
        }
    }

    public Level GetLevelProgress(int _storyId, int _levelId)
    {
        return playerProgress.Find(f => f.storyId == _storyId && f.levelId == _levelId);
    }

    public List<Level> GetStoryProgress(int _storyId)
    {
        return playerProgress.FindAll(f => f.storyId == _storyId).OrderBy(f => f.levelId).ToList();
    }

    public int GetIdOfLastOpenedLevelInStory(int _storyId)
    {
        // Last throws when the story has no unlocked entry, because the filtered sequence is then
        // empty.
        var _levels = GetStoryProgress(_storyId).Where(f => !f.isLock);
        return _levels.Last().levelId;
    }

    public Level GetNextLevelProgress(int _storyId, int _levelId)
    {
        // The post-increment passes the original story to the first lookup and the next story to
        // the fallback: for (2, 4) it tries story 2 level 5, then story 3 level 0.
        return GetLevelProgress(_storyId++, ++_levelId) ?? GetLevelProgress(_storyId, 0);
    }

    public bool UnlockNextLevel(int _storyId, int _levelId)
    {
        var _level = GetNextLevelProgress(_storyId, _levelId);
        var _settings = ApplicationManager.GetNextLevel(_storyId, _levelId);

        // Returns true only when a new entry was appended.
        if (_level == null && _settings != null)
        {
            playerProgress.Add(new Level(_settings.storyId, _settings.levelId, false));
            ApplicationManager.SetLastPlayedStory(_settings.storyId);
            return true;
        }
        return false;
    }
}
