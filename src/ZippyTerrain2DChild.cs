/*
 * Snaps a child object onto the surface of its parent ZippyTerrain2D. It finds the terrain sample
 * nearest in x to its own local position. It then sets its local y to that sample's posY plus the
 * terrain's height and its own positionOffset. Without a parent, or without a ZippyTerrain2D on
 * the parent, it leaves the object where it is.
 */
using UnityEngine;

public class ZippyTerrain2DChild : MonoBehaviour 
{
	[HideInInspector]
	public Vector3 lastPos;

	public float positionOffset;

	public void PositionOnTerrain()
	{
		if(!transform.parent)
		{
			return;
		}

		ZippyTerrain2D parentTerrain = transform.parent.GetComponent<ZippyTerrain2D>();

		if(!parentTerrain)
		{
			return;
		}

		int closestXpos = FindClosestXpos(transform.localPosition);

		float closestY = parentTerrain.posY[closestXpos];

		transform.localPosition = new Vector2(transform.localPosition.x, (closestY + parentTerrain.height + positionOffset));
	}

	/// <summary>
	/// A linear scan on x distance alone. On a tie the earlier index is kept.
	/// </summary>
	int FindClosestXpos(Vector2 childPos)
	{
		ZippyTerrain2D parentTerrain = transform.parent.GetComponent<ZippyTerrain2D>();

		int ret = 0;
		float closestX = 10000000f;

		for (int i = 0; i < parentTerrain.posX.Length; i++) 
		{
			Vector2 distance = childPos - new Vector2(parentTerrain.posX[i], parentTerrain.posY[i]);

			float diffX = Mathf.Abs(distance.x);

			if(diffX < closestX)
			{
				closestX = diffX;
				ret = i;
			}
		}

		return ret;
	}
}
