/*
 * One cell of the skin selection grid. init binds it to an index and a SkinEntity, shows the
 * mission text, and decides whether the cell is locked. An id found in completedMissions unlocks
 * the cell at once. Otherwise checkForUnlock compares the MissionManager stat for the mission type
 * against missionAchieveValue, then either unlocks and records the id or shows "progress/target".
 * GameController calls checkForUnlock again through controlMissions. Clicking an unlocked cell
 * clears every highlight and applies the skin through SkinManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinGridItem : MonoBehaviour
{
    /// <summary>
    /// Index into SkinManager's skinEntityList, and the key written to completedMissions.
    /// </summary>
    private int id = 0;
    private bool unlocked = false;
    private SkinEntity skinEntity;
    private string missionText;
    public Text percentageText;
    public Text missionDescriptionText;
    public Image bg;
    public Image selectedImage;
    public Image perde;
    public Image skinMiniIcon;

    void Start()
    {

    }

    public void init(int idIn, SkinEntity skinEntityIn)
    {
        id = idIn;
        skinEntity = skinEntityIn;
        bg.color = skinEntity.panelBgColor;
        skinMiniIcon.sprite = skinEntity.miniIcon;
        selectedImage.gameObject.SetActive(false);
        perde.gameObject.SetActive(true);
        missionDescriptionText.text = getMissionText();
        // The surrounding underscores make the match exact: "_1_" is not found in "_11_", while
        // "_0_3_" contains both "_0_" and "_3_".
        if (MissionManager.instance.completedMissions.Contains("_" + id.ToString() + "_"))
        {
            //--->>> mission complete
            percentageText.text = skinEntity.missionAchieveValue + "/" + skinEntity.missionAchieveValue;
            unlocked = true;
            perde.gameObject.SetActive(false);
            // Highlights the cell whose id matches the stored selection.
            if (SkinManager.instance.LastSelectedSkinID == id)
            {
                Debug.Log(" $$$ This skin is selected one : " + id);
                selectedImage.gameObject.SetActive(true);
            }
        }
        else
        {
            checkForUnlock();
        }

        // Cell 0 hides its mission and progress texts; the default "_0_" already unlocks it.
        if (id == 0)
        {
            missionDescriptionText.gameObject.SetActive(false);
            percentageText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clicks on locked cells do nothing. The other cells are unhighlighted before this one is
    /// marked.
    /// </summary>
    public void clicked()
    {
        Debug.Log(" $$$ Clciked to id :" + id);
        if (unlocked)
        {
            GameController.instance.unselectedAllSkins();
            SkinManager.instance.setSelectedSkin(id);
            selectedImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Because completedMissions always ends in "_", appending "id_" keeps it delimited: "_0_"
    /// becomes "_0_4_". The early return in checkForUnlock stops a second append.
    /// </summary>
    public void unlock()
    {
        percentageText.text = skinEntity.missionAchieveValue + "/" + skinEntity.missionAchieveValue;
        MissionManager.instance.completedMissions += id.ToString() + "_";
        unlocked = true;
        perde.gameObject.SetActive(false);
    }

    public void unselect()
    {
        selectedImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every case follows the same pattern. For a PLAY_COUNT target of 10, a PlayCount of 7 shows
    /// "7/10", and reaching 10 unlocks the cell and shows "10/10". An unmatched mission type
    /// changes nothing.
    /// </summary>
    public void checkForUnlock()
    {
        if (unlocked) return;
        switch (skinEntity.missionType)
        {
            case MissionType.SCORE_IN_ONE_GAME:
                if (MissionManager.instance.ScoreInOneGame >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.ScoreInOneGame + "/" + skinEntity.missionAchieveValue;
                }
                break;
            case MissionType.PLAY_COUNT:
                if (MissionManager.instance.PlayCount >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.PlayCount + "/" + skinEntity.missionAchieveValue;
                }
                break;
            case MissionType.SINKED_BALL_COUNT_IN_TOTAL:
                if (MissionManager.instance.SinkedBallCountInTotal >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.SinkedBallCountInTotal + "/" + skinEntity.missionAchieveValue;
                }
                break;
            case MissionType.SINKED_BALL_COUNT_IN_ONE_GAME:
                if (MissionManager.instance.SinkedBallCountInOneGame >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.SinkedBallCountInOneGame + "/" + skinEntity.missionAchieveValue;
                }
                break;
            case MissionType.HOLE_IN_ONE_COUNT_TOTAL:
                if (MissionManager.instance.HoleInOneCountInTotal >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.HoleInOneCountInTotal + "/" + skinEntity.missionAchieveValue;
                }
                break;
            case MissionType.HOLE_IN_ONE_COUNT_IN_ONE_GAME:
                if (MissionManager.instance.HoleInOneCountInOneGame >= skinEntity.missionAchieveValue)
                {
                    unlock();
                }
                else
                {
                    percentageText.text = MissionManager.instance.HoleInOneCountInOneGame + "/" + skinEntity.missionAchieveValue;
                }
                break;
        }
    }
    /// <summary>
    /// Returns an empty string for a mission type with no case.
    /// </summary>
    string getMissionText()
    {
        switch (skinEntity.missionType)
        {
            case MissionType.SCORE_IN_ONE_GAME:
                return "SCORE " + skinEntity.missionAchieveValue + " POINTS IN ONE GAME TO UNLOCK THIS SKIN";
            case MissionType.PLAY_COUNT:
                return "PLAY " + skinEntity.missionAchieveValue + " GAMES TO UNLOCK THIS SKIN";
            case MissionType.SINKED_BALL_COUNT_IN_TOTAL:
                return "SINK THE BALL INTO THE HOLE " + skinEntity.missionAchieveValue + " TIMES TO UNLOCK THIS SKIN";
            case MissionType.SINKED_BALL_COUNT_IN_ONE_GAME:
                return "SINK THE BALL INTO THE HOLE " + skinEntity.missionAchieveValue + " TIMES IN ONE GAME TO UNLOCK THIS SKIN";
            case MissionType.HOLE_IN_ONE_COUNT_TOTAL:
                return "MAKE " + skinEntity.missionAchieveValue + " HOLES IN ONE TO UNLOCK THIS SKIN";
            case MissionType.HOLE_IN_ONE_COUNT_IN_ONE_GAME:
                return "MAKE " + skinEntity.missionAchieveValue + " HOLES IN ONE IN A SINGLE GAME TO UNLOCK THIS SKIN";
        }
        return string.Empty;
    }

}
