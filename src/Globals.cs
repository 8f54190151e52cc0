using UnityEngine;

/// <summary>
/// Settings, tables and helpers that every scene shares. Init fills them on its first call only,
/// so what the menu sets survives the next scene.
/// </summary>
public static class Globals
{
	static bool	bInit;

	public static int	screenWidth;
	public static int	screenHeight;
	public static int	halfScreenWidth;
	public static int	halfScreenHeight;
	public static bool	iPad;
	public static Texture	texElements;

	// settings
	public static WarMode	warMode = WarMode.ROUND;
	public static int		nIndividualWarPlayers = 1;
	public static int		nIndividualWarBots = 2;
	public static int[]		nTeamWarPlayers = {1, 1};
	public static int[]		nTeamWarBots = {1, 1};
	public static bool		bFriendlyFire = false;
	public static bool		bAirplaneCollision;
	public static bool		bBg = true;
	public static int[][]	score;

	// Bought in the store, which this code does not hold; nothing here sets them.
	public static bool	bTeamWar = false;
	public static bool	bFriendlyFireUnlocked = false;
	public static bool	bAirplaneCollisionUnlocked = false;
	public static bool	bBgUnlocked = false;

	// Rects in the Elements sheet: 0 to 14 shots and fire trails, 15 to 22 the pickups in
	// CollectibleType order, 23 the ring under a shield or invincibility.
	public static ImageData[]	imageData;
	// One entry per WeponType.
	public static WeponData[]	weponData;
	// One clip per PlaneState, in frames of the 30 pixel plane sheets.
	public static AnimClip[]	planeAnim;

	public static InterstitialAd	interstitial;
	public static bool	isFullScreenInterstitialShowing;

	public static void Init()
	{
		if (bInit)
			return;
		bInit = true;

		screenWidth = Screen.width;
		screenHeight = Screen.height;
		halfScreenWidth = screenWidth >> 1;
		halfScreenHeight = screenHeight >> 1;
		iPad = Mathf.Min(screenWidth, screenHeight) >= 768;
		texElements = (Texture)Resources.Load("Textures/Elements");

		imageData = new ImageData[24] {
			new ImageData(0, 0, 6, 12, 1),		new ImageData(8, 0, 8, 14, 1),		new ImageData(16, 0, 16, 8, 2),
			new ImageData(48, 0, 24, 10, 2),	new ImageData(96, 0, 12, 12, 2),	new ImageData(120, 0, 16, 16, 2),
			// Orbiting shots stay small enough to clear their own plane.
			new ImageData(152, 0, 5, 5, 1),		new ImageData(160, 0, 8, 16, 1),	new ImageData(168, 0, 8, 16, 1),
			new ImageData(176, 0, 10, 10, 2),	new ImageData(196, 0, 10, 10, 2),	new ImageData(216, 0, 8, 8, 1),
			new ImageData(224, 0, 8, 18, 1),	new ImageData(232, 0, 6, 10, 2),	new ImageData(244, 0, 6, 12, 2),
			new ImageData(0, 32, 24, 24, 1),	new ImageData(24, 32, 24, 24, 1),	new ImageData(48, 32, 24, 24, 1),
			new ImageData(72, 32, 24, 24, 1),	new ImageData(96, 32, 24, 24, 1),	new ImageData(120, 32, 24, 24, 1),
			new ImageData(144, 32, 24, 24, 1),	new ImageData(168, 32, 24, 24, 1),	new ImageData(192, 32, 40, 40, 1)};

		weponData = new WeponData[13] {
			new WeponData(imageData[0], null, 0, -1, 300, 10),				// NORMAL
			new WeponData(imageData[1], null, 0, 2, 250, 15),				// DUAL_NORMAL
			new WeponData(imageData[2], null, 0, 3, 150, 20),				// WAVE
			new WeponData(imageData[3], null, 0, 3, 150, 30),				// DUAL_WAVE
			new WeponData(imageData[4], null, 0, 2.5f, 200, 25),			// ELECTRIC
			new WeponData(imageData[5], null, 0, 2.5f, 200, 35),			// DUAL_ELECTRIC
			new WeponData(imageData[6], null, 0, 5, 0, 10),					// ARROUND
			new WeponData(imageData[7], imageData[13], -12, 3, 180, 25),	// CURVE
			new WeponData(imageData[8], imageData[13], -12, 3, 180, 25),	// CURVE_DUAL
			new WeponData(imageData[9], imageData[14], -9, 3, 160, 20),		// CURVE_COMBO
			new WeponData(imageData[10], imageData[14], -9, 3, 160, 20),	// CURVE_COMBO_DUAL
			new WeponData(imageData[11], null, 0, 2, 220, 15),				// SPOT_SHOOT
			new WeponData(imageData[12], imageData[13], -13, 4, 160, 40)};	// NORMAL_FIRE

		// Plane sheets are four 30 pixel frames a row, three rows.
		planeAnim = new AnimClip[6] {
			new AnimClip(0, 1, 8, -1),		// Normal
			new AnimClip(2, 3, 1, 0),		// WingLeft
			new AnimClip(4, 5, 1, 0),		// WingRight
			new AnimClip(3, 2, 1, 0),		// WingLoop
			new AnimClip(6, 7, 10, 0),		// Die
			new AnimClip(8, 11, 8, 0)};		// DieLoop, the blast
	}

	/// <summary>
	/// Adds a width x height quad in the x-z plane, facing up to the camera, with the whole texture
	/// on it; bCentered centres it on the object, else it starts at the object.
	/// </summary>
	public static Mesh HelperAddPlaneMesh(GameObject go, int width, int height, bool bCentered, string shaderName, Color color, Texture texture)
	{
		MeshFilter	filter = (MeshFilter)go.AddComponent(typeof(MeshFilter));
		Mesh	mesh = filter.mesh;

		float	x = bCentered ? -width * 0.5f : 0;
		float	z = bCentered ? -height * 0.5f : 0;
		mesh.vertices = new Vector3[4] {	new Vector3(x, 0, z), new Vector3(x + width, 0, z),
											new Vector3(x, 0, z + height), new Vector3(x + width, 0, z + height)};
		mesh.triangles = new int[6] {0, 2, 1, 2, 3, 1};
		mesh.uv = HelperGetPlaneUV(0, 0, 1, 1, 1, 1);
		mesh.RecalculateNormals();

		MeshRenderer	renderer = (MeshRenderer)go.AddComponent(typeof(MeshRenderer));
		renderer.material.shader = Shader.Find(shaderName);
		renderer.material.color = color;
		renderer.material.mainTexture = texture;

		return mesh;
	}

	/// <summary>
	/// The uv of a rect in a sheet, y counted from the sheet's top, in HelperAddPlaneMesh's vertex
	/// order.
	/// </summary>
	public static Vector2[] HelperGetPlaneUV(float x, float y, float width, float height, float texWidth, float texHeight)
	{
		float	left = x / texWidth;
		float	right = (x + width) / texWidth;
		float	top = 1 - y / texHeight;
		float	bottom = 1 - (y + height) / texHeight;

		return new Vector2[4] {new Vector2(left, bottom), new Vector2(right, bottom), new Vector2(left, top), new Vector2(right, top)};
	}

	/// <summary>
	/// True while the object is on screen; past an edge it moves to the opposite edge and false is
	/// returned.
	/// </summary>
	public static bool ValidateBounds(Transform transform)
	{
		Vector3	pos = transform.position;
		bool	bInside = true;

		if (pos.x < -halfScreenWidth || pos.x > halfScreenWidth)
		{
			pos.x = pos.x < 0 ? halfScreenWidth : -halfScreenWidth;
			bInside = false;
		}
		if (pos.z < -halfScreenHeight || pos.z > halfScreenHeight)
		{
			pos.z = pos.z < 0 ? halfScreenHeight : -halfScreenHeight;
			bInside = false;
		}

		if (!bInside)
			transform.position = pos;
		return bInside;
	}

	// A new interstitial whose opened and closed events keep isFullScreenInterstitialShowing.
	public static void RequestInterstitial()
	{
		interstitial = new InterstitialAd("INTERSTITIAL_AD_UNIT_ID");
		interstitial.OnAdOpened += (sender, args) => isFullScreenInterstitialShowing = true;
		interstitial.OnAdClosed += (sender, args) => isFullScreenInterstitialShowing = false;
		interstitial.LoadAd();
	}
}
