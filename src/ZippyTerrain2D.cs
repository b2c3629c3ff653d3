using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A terrain tile. The surface is sampled at posX with local y = posY + height, and its
/// EdgeCollider2D lies on that surface.
/// </summary>
public class ZippyTerrain2D : MonoBehaviour
{
	public float width;
	public float height;
	public float[] posX;
	public float[] posY;
	public bool updateCollider;
	public List<Hole> holeList;

	[HideInInspector]
	public Transform parent;
	[HideInInspector]
	public Transform cacheTransform;

	void Awake()
	{
		cacheTransform = transform;
		UpdateCollider();
		foreach (ZippyTerrain2DChild child in GetComponentsInChildren<ZippyTerrain2DChild>())
		{
			child.PositionOnTerrain();
		}
	}

	void Update()
	{
		if (updateCollider)
		{
			UpdateCollider();
		}
	}

	void UpdateCollider()
	{
		Vector2[] points = new Vector2[posX.Length];
		for (int i = 0; i < posX.Length; i++)
		{
			points[i] = new Vector2(posX[i], posY[i] + height);
		}
		GetComponent<EdgeCollider2D>().points = points;
	}
}
