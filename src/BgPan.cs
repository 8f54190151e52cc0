/*
 * Shows a square background plane whose side is the longer screen dimension and slowly pans it
 * back and forth along the axis where it overhangs the screen.
 */
using UnityEngine;

public class BgPan : MonoBehaviour
{
	GameObject	self;
	Transform	myTransform;

	float	xOffset;
	float	zOffset;
	float	xLength;
	float	zLength;
	float	bgDimension;

	static float	speed = 10;

	// Use this for initialization
	void Start ()
	{
		self = gameObject;
		myTransform = self.transform;
	
		myTransform.position = new Vector3(0, -100, 0);

		// create the planeMesh now
		Texture	tex = (Texture)Resources.Load("Textures/GameBg");

		// determines the dimension
		if (Screen.width > Screen.height)
			bgDimension = Screen.width;
		else
			bgDimension = Screen.height;

		Globals.HelperAddPlaneMesh(self, (int)bgDimension, (int)bgDimension, true, "Transparent/Diffuse", Color.white, tex);

		// calculate wrapping length;
		xLength = bgDimension - Screen.width;
		// One of the two lengths is always 0, because bgDimension equals one screen side: on a
		// 1024x768 screen xLength is 0 and zLength is 256, so only z pans in FixedUpdate.
		zLength = bgDimension - Screen.height;

		// Starting at minus half the overhang centres the swing, so with zLength 256, z runs from
		// -128 to 128 and back at 10 units per second.
		xOffset = -xLength * 0.5f;
		zOffset = -zLength * 0.5f;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// horizontal loop
		if (xLength > 0)
		{
			var x = xOffset + Mathf.PingPong(Time.time * speed, xLength);
			myTransform.position = new Vector3(x, myTransform.position.y, myTransform.position.z);
		}

		// vertical loop
		if (zLength > 0)
		{
			var z = zOffset + Mathf.PingPong(Time.time * speed, zLength);
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, z);
		}
	}
}
