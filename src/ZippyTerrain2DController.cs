/*
 * Runs an endless course of three ZippyTerrain2D segments around the ball. restart lays out a
 * random start segment with a random pooled segment on each side. Each sunk hole calls
 * moveToNextHole, which recycles the left segment once the ball has passed the right one and drops
 * the ball onto the hole. Tween callbacks then move the camera ahead, reset the checkpoint and
 * enable one new hole. Pooled segments live under groundContainer and are taken by reparenting
 * them under this object. Every frame the ball returns to the checkpoint if it leaves the view
 * bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;

public enum GameState { Menu, InGame};
public class ZippyTerrain2DController : MonoBehaviour 
{
		[Header("Endless Settings")]
	public Transform groundContainer;

	public List<ZippyTerrain2D> startGroundList;

    public BallController ballController;

	ZippyTerrain2D leftGround;
	ZippyTerrain2D middleGround;
	ZippyTerrain2D rightGround;

	[Header("Parallax Scrolling")]
	public bool parallaxScrolling;

	public float xSpeed = 1;
	public float ySpeed = 1;
	public float yOffset;

    /// <summary>
    /// Raised by one for each sunk hole and only logged.
    /// </summary>
    private int currentTargetHole = 1;
    public static ZippyTerrain2DController instance;

    private Vector3 checkPoint;

    /// <summary>
    /// Every terrain, including inactive pooled ones, is gathered once in Awake so that skin
    /// textures reach all of them.
    /// </summary>
    private List<ZippyTerrain2D> allTerrainList;

    Hole enteredHole;

    public void Awake() {
        instance = this;

        allTerrainList = new List<ZippyTerrain2D>();
        allTerrainList.AddRange(startGroundList);
        foreach (ZippyTerrain2D terrain in groundContainer.GetComponentsInChildren<ZippyTerrain2D>(true)) {
            allTerrainList.Add(terrain);
        }

        updateCameraBounds();
    }

	/// <summary>
	/// Reparenting the picked child out of groundContainer removes it from the pool. A segment in
	/// use therefore cannot be drawn again until it is put back.
	/// </summary>
	ZippyTerrain2D GetRandomGround()
	{
		ZippyTerrain2D ret = groundContainer.GetChild(UnityEngine.Random.Range(0, groundContainer.childCount)).GetComponent<ZippyTerrain2D>();
		ret.transform.parent = transform;

		ret.gameObject.SetActive(true);

		return ret;
	}

	/// <summary>
	/// Stores each pooled segment's current parent, inactive ones included, so that moveToNextHole
	/// can return a recycled left segment there.
	/// </summary>
	void GetParent()
	{
		ZippyTerrain2D[] allChildren = groundContainer.GetComponentsInChildren<ZippyTerrain2D>(true);
		for (int i = 0; i < allChildren.Length; i++) 
		{
			allChildren[i].parent = allChildren[i].transform.parent;
		}
	}

	/// <summary>
	/// Without the includeInactive flag this finds only active segments still in the container. The
	/// segments in use are children of this object and stay active.
	/// </summary>
	void DisableAll()
	{
		ZippyTerrain2D[] allChildren = groundContainer.GetComponentsInChildren<ZippyTerrain2D>();
		for (int i = 0; i < allChildren.Length; i++) 
		{
			allChildren[i].gameObject.SetActive(false);
		}
	}

	
	void Update () 
	{
		checkForBorders();
	}

	public void moveToNextHole(Hole enteredHole)
	{
        this.enteredHole = enteredHole;
        currentTargetHole++;
        Debug.Log(" $$$ currentTargetHole : " + currentTargetHole);
        // Shifts only once the ball reaches the right segment's origin. Left goes back to the
        // pool, the others move over, and the new right is placed at middle x plus middle width; a
        // middle at 40 with width 20 puts it at 60.
        if (ballController.transform.position.x >= rightGround.cacheTransform.position.x)
        {
			leftGround.cacheTransform.parent = leftGround.parent;
			leftGround.gameObject.SetActive(false);

			leftGround = middleGround;
			middleGround = rightGround;
			rightGround = GetRandomGround();

			rightGround.transform.position = new Vector2(middleGround.cacheTransform.position.x + middleGround.width, transform.position.y);
		}

        
        // The ball is stopped before the 0.6 s drop to 1.82 above the hole. arrangeCamera runs
        // only after that tween completes.
        ballController.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Debug.Log(" $$$ enteredHole : " + enteredHole.transform.position.x);
        ballController.transform.DOMoveY(enteredHole.transform.position.y+1.82f, 0.6f).OnComplete(arrangeCamera);
    }

    private void arrangeCamera() {
        
        ballController.fixBall();
        if(enteredHole!= null) {
            enteredHole.enableDisableHole(false);
        }

        float widthOfScreen = viewXMax-viewXMin;
        // Aims the camera 0.4 view widths ahead of the ball and 2 up, at z -10. A view about 17.8
        // wide plus the 0.2 of margins gives about 7.2 ahead.
        Camera.main.transform.DOMove(ballController.transform.position + new Vector3(widthOfScreen* (0.4f), 2f, -10), 0.4f).OnComplete(AfterCameraMove);

        SkyManager.instance.moveMidLayer();
    }

    /// <summary>
    /// The bounds must follow the finished camera move before activateAnHole reads viewXMax. The
    /// checkpoint becomes the ball's resting spot.
    /// </summary>
    private void AfterCameraMove() {
        checkPoint = ballController.transform.position;
        updateCameraBounds();
        activateAnHole();
      
    }

    /// <summary>
    /// Leaving past the left or right margin, or below the bottom margin, sends the ball back to
    /// the checkpoint.
    /// </summary>
    private void checkForBorders() {
        if (ballController.transform.position.x < viewXMin) {
            returnStartingPoint();
        } else if (ballController.transform.position.x > viewXMax) {
            returnStartingPoint();
        }

        if (ballController.transform.position.y > viewYMax) {
        } else if (ballController.transform.position.y < viewYMin) {
            returnStartingPoint();
        }
    }

    private float viewXMin = 0f;
    private float viewXMax = 0f;
    private float viewYMin = 0f;
    private float viewYMax = 0f;
    /// <summary>
    /// Bounds come from the camera position at call time, so they keep their old values during a
    /// camera tween until AfterCameraMove refreshes them.
    /// </summary>
    private void updateCameraBounds() {
        // At 1920x1080 with size 5 the view is 10 high and about 17.8 wide. Side margins are 0.1
        // and the bottom margin is 5.
        float aspectRatio = (float)Screen.width / Screen.height;
        float height = Camera.main.orthographicSize * 2.0f;
        Bounds bounds = new Bounds(Camera.main.transform.position, new Vector3((height * aspectRatio), height, 0));
        viewXMin = bounds.min.x-.1f;
        viewXMax = bounds.max.x + .1f;
        viewYMin = bounds.min.y- 5f;
        viewYMax = bounds.max.y;
    }

    private void returnStartingPoint() {
        ballController.transform.position = checkPoint;
        ballController.fixBall();
    }

	/// <summary>
	/// Assigning through .material gives each renderer its own material instance in Unity.
	/// </summary>
	public void updateTerrains(Texture texture){
		foreach (ZippyTerrain2D terrain in allTerrainList) {
			terrain.GetComponent<MeshRenderer>().material.mainTexture = texture;
		}
	}

    /// <summary>
    /// Shuffles the holes of all three segments by random Guid keys. It enables the first hole,
    /// other than the one just entered, that lies strictly between 1 unit past the ball and 1 unit
    /// inside the right bound. If none fits, no hole is enabled.
    /// </summary>
    private void activateAnHole() {
        float minX = (ballController.transform.position.x + 1f);       // distance from character is 1.
        float maxX = (viewXMax - 1f);

        List<Hole> allHoleList = new List<Hole>();
        allHoleList.AddRange(leftGround.holeList);
        allHoleList.AddRange(middleGround.holeList);
        allHoleList.AddRange(rightGround.holeList);

        allHoleList = allHoleList.OrderBy(a => Guid.NewGuid()).ToList();


        foreach(Hole hole in allHoleList) {
            if (hole != enteredHole) {
                if (hole.transform.position.x > minX) {
                    if (hole.transform.position.x < maxX) {
                        hole.enableDisableHole(true);
                        break;
                    }
                }
            }
        }
    }

    public void setCheckPoint(Vector3 pos) {
        checkPoint = pos;
    }

    /// <summary>
    /// Returns every segment under this object to the container and closes the holes on the current
    /// three. On the first restart those three are still null, so the hole step is skipped.
    /// </summary>
    private void resetParents() {
        ZippyTerrain2D[] allChildren = GetComponentsInChildren<ZippyTerrain2D>();
        for (int i = 0; i < allChildren.Length; i++) {
            allChildren[i].cacheTransform.parent = groundContainer;
        }

        List<Hole> allHoleList = new List<Hole>();
        if(leftGround != null && middleGround != null && rightGround!= null) {
            allHoleList.AddRange(leftGround.holeList);
            allHoleList.AddRange(middleGround.holeList);
            allHoleList.AddRange(rightGround.holeList);
            foreach (Hole hole in allHoleList) {
                hole.enableDisableHole(false);
            }
        }
    }

	/// <summary>
	/// Returns segments to the pool and records their parents, then applies the selected skin
	/// texture. It lays out the middle, left and right segments before DisableAll hides the
	/// leftover pooled ones.
	/// </summary>
	public void restart()
	{
		resetParents();

		GetParent();
		updateTerrains(SkinManager.instance.getSelectedSkinEntity().terrain);

		middleGround = startGroundList[UnityEngine.Random.Range(0, startGroundList.Count)];
		middleGround.transform.parent = transform;
		middleGround.cacheTransform.position = transform.position;

		leftGround = GetRandomGround();
		// The left piece is offset by its own width so that its right edge meets the middle's
		// origin.
		leftGround.transform.position = new Vector2(middleGround.cacheTransform.position.x - leftGround.width, transform.position.y);

		rightGround = GetRandomGround();
		rightGround.transform.position = new Vector2(middleGround.cacheTransform.position.x + middleGround.width, transform.position.y);

		leftGround.gameObject.SetActive(true);
		middleGround.gameObject.SetActive(true);
		rightGround.gameObject.SetActive(true);

		DisableAll();

		// The ball starts 2.4 right of and 10 above the middle segment. arrangeCamera then frames
		// it and, after the camera move, enables the first hole.
		checkPoint = middleGround.transform.position + new Vector3(2.4f, 10, 0);
		returnStartingPoint();

        arrangeCamera();
    }
}
