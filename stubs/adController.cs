// Stand-in for the game's ad service (adController.current). There is no ad network here: a
// rewarded video is reported available, and showing an ad prints one line.
using UnityEngine;

public class adController : MonoBehaviour
{
    public static adController current;

    void Awake()
    {
        current = this;
    }

    public bool isIncentivizedAvailable()
    {
        return true;
    }

    public void showAd()
    {
        Debug.Log("adController: an ad is shown");
    }
}
