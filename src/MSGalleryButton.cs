/*
 * Sets up the preview pictures on the gallery button for the selected story. Normal stories show
 * one slot per opened image, while the boss story uses a fixed two-slot layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class MSGalleryButton : MonoBehaviour
{
    [Header("Images")]
    public List<MSGalleryPicture> storyImages;

    public void InitImages(List<GameSceneSettings> levels, int imagesCount)
    {
        for (int i = 0; i < storyImages.Count; i++)
        {
            storyImages[i].isEndPicture = false;

            // Slots below imagesCount are shown, and a shown slot past the end of levels gets
            // null. For example, 3 slots, a count of 2 and one level give: that level, null,
            // hidden.
            bool isActive = i < imagesCount;

            storyImages[i].gameObject.SetActive(isActive);

            GameSceneSettings lvl = i < levels.Count ? levels[i] : null;


            if (isActive)
            {
                storyImages[i].Init(lvl);
            }
        }
    }

    public void InitBossImages(List<GameSceneSettings> levels, int imagesCount)
    {
        // The first two slots both use the first level, or null when there is none, and the second
        // is flagged as the end picture. The third is hidden, so storyImages must have at least
        // three entries.
        if(levels.Count > 0)
        {

            storyImages[0].isEndPicture = false;
            storyImages[0].gameObject.SetActive(true);
            storyImages[0].Init(levels[0]);

            storyImages[1].isEndPicture = true;
            storyImages[1].gameObject.SetActive(true);
            storyImages[1].Init(levels[0]);

            storyImages[2].isEndPicture = false;
            storyImages[2].gameObject.SetActive(false);
        }
        else
        {
            storyImages[0].isEndPicture = false;
            storyImages[0].gameObject.SetActive(true);
            storyImages[0].Init(null);

            storyImages[1].isEndPicture = true;
            storyImages[1].gameObject.SetActive(true);
            storyImages[1].Init(null);

            storyImages[2].isEndPicture = false;
            storyImages[2].gameObject.SetActive(false);
        }
    }
}
