/*
 * Enumeration of three game-over outcomes, kept as written: Time, Lifes and Victory.
 */
using UnityEngine;

public enum GameOverType
{
    Time,
    Lifes,
    Victory
}
