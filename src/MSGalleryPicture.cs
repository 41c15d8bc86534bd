/*
 * Sets up one gallery thumbnail from a level's scene settings, taking the regular or end image id
 * according to isEndPicture. Init decides whether the picture is locked and then colors and
 * enables the button and the title objects to match; ShowImage later opens the image through
 * MainScreen using the stored settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSGalleryPicture : MonoBehaviour {
    [Header("Settings")]
    public bool          isEndPicture;
    GameSceneSettings    sceneSettings;
    [Header("Colors")]
    public Color         frameLockColor;

    [Header("UI elements")]
    public Button        levelImage;
    public Image         frame;
    public GameObject[]  titles;

    string               imageName;

    public void Init(GameSceneSettings sceneSettings) {
        this.sceneSettings = sceneSettings;

        if(isEndPicture) {
            imageName = (sceneSettings == null) ? string.Empty : sceneSettings.levelEndImageId;
        } else {
            imageName = (sceneSettings == null) ? string.Empty : sceneSettings.levelImageId;
        }
        
        // Locked when there are no settings or no image id; only this case hides the image button,
        // while the end-picture lock below keeps it visible but blacked out.
        bool isImageLocked = ((sceneSettings == null) || string.IsNullOrEmpty(imageName));
        levelImage.gameObject.SetActive(!isImageLocked);

        bool isPlayerFinishGame = ApplicationManager.playerSettings.isGameFinish;
        // End pictures stay locked until the player has finished the game, even when an image id
        // exists.
        if (!isPlayerFinishGame && isEndPicture) {
            isImageLocked = true;
        }

        if(!isImageLocked) {
            levelImage
                .targetGraphic.gameObject.GetComponent<Image>().sprite = ApplicationManager.GetLevelImageIco(imageName);
            levelImage.interactable = true;
            levelImage.image.color  = Color.white;
            frame.color             = Color.white;
        } else {
            levelImage.interactable = false;
            levelImage.image.color  = Color.black;
            frame.color             = frameLockColor;
        }

        // Titles show exactly when the picture is locked, since interactable is false only in the
        // locked branch.
        foreach(GameObject title in titles) {
            title.SetActive(!levelImage.interactable);
        }
    }

    public void ShowImage() {
        MainScreen.ShowLevelGuideImage(sceneSettings.storyId, sceneSettings.levelId, imageName);
    }
}
