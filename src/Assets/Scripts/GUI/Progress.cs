/*
 * Stores the player's level index and a finished flag in PlayerPrefs under fixed keys, so both
 * persist between runs; finished is saved as 1 or 0.
 */
using UnityEngine;

public static class Progress
{
    public static int levelProgress
    {
        get
        {
            return PlayerPrefs.GetInt("progressLevel", 0);
        }
        set
        {
            PlayerPrefs.SetInt("progressLevel", value);
        }
    }

    public static bool finished
    {
        get
        {
            return PlayerPrefs.GetInt("progressFinished", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("progressFinished", value ? 1 : 0);
        }
    }
}
