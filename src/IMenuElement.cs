/*
 * Contract for menu elements whose show and hide calls each take a callback.
 */
using UnityEngine;

public interface IMenuElement
{
    void Show(Callback callback);
    void Hide(Callback callback);
}
