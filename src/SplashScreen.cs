/*
 * Shows a logo, swaps it for a splash image after three seconds, then lets a mouse click load the
 * "Menu" scene once five seconds have passed since the scene loaded. Awake builds three
 * screen-sized textured planes, resets global state, creates five AI players and starts an
 * analytics session. The Start coroutine does the swap and requests an interstitial. Update and
 * OnGUI share the same five-second gate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SplashScreen : MonoBehaviour
{
	private GameObject logoGameObj;
	private GameObject splashGameObj;
	private GameObject cloudsGameObj;
	
	public void Awake()
	{	
		Globals.Init();
		
		// Global Properties
		Globals.bAirplaneCollision = false;
		
		Texture myTexture = null;		
		
		logoGameObj = new GameObject("RENDAREN Logo");
		logoGameObj.transform.position = new Vector3(0, -100, 0);
		myTexture = (Texture)Resources.Load("Textures/RENDARENLogo");		
		Globals.HelperAddPlaneMesh(logoGameObj, Screen.width, Screen.height, true, "Transparent/Diffuse", Color.white, myTexture);

		splashGameObj = new GameObject("Air Dogs Splash");
		splashGameObj.transform.position = new Vector3(0, -100, 0);
		myTexture = (Texture)Resources.Load("Textures/AirDogsSplash");
		Globals.HelperAddPlaneMesh(splashGameObj, Screen.width, Screen.height, true, "Transparent/Diffuse", Color.white, myTexture);		
		// The splash stays hidden until Start swaps it in for the logo.
		splashGameObj.active = false;
		
		cloudsGameObj = new GameObject("Clouds Layer");
		cloudsGameObj.transform.position = new Vector3(0, 50, 0);
		myTexture = (Texture)Resources.Load("Textures/CloudsLayer");		
		Globals.HelperAddPlaneMesh(cloudsGameObj, Screen.width, Screen.height, true, "Transparent/Diffuse", new Color(1,1,1,0.9f), myTexture);
		
		// init scores
		Globals.score = new int[][] { new  int[] {100}, new int[] {100}, new int[] {100}, new int[] {100}, new int[] {100,100,100,100}};
		
		Player.Create (0, 0, JoystickType.AI);
		Player.Create (1, 0, JoystickType.AI);
		Player.Create (2, 0, JoystickType.AI);
		Player.Create (3, 0, JoystickType.AI);
		Player.Create (4, 0, JoystickType.AI);
		
		Flurry.StartSession("", "YOUR_FLURRY_API_KEY");	
	}
		
	public IEnumerator Start()
	{
		yield return new WaitForSeconds(3);
		
		logoGameObj.active = false;
		splashGameObj.active = true;
        if (Flurry.IsSessionActive())
            Flurry.LogEvent("AppStartTitle");
        else Debug.Log("Session not started");
	
		Globals.RequestInterstitial ();
	}
	
	public void Update()
	{
		// Clicks are ignored for the three-second logo plus the first two seconds of the splash.
		if (Time.timeSinceLevelLoad <= 5) return;
		
		if (Input.GetMouseButtonDown(0))
		{
			Globals.bAirplaneCollision = true;
			Application.LoadLevel("Menu");
            if (Flurry.IsSessionActive())
                Flurry.LogEvent("AppStartMainMenu");
            else Debug.Log("Session not started");
		}
	}
	
	public void OnGUI()
	{		
		GUI.contentColor = Color.black;
		if (Time.timeSinceLevelLoad <= 5) return;
		
		// This blinks the label. At 5.6 seconds the time rounds to 6 and the label is hidden; at
		// 6.6 it rounds to 7 and shows.
		if (Mathf.RoundToInt(Time.timeSinceLevelLoad) % 2 != 0)
		{
			// Subtraction binds tighter than the shift, so this is (width - 100) / 2, which
			// centres the 100-wide group. With a width of 800 it gives 350.
			GUI.BeginGroup(new Rect(Screen.width - 100 >> 1,Screen.height - 50,100,30));		
			GUI.Label (new Rect (0, 0, 100, 30), "Tap to continue");	
			GUI.EndGroup();
		}
	}
}
