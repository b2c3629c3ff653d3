/*
 * Turns a press-drag-release on the pointer into a shot that flies opposite to the drag, then
 * decides whether the shot missed or sank. While the button is held, the pull vector sets the
 * strength and GameController's dot indicator shows it. On release the body turns Dynamic and
 * takes an impulse. FixedUpdate waits for the ball to come to rest, then freezes it and reports a
 * miss. Entering an "InHole" trigger instead scores through GameController and re-arms the ball
 * after one second. canShot gates input, isActive marks a ball in flight, and StartGame must run
 * before any shot is accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
    /// <summary>
    /// Set in Start; fixBall checks it for null before touching it.
    /// </summary>
    Rigidbody2D _rigidbody;
    private Vector2 startPosition;
    /// <summary>
    /// Runs from the current pointer to the press point, so the shot goes against the drag:
    /// pressing at (0,0) and dragging to (-1,-2) gives (1,2).
    /// </summary>
    private Vector2 forceVector;
    private int magnitude;
    public bool canShot;
    public bool isActive;
    /// <summary>
    /// Adds up consecutive fixed steps spent below 0.25 speed and drops back to zero on any faster
    /// step.
    /// </summary>
    private float stopTimer;
    /// <summary>
    /// Becomes true only once the drag passes 0.3 units, and release fires only when it is set, so
    /// a short tap never shoots.
    /// </summary>
    private bool shotStart;
    public Transform outYIndicator;
    /// <summary>
    /// Makes the hold branch wait for a press seen while input was enabled; it is cleared only
    /// after a shot.
    /// </summary>
    private bool isFirstMousePointTaken = false;
    void Start()
    {
        canShot = false;
        isActive = false;
        _rigidbody = GetComponent<Rigidbody2D>();
    }
    public void StartGame()
    {
        StartCoroutine(DelayedStart());
    }
    /// <summary>
    /// Enables input after 0.2 s and clears the in-flight and drag flags.
    /// </summary>
    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(0.2f);
        canShot = true;
        isActive = false;
        shotStart = false;
    }
    void Update()
    {
        if (!canShot) return;

        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            isFirstMousePointTaken = true;
        }

        if (Input.GetMouseButton(0)&&isFirstMousePointTaken)
        {
            Vector2 fingerDownPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            forceVector = startPosition - fingerDownPosition;

             // This is twice the drag length in world units, truncated, and at least 1 like the
             // indicator's first dot. A 2.3-unit drag gives 4. The indicator clamps to 1..10, but
             // the impulse has no upper clamp.
             magnitude = Mathf.Max((int) (forceVector.magnitude * 2), 1);

            // Shows the indicator once per drag; after that, every held frame repositions it.
            if (!shotStart && forceVector.magnitude > 0.3f)
            {
                GameController.instance.ShowIndicator();
                shotStart = true;
            }

            if (shotStart)
            {
                GameController.instance.SetIndicator(transform.position, forceVector, Mathf.Clamp(magnitude, 1, 10));
            }
        }
        if (Input.GetMouseButtonUp(0) && shotStart)
        {
            shotStart = false;
            // The body is Kinematic between shots, because fixBall sets it that way, so it must
            // become Dynamic before the impulse can move it.
            _rigidbody.bodyType = RigidbodyType2D.Dynamic;
            GameController.instance.HideIndicator();

            isActive = true;
            canShot = false;
            UIManager.instance.ShotStatus(false);
            // Shows the count one lower right away; GameController's own count drops only in
            // MissedShot, after the ball stops.
            UIManager.instance.SetRemainingShotCount(GameController.instance.remainingShotCount - 1);
   
            // The impulse is the unit direction × 10 × magnitude, so a magnitude of 4 gives an
            // impulse of length 40.
            _rigidbody.AddForce(forceVector.normalized * 10 * magnitude, ForceMode2D.Impulse);
            isFirstMousePointTaken = false;
       }
    }
    void FixedUpdate()
    {
        if (isActive)
        {
            if (_rigidbody.velocity.magnitude < 0.25f)
            {

                stopTimer += Time.fixedDeltaTime;
                if (stopTimer > 0.1f)
                {
                    // canShot is set before MissedShot so that, on the last miss, MissedShot's
                    // canShot = false wins and the game ends with input off.
                    isActive = false;
                    canShot = true;
                    fixBall();
                    ZippyTerrain2DController.instance.setCheckPoint(transform.position);
                    GameController.instance.MissedShot();
                    UIManager.instance.ShotStatus(true);
                }
            }
            else
            {
                stopTimer = 0;
            }

            float ballYPos = transform.position.y;

            // The marker appears when the ball is more than 7 units above the camera; it follows
            // the ball's x and keeps its own y.
            if (ballYPos > Camera.main.transform.position.y + 7)
            {
                outYIndicator.gameObject.SetActive(true);
                outYIndicator.transform.position = new Vector3(transform.position.x, outYIndicator.position.y);
            }
            else
            {
                outYIndicator.gameObject.SetActive(false);
            }
        }
        else
        {
            // Runs on every idle fixed step; the bodyType check in fixBall makes repeat calls do
            // nothing.
            fixBall();
        }
    }
    public void fixBall()
    {
        if (_rigidbody != null && _rigidbody.bodyType != RigidbodyType2D.Kinematic)
        {
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.bodyType = RigidbodyType2D.Kinematic;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("InHole"))
        {
            // Clearing isActive stops rest detection, so a sunk ball is never counted as a miss.
            // Scoring reads remainingShotCount here, before Successful resets it to 3.
            isActive = false;
            GameController.instance.arrangeCommentTextAndScore();
            StartCoroutine(Successful());
            // The Hole component is taken from the trigger's parent object.
            Hole h = other.transform.parent.GetComponent<Hole>();
            h.disableBottomCollider();
            ZippyTerrain2DController.instance.moveToNextHole(h);
            UIManager.instance.PlaySeccessParticle(transform.position);
        }
        else
        {
            // Any other trigger turns off collisions between layers 8 and 9; any trigger exit
            // turns them back on.
            Physics2D.IgnoreLayerCollision(8, 9, true);
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        Physics2D.IgnoreLayerCollision(8, 9, false);
    }
    IEnumerator Successful()
    {
        yield return new WaitForSeconds(1);
        GameController.instance.SuccessfulShot();
        canShot = true;
    }
}
