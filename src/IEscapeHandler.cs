/*
 * Contract for objects that react to an escape request through one handler method.
 */
using UnityEngine;

public interface IEscapeHandler
{
    void EscapeHandler();
}
