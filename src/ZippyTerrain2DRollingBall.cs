/*
 * Rolls a ball from horizontal input, read each frame and applied as torque on physics steps.
 */
using UnityEngine;

public class ZippyTerrain2DRollingBall : MonoBehaviour 
{
	Rigidbody2D cacheRB;

	float input;

	void Start ()
	{
		cacheRB = GetComponent<Rigidbody2D>();
	}

	void Update ()
	{
		input = Input.GetAxis("Horizontal");
	}

	void FixedUpdate ()
	{
		// Negated so that input to the right gives negative torque, which turns clockwise in Unity
		// 2D.
		cacheRB.AddTorque(-input * 10f);
	}
}
