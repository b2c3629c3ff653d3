/*
 * Scrolls this object's child parts left in short bursts and wraps them around. Start collects the
 * children, takes wrap bounds from the first child's x − 1 and the last child's x − 1, and hides
 * the last child. Each burst moves the parts at 15.6 units/s for about 0.2 s, roughly 3.1 units.
 * Any part whose local x reaches the start bound jumps to the end bound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LayerController : MonoBehaviour
{
    public List<Transform> parts;
    public Vector2 startPosition;
    public Vector2 endPosition;
    private float bg1Speed = 15.6f;
    void Start()
    {
        parts = new List<Transform>();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            parts.Add(this.transform.GetChild(i));
        }
        // Needs at least one child; with none, parts[0] throws.
        startPosition.x = parts[0].localPosition.x - 1;
        endPosition.x = parts[parts.Count - 1].localPosition.x - 1;
        parts[parts.Count - 1].gameObject.SetActive(false);
    }

    public void moveMidLayer()
    {
        StartCoroutine("midLayerMover");
    }
    IEnumerator midLayerMover()
    {
        float moveTime = 0.2f;
        while (true)
        {
            moveTime -= Time.deltaTime;
            if (moveTime < 0)
            {
                break;
            }
            for (int i = 0; i < parts.Count; i++)
            {
                Transform part = parts[i];

                // Moves the part in world space but tests it in local space, which assumes this
                // parent is not scaled or rotated.
                part.position -= new Vector3(bg1Speed * Time.deltaTime, 0,0);
                if (part.localPosition.x <= startPosition.x)
                {
                    part.localPosition = new Vector3(endPosition.x, part.localPosition.y, part.localPosition.z);
                }
            }
            yield return new WaitForEndOfFrame();

        }
    }
}
