/*
 * Draws one level button inside a story block: its number, star rating, frame and image. Init
 * stores the level's progress and parent block and calls CheckStatus to set colors and
 * interactivity; Select paints the selected state, and a click either selects the level through
 * the parent block or, when it is already selected, starts it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSLevel : MonoBehaviour {
    [Header("Colors")]
    public Color         selectedColor;
    public Color         openedStarColor;
    public Color         closedStarColor;
    public Color         frameLockColor;

    [Header("Settings")]
    public bool          isBossLevel;
    public Text          txNumber;
    public List<Image>   offStars;

    string               imgId;

    [Header("UI elements")]
    public Button        levelImage;
    public Image         frame;
    public Button        btnNumber;

    Level                levelStats;
    int                  id;

    MSStoryBlock         parentBlock;

    public bool isSelected;

    public virtual void Init(int buttonId, Level level, string imageId, MSStoryBlock parentBlock) {
        this.parentBlock = parentBlock;

        id       = buttonId;
        imgId    = imageId;

        levelStats = level;

        // Restores normal scale because MSStoryBlock pulses this text while the level is selected.
        txNumber.transform.localScale = new Vector3(1f, 1f, 1f);

        CheckStatus();

        gameObject.SetActive(true);
    }

    public void Select(bool value) {
        isSelected = value;

        // Both normal and highlighted colors change so the selected tint holds under the pointer.
        ColorBlock colorBlock           = btnNumber.colors;
        colorBlock.highlightedColor     = value ? selectedColor : Color.white;
        colorBlock.normalColor          = value ? selectedColor : Color.white;

        btnNumber.colors = colorBlock;
    }

    public void ShowLevelImage() {
        MainScreen.ShowLevelGuideImage(levelStats.storyId, levelStats.levelId, imgId);
    }

    public void ClickSelectlevel() {
        // A first click selects through the parent block; a second click on the selected level
        // starts it.
        if (isSelected) {

            MainScreen.instance.StartLevel();
        } else {

            parentBlock.SelectLevel(id);
        }
    }

    void CheckStatus() {
        // No progress record means the level shows fully locked: no clicks, all stars closed, lock
        // frame color.
        if(levelStats == null) {
            btnNumber.interactable   = false;
            levelImage.interactable  = false;

            for(int i = 0; i < offStars.Count; i++)
                offStars[i].color = closedStarColor;

            frame.color              = frameLockColor;
            return;
        }

        // The first stars entries light up; e.g. stars = 2 with three star images lights indexes 0
        // and 1 and leaves 2 closed.
        for(int i = 0; i < offStars.Count; i++) {
            offStars[i].color = (i < levelStats.stars) ? openedStarColor : closedStarColor;
        }

        // A locked level keeps its image clickable but disables the number button, so it can't be
        // selected.
        btnNumber.interactable  = !levelStats.isLock;
        levelImage.interactable = true;

        frame.color             = Color.white;
    }
}
