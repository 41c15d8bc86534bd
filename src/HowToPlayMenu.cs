/*
 * Shows and hides a help panel and adds it to the escape-key handler list of either the main
 * screen or the game screen, so that Escape closes it. Opening the panel also reports an analytics
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HowToPlayMenu : MonoBehaviour, IEscapeHandler
{
    /// <summary>
    /// Records which screen's escape list Show registered with, so that Close removes the panel
    /// from that same list.
    /// </summary>
    private bool isMainScreen;

    public void Show(bool isMainScreen)
    {
        this.isMainScreen = isMainScreen;

        if (isMainScreen == true)
        {
            MainScreen.RegisterEscape(this);
        }
        else
        {
            GameScreen.RegisterEscape(this);
        }

        AmplitudeAnalytics.EventHowToPlayMenuOpen();

        gameObject.SetActive(true);
    }

    public void Close()
    {
        if (isMainScreen == true)
        {
            MainScreen.UnRegisterEscape(this);
        }
        else
        {
            GameScreen.UnRegisterEscape(this);
        }

        gameObject.SetActive(false);
    }

    public void EscapeHandler()
    {
        Close();
    }
}
