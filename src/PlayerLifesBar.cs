/*
 * Builds the player's heart row and removes hearts from the last one backward. When the
 * advanced-life setting is on, the last heart is a bonus heart: it starts hidden and is revealed
 * by ShowAdvancedLife, and its screen position is available to the fly-in animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerLifesBar : MonoBehaviour
{
    public static PlayerLifesBar instance;
    public Life pHeart;
    List<Life> lifes;
    public static Life advancedLife;

    private void Awake()
    {
        instance = this;
    }

    public static void Init(int lifesCount)
    {
        // Hide all childs
        instance.lifes = new List<Life>();
        foreach (Transform child in instance.transform)
        {
            Destroy(child.gameObject);
        }

        // Render
        for (int i = 0; i < lifesCount; i++)
        {
            Life newLife = Instantiate(instance.pHeart, instance.transform);
            instance.lifes.Add(newLife);
            // Only the final iteration decides advancedLife. With 3 lives and the setting on,
            // hearts 0 and 1 are visible and heart 2 is hidden and stored; with the setting off,
            // advancedLife ends null.
            bool isAdvancedLife = (ApplicationManager.playerSettings.AdvancedLife && i == lifesCount-1);
            advancedLife = (isAdvancedLife ? newLife : null);
            // Activating before touching sRenderer lets Awake fill it in if the template is
            // inactive.
            newLife.gameObject.SetActive(true);
            newLife.sRenderer.enabled = (!advancedLife);
        }
    }

    public static void TakeLife()
    {
        // The bonus heart, being last, is the first one lost.
        for (int i = instance.lifes.Count - 1; i >= 0; i--)
        {
            if (!instance.lifes[i].isLost)
            {
                instance.lifes[i].LostLife();
                break;
            }
        }
    }

    public static void ShowAdvancedLife() {
        if(advancedLife != null) {
            advancedLife.sRenderer.enabled = true;
            
        }
    }

    public static Vector2 GetAdvancedLifePosition() {
        // Returns Vector2.zero when there is no bonus heart.
        Vector2 pos = Vector2.zero;
        if(advancedLife != null) {
           pos =  advancedLife.GetComponent<RectTransform>().position;
        }
        return pos;
    }

}
