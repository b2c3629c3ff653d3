/*
 * Keeps the best score in PlayerPrefs under "bestScore", with a default of 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Items
{
    public static int bestScore
    {
        get { return PlayerPrefs.GetInt("bestScore", 0); }
        set { PlayerPrefs.SetInt("bestScore", value); }
    }
}
