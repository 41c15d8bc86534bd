/*
 * Opens and closes a panel, registering it for Escape with the main screen or the game screen,
 * depending on where it was shown, and unregistering it from that same screen on close, which
 * Escape also triggers.
 */
using UnityEngine;

public class AuthorsMenu : MonoBehaviour, IEscapeHandler
{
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
