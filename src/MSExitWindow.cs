/*
 * An exit confirmation window on the main screen. Escape unregisters and hides it, and Exit asks
 * the application to quit.
 */
using UnityEngine;


public class MSExitWindow : MonoBehaviour, IEscapeHandler
{
    public void Show()
    {
        MainScreen.RegisterEscape(this);

        gameObject.SetActive(true);
    }

    public void EscapeHandler()
    {
        MainScreen.UnRegisterEscape(this);
        gameObject.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
