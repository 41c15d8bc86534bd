/*
 * Shows the cheat panel with the sound at index 0 of its audio element and registers it on the
 * main screen's escape list. Close or Escape unregisters and hides it.
 */
using UnityEngine;


public class MSCheatPanel : MonoBehaviour, IEscapeHandler
{
    public void Show()
    {
        GetComponent<AudioManagerElement>().Play(0);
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
