using System;

/// <summary>
/// State shared by the scripts: score, the held gun's ammo as the HUD shows it, the player's health
/// and the game's flags. It survives level loads.
/// </summary>
[Serializable]
public class GlobalVars
{
    public static int score;
    public static int highScore;
    public static int enemiesCreated;
    public static int currentAmmo;
    public static int maxCurrentAmmo;
    public static int magazineAmmo;
    public static int maxMagazineAmmo;
    public static float playerHealth = 100;
    public static bool playerDetected;
    public static bool paneteDead;
    public static bool aiming;
    public static bool isPaused;
}
