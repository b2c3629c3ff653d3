/*
 * Singleton that runs a round: it keeps the shot count, score, hole-in-one streak and per-game
 * tallies, and it drives the shot indicator dots and the skin grid. StartGame resets everything
 * and gives three shots. continueGame resets only the shots and the streak, so the score carries
 * over. The ball calls MissedShot when it stops, and calls arrangeCommentTextAndScore and then
 * SuccessfulShot when it sinks. Start builds the indicator and grid and reads
 * SkinManager.instance, which is set in that class's Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach the controller through this field.
    /// </summary>
    public static GameController instance;
    public int remainingShotCount;
    /// <summary>
    /// Replaced in Start by ten new renderers, which matches the 1..10 magnitude that SetIndicator
    /// receives.
    /// </summary>
    public SpriteRenderer[] indicatorPoints;
    public GameObject indicatorPrefab;
    public GameState gameState;
    public BallController ball;
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int consequtivePerfect = 1;

    [HideInInspector]
    public int sinkedBallCountInThisGame;
    [HideInInspector]
    public int holeInOneCountInThisGame;
    public Transform gridParent;
    public GameObject GridItemPrefab;
    private List<SkinGridItem> skinGridItemList;
    void Awake()
    {
        skinGridItemList = new List<SkinGridItem>();
        instance = this;
    }

    void Start()
    {
        gameState = GameState.Menu;
        indicatorPoints = new SpriteRenderer[10];
        for (int i = 0; i < indicatorPoints.Length; i++)
        {
            GameObject go = Instantiate(indicatorPrefab);
            indicatorPoints[i] = go.GetComponent<SpriteRenderer>();
            go.SetActive(false);
        }

        // Makes six cells, one for each of indices 0–5 of SkinManager's skinEntityList, so that
        // list needs at least six entries.
        for (int i = 0, maxCount = 6; i < maxCount; i++)
        {
            GameObject go = Instantiate(GridItemPrefab);
            go.transform.SetParent(gridParent);
            go.transform.localScale = Vector2.one;
            SkinGridItem skinGridItem = go.GetComponent<SkinGridItem>();
            skinGridItem.init(i, SkinManager.instance.skinEntityList[i]);
            skinGridItemList.Add(skinGridItem);
        }
    }

    /// <summary>
    /// While S or P is held, score or PlayCount grows by one every frame.
    /// </summary>
    public void Update(){
        if(Input.GetKey(KeyCode.S)){
            score +=1;
        }
        
        if(Input.GetKey(KeyCode.P)){
            MissionManager.instance.PlayCount +=1;
        }
    }
    public void unselectedAllSkins()
    {
        foreach (SkinGridItem skinGridItem in skinGridItemList)
        {
            skinGridItem.unselect();
        }
    }
    public void controlMissions(){
        foreach (SkinGridItem skinGridItem in skinGridItemList)
        {
            skinGridItem.checkForUnlock();
        }
    }

    public void StartGame()
    {
        consequtivePerfect = 1;
        score = 0;
        sinkedBallCountInThisGame = 0;
        holeInOneCountInThisGame = 0;
        remainingShotCount = 3;
        UIManager.instance.SetRemainingShotCount(remainingShotCount);
        UIManager.instance.ShotStatus(true);
        UIManager.instance.StartGame();
        gameState = GameState.InGame;
        ball.StartGame();
    }
    public void continueGame()
    {
        consequtivePerfect = 1;
        remainingShotCount = 3;
        UIManager.instance.SetRemainingShotCount(remainingShotCount);
        UIManager.instance.ShotStatus(true);
        UIManager.instance.continueGame();
        gameState = GameState.InGame;
        ball.StartGame();
    }

    /// <summary>
    /// Scores a sunk ball from the shots still left on this hole. With 3 left (no miss) it is a
    /// hole in one: two in a row add 2 and then 3, for a total of 5. With 2 left it adds 1 and
    /// resets the streak; with fewer it adds nothing. messageType 1, 2 or 3 is passed on to the UI.
    /// </summary>
    public void arrangeCommentTextAndScore()
    {
        Debug.Log(" $$$ FOR COMMENT - remainingShotCount : " + remainingShotCount);
        int messageType = 0;
        if (remainingShotCount == 3)
        {
            messageType = 1;//HOLE IN ONE
            consequtivePerfect++;
            holeInOneCountInThisGame++;
            score += consequtivePerfect;
        }
        else if (remainingShotCount == 2)
        {
            consequtivePerfect = 1;
            messageType = 2;
            score++;
        }
        else
        {
            consequtivePerfect = 1;
            messageType = 3;
        }
        UIManager.instance.UpdateScoreText(score);
        
        UIManager.instance.arrangeCommentText(messageType);
    }

    public void SuccessfulShot()
    {
        sinkedBallCountInThisGame++;
        SetNewTour();

    }

    /// <summary>
    /// The third miss on a hole brings the count to 0, which stops ball input and ends the game.
    /// </summary>
    public void MissedShot()
    {
        remainingShotCount--;
        if (remainingShotCount <= 0)
        {
            ball.canShot = false;
            ball.isActive = false;
            UIManager.instance.EndGame();
        }
    }

    /// <summary>
    /// Called after a sink, giving the next hole three shots again.
    /// </summary>
    public void SetNewTour()
    {
        remainingShotCount = 3;
        UIManager.instance.SetRemainingShotCount(remainingShotCount);
    }
    public void ShowIndicator()
    {
        for (int i = 0; i < indicatorPoints.Length; i++)
        {
            indicatorPoints[i].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Places each dot at 0.25 + 0.4·(i+1) units from the ball along dir, so the first is at 0.65
    /// and the tenth at 4.25. The first `magnitude` dots are opaque and the rest have alpha 0.4. A
    /// zero dir normalizes to zero, which stacks every dot on the ball.
    /// </summary>
    public void SetIndicator(Vector2 startPosition, Vector2 dir, int magnitude)
    {
        startPosition = startPosition + dir.normalized * 0.25f;
        for (int i = 0; i < indicatorPoints.Length; i++)
        {
            if (i + 1 <= magnitude)
            {
                indicatorPoints[i].color = new Color(1, 1, 1, 1);
            }
            else
            {
                indicatorPoints[i].color = new Color(1, 1, 1, 0.4f);
            }
            indicatorPoints[i].transform.position = startPosition + dir.normalized * (i + 1) * 0.4f;
        }
    }
    public void HideIndicator()
    {
        for (int i = 0; i < indicatorPoints.Length; i++)
        {
            indicatorPoints[i].gameObject.SetActive(false);
        }
    }
}
