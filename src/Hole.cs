/*
 * Switches a hole's colliders and flag on or off together, and every hole starts switched off in
 * Awake. disableBottomCollider turns off only the bottom edge collider and leaves its object
 * active; the ball calls it when it sinks.
 */
using UnityEngine;

public class Hole : MonoBehaviour {

    public bool holeState;
    public GameObject bottomCollider;
    public GameObject upperCollider;
    public GameObject finishedCollider;
    public GameObject flagGo;
	void Awake () {
        enableDisableHole(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// The edge collider's enabled flag and the object's active state are both set.
    /// </summary>
    public void enableDisableHole(bool state){
        bottomCollider.GetComponent<EdgeCollider2D>().enabled = state;
        bottomCollider.SetActive(state);
        upperCollider.SetActive(state);
        finishedCollider.SetActive(state);
        flagGo.SetActive(state);
        holeState = state;
    }
     public void disableBottomCollider(){
        bottomCollider.GetComponent<EdgeCollider2D>().enabled = false;
    }
}
