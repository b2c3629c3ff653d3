/*
 * Drives the golf game's screens: the score and best score, the three remaining-shot icons, the
 * shot lock icon, the blinking shot comments and the end-of-game flow. EndGame either offers a
 * one-time video continue with a five-second countdown or settles the game at once. The countdown
 * timeout and TapContinueClicked show an ad and return to the menu. The timeout,
 * TapContinueClicked and the no-continue branch of EndGame each pass this game's score, sunk balls
 * and holes-in-one to MissionManager. Other scripts reach this object through the static instance
 * set in Awake.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UIManager : MonoBehaviour {
    public static UIManager instance;
    public GameObject lockIcon;
    public List<Image> remainingImages;
    /// <summary>
    /// Allows one video continue per game. continueGame clears it so the next EndGame hides the
    /// video button, and declining the continue sets it again.
    /// </summary>
    bool isSecondChance = true;
    public Text scoreText;
    public Text bestScoreText;
    public GameObject menuPanel, ingamePanel, endGamePanel, videoButton;

    public Image timerImage;
    public Text commentText;
    public ParticleSystem successParticle;
    public GameObject skinPanel;

    void Awake() {
        instance = this;
    }

    void Start() {
        bestScoreText.text = string.Empty + Items.bestScore;
    }
    public void ShotStatus(bool canShot) {
        if (canShot) {
            lockIcon.SetActive(false);
        } else {
            lockIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Walks the icons from the last one back: indices 2, 1, 0, with alpha 0.4 while the
    /// decremented count is still positive. For remaining = 2, images 2 and 1 are dimmed and image
    /// 0 stays opaque, so the list needs at least three images.
    /// </summary>
    public void SetRemainingShotCount(int remaining) {
        for (int i = 2; i >= 0; i--) {
            if (remaining > 0) {
                remainingImages[i].color = new Color(1, 1, 1, 0.4f);
            } else {
                remainingImages[i].color = new Color(1, 1, 1, 1);
            }
            remaining--;
        }
    }

    /// <summary>
    /// The best score rises as soon as the running score passes it, not only at the end of the
    /// game.
    /// </summary>
    public void UpdateScoreText(int score) {
        scoreText.text = score.ToString();
        if (score > Items.bestScore) {
            Items.bestScore = score;
            bestScoreText.text = string.Empty + Items.bestScore;
        }
    }

    public void StartGame() {
        foreach (Image img in remainingImages) {
            img.gameObject.SetActive(true);
        }
        ZippyTerrain2DController.instance.restart();
        menuPanel.SetActive(false);
        ingamePanel.SetActive(true);
        UpdateScoreText(0);
    }

    public void EndGame() {
        endGamePanel.SetActive(true);
        foreach (Image img in remainingImages) {
            img.gameObject.SetActive(false);
        }


        // The video option appears only while an incentivized ad is ready and the continue is
        // unused; otherwise missions are settled right away.
        if (adController.current.isIncentivizedAvailable() && isSecondChance) {
            videoButton.SetActive(true);
            // Started by name so that StopCoroutine with the same string in CancelCountDown can
            // stop it.
            StartCoroutine("CountDown");
        } else {
            videoButton.SetActive(false);

            MissionManager.instance.updateMissionValuesAtTheEndOfGame(GameController.instance.score, GameController.instance.sinkedBallCountInThisGame, GameController.instance.holeInOneCountInThisGame);

            //gorev yazilari update ediliyor.
            GameController.instance.controlMissions();
        }
        RateUs.instance.GameOver();
    }

    /// <summary>
    /// Places the particles three units above the given point before playing them.
    /// </summary>
    public void PlaySeccessParticle(Vector2 pos) {
        successParticle.transform.position = new Vector2(pos.x, pos.y + 3);
        successParticle.Play();
    }

    /// <summary>
    /// Grants a fresh set of three shots and uses up the second chance. Mission totals are not
    /// updated here, so the continued game keeps adding to the same counts.
    /// </summary>
    public void continueGame() {
        GameController.instance.remainingShotCount = 3;
        isSecondChance = false;
        foreach (Image img in remainingImages) {
            img.gameObject.SetActive(true);
        }
        menuPanel.SetActive(false);
        endGamePanel.SetActive(false);
        ingamePanel.SetActive(true);
    }

    public void CancelCountDown() {
        StopCoroutine("CountDown");
    }

    /// <summary>
    /// The countdown is stopped first so its timeout cannot repeat the ad, the menu switch and the
    /// mission update done below.
    /// </summary>
    public void TapContinueClicked() {
        CancelCountDown();
        isSecondChance = true;
        adController.current.showAd();
        menuPanel.SetActive(true);
        ingamePanel.SetActive(false);
        endGamePanel.SetActive(false);

        MissionManager.instance.updateMissionValuesAtTheEndOfGame(GameController.instance.score, GameController.instance.sinkedBallCountInThisGame, GameController.instance.holeInOneCountInThisGame);

        //gorev yazilari update ediliyor.
        GameController.instance.controlMissions();
    }

    /// <summary>
    /// Counts down five seconds once per frame, draining timerImage from 1 to 0; after 2 s,
    /// fillAmount is 0.6. At zero it hides the video button and ends the game the same way
    /// TapContinueClicked does.
    /// </summary>
    IEnumerator CountDown() {
        float timer = 5;
        timerImage.fillAmount = 1;
        while (true) {
            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;
            timerImage.fillAmount = timer / 5;
            if (timer <= 0) {
                videoButton.SetActive(false);
                break;
            }
        }
        adController.current.showAd();
        menuPanel.SetActive(true);
        ingamePanel.SetActive(false);
        endGamePanel.SetActive(false);


        MissionManager.instance.updateMissionValuesAtTheEndOfGame(GameController.instance.score, GameController.instance.sinkedBallCountInThisGame, GameController.instance.holeInOneCountInThisGame);

        //gorev yazilari update ediliyor.
        GameController.instance.controlMissions();
    }

    /// <summary>
    /// Codes 0 to 3 pick a message. Any other value keeps the previous text but still flashes it.
    /// Stopping before starting makes a new comment restart the blink from the beginning.
    /// </summary>
    public void arrangeCommentText(int showType) {
        switch (showType) {
            case 0:
                commentText.text = "OUT OF BOUNDS";
                break;
            case 1:
                commentText.text = "HOLE IN ONE x"+ GameController.instance.consequtivePerfect;
                break;
            case 2:
                commentText.text = "BOGEY";
                break;
            case 3:
                commentText.text = "DOUBLE-BOGEY";
                break;
        }
        StopCoroutine("flashCommentText");
        StartCoroutine("flashCommentText");
    }

    /// <summary>
    /// Blinks at 0.15 s steps: visible on counts 8, 6, 4 and 2 and hidden on the odd counts, about
    /// 1.2 s in all.
    /// </summary>
    IEnumerator flashCommentText() {
        int repeatCount = 8;
        do {
            yield return new WaitForSeconds(0.15f);
            if (repeatCount % 2 == 0) {
                commentText.gameObject.SetActive(true);
            } else {
                commentText.gameObject.SetActive(false);
            }
            repeatCount--;
        } while (repeatCount > 0);
        commentText.gameObject.SetActive(false); // burada gizlemek daha mantikli
    }

    public void showOrHideSkinPanel(bool state) {
        skinPanel.gameObject.SetActive(state);
    }
}
