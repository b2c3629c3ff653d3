/*
 * Keeps mission progress in PlayerPrefs for skin unlocks. updateMissionValuesAtTheEndOfGame folds
 * one finished game into the stored stats. Total counters add the game's values. The "in one game"
 * properties keep personal bests, because their setters write only when the new value is larger.
 * completedMissions lists unlocked skin ids between underscores.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour
{

    public static MissionManager instance;

    void Awake()
    {
        instance = this;
    }

    public void updateMissionValuesAtTheEndOfGame(int scoreInThisGame, int sinkedBallCountInThisGame, int holeInOneCountInThisGame)
    {
        Debug.Log(" $$$ scoreInThisGame : " + scoreInThisGame);
        Debug.Log(" $$$ sinkedBallCountInThisGame : " + sinkedBallCountInThisGame);
        Debug.Log(" $$$ holeInOneCountInThisGame : " + holeInOneCountInThisGame);
        ScoreInOneGame = scoreInThisGame;
        // Also counts the game toward the PLAY_COUNT mission.
        PlayCount++;
        //---sinked ball----
        SinkedBallCountInOneGame = sinkedBallCountInThisGame;
        SinkedBallCountInTotal += sinkedBallCountInThisGame;
        //-------------------
        //---hole in one ----
        HoleInOneCountInOneGame = holeInOneCountInThisGame;
        HoleInOneCountInTotal += holeInOneCountInThisGame;
        //-------------------
    }

    /// <summary>
    /// Defaults to "_0_", so skin 0 counts as complete. SkinGridItem appends "id_", which turns it
    /// into "_0_3_", and looks ids up as "_id_".
    /// </summary>
    public string completedMissions
    {
        set { PlayerPrefs.SetString("completedMissions", value); }
        get { return PlayerPrefs.GetString("completedMissions", "_0_"); }
    }
    public int ScoreInOneGame
    {
        set
        {
            // Keeps the best only: with 12 stored, assigning 9 leaves 12.
            if (ScoreInOneGame < value)
                PlayerPrefs.SetInt("ScoreInOneGame", value);
        }
        get { return PlayerPrefs.GetInt("ScoreInOneGame", 0); }
    }
    public int PlayCount
    {
        set { PlayerPrefs.SetInt("PlayCount", value); }
        get { return PlayerPrefs.GetInt("PlayCount", 0); }
    }
    public int SinkedBallCountInTotal
    {
        set { PlayerPrefs.SetInt("SinkedBallCountInTotal", value); }
        get { return PlayerPrefs.GetInt("SinkedBallCountInTotal", 0); }
    }
    public int SinkedBallCountInOneGame
    {
        set
        {
            if (SinkedBallCountInOneGame < value)
                PlayerPrefs.SetInt("SinkedBallCountInOneGame", value);
        }
        get { return PlayerPrefs.GetInt("SinkedBallCountInOneGame", 0); }
    }

    public int HoleInOneCountInTotal
    {
        set { PlayerPrefs.SetInt("HoleInOneCountInTotal", value); }
        get { return PlayerPrefs.GetInt("HoleInOneCountInTotal", 0); }
    }
    public int HoleInOneCountInOneGame
    {
        set
        {
            if (HoleInOneCountInOneGame < value)
                PlayerPrefs.SetInt("HoleInOneCountInOneGame", value);
        }
        get { return PlayerPrefs.GetInt("HoleInOneCountInOneGame", 0); }
    }
}
