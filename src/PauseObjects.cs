/*
 * Relays a pause flag to the handlers on OnPause; at least one must be attached, because invoking
 * a null delegate throws.
 */
using UnityEngine;
using UnityEngine.Events;

public class PauseObjects : MonoBehaviour
{
    public delegate void PauseState(bool value);
    public PauseState OnPause;

    public void SetPause(bool value) {
        OnPause(value);
    }

}
