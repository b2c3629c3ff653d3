/*
 * Removes the attached ZippyTerrain2D at start, then logs a downward raycast hit and the
 * EdgeCollider2D point count before and after writing a copied point array back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Testtt : MonoBehaviour {

	public ZippyTerrain2D terrain;
	public Transform ball;
	
	void Start () {
		terrain = GetComponent<ZippyTerrain2D>();
		Destroy(terrain);
		var e = GetComponent<EdgeCollider2D>();
		Debug.Log("e.points.Length: " + e.points.Length);
		var points = new List<Vector2>(e.points);
		// Casts up to 100 units straight down from this object's position; hit.collider stays null
		// on a miss.
		var hit = Physics2D.Raycast(transform.position, Vector2.down, 100);
		if (hit.collider != null) {
			Debug.Log("hit.point: " + hit.point);
		}

		e.points = points.ToArray();
		Debug.Log("e.points.Length: " + e.points.Length);
	}

	void OnGUI() {
		if (GUILayout.Button("asdad")) {
			terrain.updateCollider = false;
		}
	}

}
