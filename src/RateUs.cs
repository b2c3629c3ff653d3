/*
 * Counts app launches in PlayerPrefs and, on the first GameOver of a session, shows the Android
 * rate popup. It does so only from the second launch onward and only if the player has not yet
 * answered yes or no. OnRatePopUpClose hides every popup and records the answer. The iOS popup is
 * only ever hidden, never filled or shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
    public GameObject RateUsPanel;
    public GameObject androidPopUp;
    public GameObject iosPopUp;

    public Text androidTitle;
    public Text androidBody;
    public Text androidYes;
    public Text androidNo;
    public Text androidLater;

    public Text iosTitle;
    public Text iosBody;
    public Text iosYes;
    public Text iosNo;
    public Text iosLater;

    /// <summary>
    /// Includes the current launch, so the second launch reads 2.
    /// </summary>
    private int openCount;
    private int gameOverCount=0;

    public static RateUs instance;

    private string androidUrl = "https://play.google.com/store/apps/details?id=com.example.sampleapp";
    private string iosUrl = string.Empty;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        gameOverCount = 0;
        openCount = PlayerPrefs.GetInt("gameOpenCount", 0);
        openCount++;
        PlayerPrefs.SetInt("gameOpenCount", openCount);
    }

    public void GameOver()
    {
        gameOverCount++;
        // Only the first GameOver call in a session gets past here; the counter resets in Start.
        if(gameOverCount>1){
            return;
        }
        if (openCount >= 2 && PlayerPrefs.GetInt("isRate",0)==0)
        {
            
            androidTitle.text = "Like this game?";
            androidBody.text = "Please rate us to support future updates!";
            androidLater.text = "LATER";
            androidNo.text = "NO";
            androidYes.text = "YES";
            androidPopUp.SetActive(true);
            RateUsPanel.SetActive(true);
            
        }
    }
    public void OnRatePopUpClose(int result)
    {
        RateUsPanel.SetActive(false);
        androidPopUp.SetActive(false);
        iosPopUp.SetActive(false);
        // -1 (no) and 1 (yes) set isRate so the popup never returns; 0 (later) leaves it, so a
        // later session can show it again.
        switch (result)
        {
            //no
            case -1:
            PlayerPrefs.SetInt("isRate",1);
            break;
            //later
            case 0:
            break;
            //yes
            case 1:
            PlayerPrefs.SetInt("isRate",1);
            if (!string.IsNullOrEmpty(androidUrl))
            {
                Application.OpenURL(androidUrl);
            }
            break;
        }
    }
}
