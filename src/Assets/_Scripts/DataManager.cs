/*
 * Static music toggle, plus the game's Google Play page address.
 */
using UnityEngine;

public class DataManager
{
    public static bool MusicON_OFF;

    public static string GameUrl
    {
        get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
    }
}
