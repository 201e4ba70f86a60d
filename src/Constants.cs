using UnityEngine;

/// <summary>
/// Values shared across the game's scripts.
/// </summary>
public static class Constants
{
    // The camera's background after a loss.
    public static Color red = new Color(0.7f, 0.05f, 0.05f, 1);
}
