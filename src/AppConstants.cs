/*
 * Enumerations for game scenes, Android storefronts and three square grid sizes.
 */
using UnityEngine;

public enum Scene {
	MainMenu,
	LevelSelect,
	GamePlay
}

public enum AndroidStore
{
    GOOGLE_PLAY,
    AMAZON
}

public enum GameGridDimension
{
    Grid4x4,
    Grid5x5,
    Grid6x6
}
