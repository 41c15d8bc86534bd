/*
 * Opens the cheat panel after repeated clicks on this element, but only when running in the
 * editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MSActivateCheatPanel : MonoBehaviour, IPointerClickHandler
{
    private int ClicksAttempt = 10;
    private int Clicks;
    public MSCheatPanel cheatPanel;

    private void OnEnable()
    {
        Clicks = 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The first ten clicks are only counted. The eleventh opens the panel and resets the
        // count. Outside the editor the count stays at ten and later clicks do nothing.
        if (Clicks >= ClicksAttempt)
        {
            if (Application.isEditor)
            {
                cheatPanel.Show();
                Clicks = 0;
            }
        }
        else
        {
            Clicks += 1;
        }
    }
}
