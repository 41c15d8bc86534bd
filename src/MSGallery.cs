/*
 * Fills the gallery's picture slots from a level list by matching index and opens or closes the
 * gallery through the main screen's escape list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MSGallery : MonoBehaviour, IEscapeHandler
{
    public List<GameSceneSettings> storyImagesId;
    public List<MSGalleryPicture> pictures;

    public MSGalleryPicture lastImage;

    public void Init(List<GameSceneSettings> level)
    {
        storyImagesId = level;

        // Slots past the end of the level list are not initialized. The last image always shows
        // story 21, level 0, whatever the list holds.
        for (int i = 0; i < pictures.Count; i++)
        {
            if (i < storyImagesId.Count)
            {
                pictures[i].Init(storyImagesId[i]);
            }
        }

        lastImage.Init(ApplicationManager.GetLevel(21, 0));
    }

    public void Show()
    {
        MainScreen.RegisterEscape(this);
        gameObject.SetActive(true);
    }

    public void Close()
    {
        MainScreen.UnRegisterEscape(this);
        gameObject.SetActive(false);
    }

    public void EscapeHandler()
    {
        Close();
    }
}
