/*
 * Names of the three top-level screens: loading, main and game.
 */
using UnityEngine;

public enum MenuNames
{
    LoadingScreen,
    MainScreen,
    GameScreen,
}
