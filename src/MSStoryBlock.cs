/*
 * Shows one story in the carousel, either as a row of numbered levels or as a single boss level,
 * with the selected level's number pulsing. Init loads the story's level definitions and the
 * player's progress from ApplicationManager, picks the layout and restores the current level
 * selection; SelectLevel updates the level buttons and reports the choice to the owning
 * MSRouletScroll, which must be assigned through Roulet first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSStoryBlock : MonoBehaviour {
    public int                 storyId = -1;
    public List<MSLevel>       levels;
    public MSLevel             levelBoss;

    [Header("Advanced")]
    public Image               storyImage;
    public GameObject          storyDifficultLineImage;
    public GameObject          storyImageLock;

    /// <summary>
    /// Index of the selected level, or -1 for none; Update animates only while it is 0 or above.
    /// </summary>
    public int                 selectedLevel   = -1;
    int                        prevSelectedLevel = -1;

    /// <summary>
    /// Time fed to the pulse; Init and SelectLevel reset it to dTime so each selection starts the
    /// pulse at the same phase.
    /// </summary>
    float                      repeatTime;       
    float                      dTime = 0.5f;

    float                      selectedLevelScaler = 0.15f;
    float                      selectedLevelTimer  = 3.0f;

    MSRouletScroll             _roulet;
    RectTransform              _rect;

    bool                       isBossStory;

    public MSRouletScroll Roulet {
        set {
            _roulet = value;
        }
    }

    /// <summary>
    /// Falls back to GetComponent when Awake has not cached the transform yet.
    /// </summary>
    public RectTransform Rect {
        get {
            if (_rect == null)
                return GetComponent<RectTransform>();
            return _rect;
        }
    }

    void Awake() {
        _rect = GetComponent<RectTransform>();
    }

    void Update() {
        if (selectedLevel < 0) return;

        repeatTime       += Time.deltaTime;
        // Scale swings between 0.85 and 1.15 with a period of 2π / 3, about 2.1 seconds; from
        // repeatTime 0.5 it starts near cos(1.5) × 0.15 ≈ 0.01 above normal.
        float pulse       = Mathf.Cos(repeatTime * selectedLevelTimer) * selectedLevelScaler;
        Vector2 newScale  = Vector2.one + new Vector2(pulse, pulse);

        if (!isBossStory) {
            levels[selectedLevel].txNumber.transform.localScale = newScale;
        } else {
            levelBoss.txNumber.transform.localScale = newScale;
        }

        // The previously selected level eases back to normal scale instead of snapping.
        if(prevSelectedLevel >= 0) {
            Transform prevElem = levels[prevSelectedLevel].txNumber.transform;
            if(prevElem.localScale != Vector3.one) {
                prevElem.localScale = Vector3.Lerp(prevElem.localScale, Vector3.one, Time.deltaTime);
            }
        }
    }

    public void Init(int _storyId, int _currentRouletStory) {
        repeatTime       = dTime;

        storyId          = _storyId;
        List<GameSceneSettings>   levelsData     = ApplicationManager.GetStoryLevels(_storyId);
        List<Level>               playerProgress = ApplicationManager.playerSettings.GetStoryProgress(_storyId);

        // Any level with the Boss game mode switches the whole block to the single boss layout.
        isBossStory      = (levelsData.Find(f => f.gameMode == (int)GameModeType.Boss) != null);

        if(!isBossStory) {
            InitStandartLevel(levelsData, playerProgress);
        } else {
            InitBossLevel(levelsData, playerProgress);
        }

        // A selection is restored only when this block is both the carousel's current story and
        // the app's current story with a valid level; otherwise nothing is selected.
        if(
            ApplicationManager.currentStoryId == _storyId &&
            _currentRouletStory == _storyId &&
            ApplicationManager.currentLevelId >= 0) {
            SelectLevel(ApplicationManager.currentLevelId);
        } else {
            SelectLevel(-1);
        }
    }

    void InitStandartLevel(List<GameSceneSettings> levelsData, List<Level> playerProgress) {
        levelBoss.gameObject.SetActive(false);
        storyDifficultLineImage.SetActive(true);

        for(int i = 0; i < levels.Count; i++) {
            levels[i].gameObject.SetActive(true);

            // Slots without a progress record get null and display locked; the level definition is
            // still read, so the definition list must cover every slot.
            if(i < levelsData.Count && i < playerProgress.Count) {
                levels[i].Init(i, playerProgress[i], levelsData[i].levelImageId, this);
            } else {
                levels[i].Init(i, null, levelsData[i].levelImageId, this);
            }
        }
    }

    void InitBossLevel(List<GameSceneSettings> levelsData, List<Level> playerProgress) {
        levelBoss.gameObject.SetActive(true);
        storyDifficultLineImage.SetActive(false);

        foreach(MSLevel level in levels) {
            level.gameObject.SetActive(false);
        }

        // Only the first definition and progress record are used for the boss level.
        if(0 < levelsData.Count && 0 < playerProgress.Count) {
            levelBoss.Init(0, playerProgress[0], levelsData[0].levelImageId, this);
        } else {
            levelBoss.Init(0, null, levelsData[0].levelImageId, this);
        }
    }

    public void SelectLevel(int id) {
        // Clearing the selection returns both the old level number and the boss number to normal
        // scale.
        if (id < 0 && selectedLevel >= 0) {
            levels[selectedLevel].txNumber.transform.localScale = Vector3.one;
            levelBoss.txNumber.transform.localScale = Vector3.one;
        }

        prevSelectedLevel       = selectedLevel;
        selectedLevel           = id;

        repeatTime              = dTime;

        if(isBossStory) {
            // Boss stories accept only id 0; any other id deselects the boss.
            bool selected = (id == 0);

            levelBoss.Select(selected);

            if(selected) {
                _roulet.CallOnLevelSelected(storyId, 0);
            }

            return;
        }

        // At most one button is marked selected and the roulette is told its story and level; a
        // negative id marks none and reports nothing.
        for (int i = 0; i < levels.Count; i++) {
            bool selected = (i == id);

            levels[i].Select(selected);

            if (selected) {
                _roulet.CallOnLevelSelected(storyId, i);
            }
        }
    }
}
