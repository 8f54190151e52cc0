/*
 * Draws the title menu with Unity's immediate-mode GUI and moves between a main screen, team war
 * and individual war setup screens, paged help and a more-games screen through the private
 * menuState field, which only button clicks change. Awake prepares Globals and creates a
 * background object whose active flag follows Globals.bBg. Each setup screen writes war mode and
 * player and bot counts into static Globals fields before loading the "Game" scene, so those
 * values are what stay behind for it. Most clicks play a button sound and log a Flurry event, and
 * the main screen also shows a Globals interstitial when one is loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class Menu : MonoBehaviour
{
    public string[] TapjoyItems;
    public string TJKeyNameTeamWar = "TJTeamWarUnlocked";
    public string TJKeyNameFriendlyFire = "TJFriendlyFireUnlocked";
    public string TJKeyNameBackground = "TJBackgroundUnlocked";
    public string TJKeyNameAirplaneCollision = "TJAirplaneCollisionUnlocked";
	public GUIStyle TJButtonStyle;
	public AudioSource sndButton;

	/// <summary>
	/// Picks which screen OnGUI draws; it starts at MAIN and every other screen has a Back button
	/// that returns here.
	/// </summary>
	private MenuState menuState = MenuState.MAIN;
	public Texture texCaper;
	public Texture texFlickNDodge;
	public Texture[] texHelp;
	/// <summary>
	/// Page into texHelp; it is reset to 0 when Help opens, and the arrow guards keep it within
	/// 0..texHelp.Length-1.
	/// </summary>
	int helpIndex = 0;
	private GameObject bgGameObject;
	private bool bFullScreenAdShown;

	public void Awake()
	{
		// Init is called first, before Globals.bBg is read below.
		Globals.Init();

		// Built at runtime rather than placed in the scene; the Background option later flips its
		// active flag, so this reference must stay valid while the menu lives.
		bgGameObject = new GameObject("BG");
        bgGameObject.AddComponent(typeof(BgPan));
        bgGameObject.active = Globals.bBg;
	}

	/// <summary>
	/// Unity can call OnGUI several times per frame for different events, so the current screen is
	/// redrawn on every pass and a Button call returns true only in the pass that handles its
	/// click.
	/// </summary>
	public void OnGUI()
	{
		Rect menuRect = new Rect();
		menuRect.width = 250;
		menuRect.height = 440;
		// Centres the 250x440 panel; for example an 800x600 screen gives x = 275 and y = 80.
		menuRect.x = (Screen.width - menuRect.width) * 0.5f;
		menuRect.y = (Screen.height - menuRect.height) * 0.5f;
		GUI.BeginGroup(menuRect);
		// Inside a group, coordinates are relative to the group, so the same rect placed at 0,0
		// serves as the full-panel box for the setup screens.
		menuRect.x = 0;
		menuRect.y = 0;

		switch (menuState)
		{
			case MenuState.MAIN:
            {
				// Shows the ad only when it has loaded and no interstitial is already showing;
				// this check runs on every GUI pass while the main screen is up.
				if (Globals.interstitial.IsLoaded() && !Globals.isFullScreenInterstitialShowing) Globals.interstitial.Show();

                // Height 3*40+35 = 155 fits three buttons spaced 40 px apart, starting 30 px down
                // under the box title.
                menuRect = new Rect(25, 0, 200, 3*40+35);
				GUI.BeginGroup(menuRect);
				menuRect.x = 0;
				menuRect.y = 0;
				GUI.Box(menuRect, "Game Modes");
                // Quick Single skips the setup screens and starts a round with 1 human and 2 bots.
                if (GUI.Button(new Rect(25, 30, 150, 30), "Quick Single"))
				{
					sndButton.Play();
					Globals.warMode = WarMode.ROUND;
					Globals.nIndividualWarPlayers = 1;
					Globals.nIndividualWarBots = 2;
					Application.LoadLevel("Game");
					Flurry.LogEvent("GameMode-Quick Single");
                    Globals.RequestInterstitial();
				}
                if (GUI.Button(new Rect(25, 70, 150, 30), "Team War"))
				{
					sndButton.Play();
					menuState = MenuState.TEAM_WAR;
					Flurry.LogEvent("GameMode-Team War");
                    Globals.RequestInterstitial();
				}

				GUI.enabled = Globals.bTeamWar;
                if (GUI.Button(new Rect(25, 110, 150, 30), "Individual War"))
				{
					sndButton.Play();
					menuState = MenuState.INDIVIDUAL_WAR;
					Flurry.LogEvent("GameMode-IndividualWar");
                    Globals.RequestInterstitial();
				}

				GUI.EndGroup();

				// Five rows give 5*40+35 = 235, so the Options group spans y 165 to 400, just
				// above the More Games button at 410.
				menuRect = new Rect(25, 165, 200, 5 * 40 + 35);
				GUI.BeginGroup(menuRect);
				menuRect.x = 0;
				menuRect.y = 0;
				GUI.Box(menuRect, "Options");

				GUI.enabled = Globals.bFriendlyFireUnlocked;
				if (GUI.Button(new Rect(25, 30, 150, 30), "Friendly Fire : " + ((Globals.bFriendlyFire) ? "On" : "Off")))
				{
					sndButton.Play();
					Globals.bFriendlyFire = !Globals.bFriendlyFire;
					Flurry.LogEvent("Friendly Fire-" + (Globals.bFriendlyFire ? "ON" : "OFF"));
				}

				GUI.enabled = Globals.bAirplaneCollisionUnlocked;
				if (GUI.Button(new Rect(25, 70, 150, 30), "Airplane Collision : " + ((Globals.bAirplaneCollision) ? "On" : "Off")))
				{
					sndButton.Play();
					Globals.bAirplaneCollision = !Globals.bAirplaneCollision;
					Flurry.LogEvent("Airplane Collision-" + (Globals.bAirplaneCollision ? "ON" : "OFF"));
				}

				GUI.enabled = Globals.bBgUnlocked;
				if (GUI.Button(new Rect(25, 110, 150, 30), "Background : " + ((Globals.bBg) ? "On" : "Off")))
				{
					sndButton.Play();
					Globals.bBg = !Globals.bBg;
					bgGameObject.active = Globals.bBg;
					Flurry.LogEvent("Background-" + (Globals.bBg ? "ON" : "OFF"));
				}

				GUI.enabled = true;
				// Any volume at or below 0 counts as off.
				if (GUI.Button(new Rect(25, 150, 150, 30), "Sound : " + ((AudioListener.volume <= 0) ? "Off" : "On")))
				{
					sndButton.Play();
					// Any nonzero volume goes to 0 and 0 goes to 1, so a volume such as 0.5 is
					// turned off on the first click.
					AudioListener.volume = (AudioListener.volume != 0) ? 0 : 1;
					Flurry.LogEvent("Sound-" +((AudioListener.volume == 1) ? "ON" : "OFF"));
				}

				if (GUI.Button(new Rect(25, 190, 150, 30), "Help"))
				{
					sndButton.Play();
					helpIndex = 0;
					menuState = MenuState.HELP;
					Flurry.LogEvent("HelpMenu");
				}

				GUI.EndGroup();

				if (GUI.Button(new Rect(25, 410, 200, 30), "More Games"))
				{
					sndButton.Play();
					menuState = MenuState.MORE_GAMES;
				}
				break;
			}
			case MenuState.INDIVIDUAL_WAR:
				// menuRect is still 0,0,250,440 from the reset after the outer BeginGroup.
				GUI.Box(menuRect, "Individual War");

				//Humans
				GUI.Box(new Rect(25, 50, 200, 100), "Humans");
				if (GUI.Button(new Rect(70, 90, 30, 30), "<"))
				{
					sndButton.Play();
					// Humans stay within 1..4; bots below stay within 0..4.
					Globals.nIndividualWarPlayers = Mathf.Max(1, Globals.nIndividualWarPlayers - 1);
				}
				
				if (GUI.Button(new Rect(150, 90, 30, 30), ">"))
				{
					sndButton.Play();
					Globals.nIndividualWarPlayers = Mathf.Min(4, Globals.nIndividualWarPlayers + 1);
				}
				GUI.Label(new Rect(120, 95, 30, 30), "" + Globals.nIndividualWarPlayers);

				//Bots
				GUI.Box(new Rect(25, 220, 200, 100), "Bots");
				if (GUI.Button(new Rect(70, 260, 30, 30), "<"))
				{
					sndButton.Play();
					Globals.nIndividualWarBots = Mathf.Max(0, Globals.nIndividualWarBots - 1);
				}
				
				if (GUI.Button(new Rect(150, 260, 30, 30), ">"))
				{
					sndButton.Play();
					Globals.nIndividualWarBots = Mathf.Min(4, Globals.nIndividualWarBots + 1);
				}
				GUI.Label(new Rect(120, 265, 30, 30), "" + Globals.nIndividualWarBots);

				GUI.Label(new Rect(30, 350, 200, 30), "Max 4 Humans and 4 Bots can be added.");
				
				if(GUI.Button(new Rect(10, 400, 60, 30), "Back"))
				{
					sndButton.Play();
					menuState = MenuState.MAIN;
				}
				
				// Because && short-circuits, the Play button is not drawn at all unless there are
				// at least two combatants; for example 1 human and 0 bots hides it.
				if(Globals.nIndividualWarPlayers + Globals.nIndividualWarBots > 1 && GUI.Button(new Rect(180, 400, 60, 30), "Play"))
				{
					sndButton.Play();
					Globals.warMode = WarMode.GROUP;
					Flurry.LogEvent("WarMode Custom Selected-" + Globals.warMode);
					Flurry.LogEvent("WarMode Custom Humans Selected-" + Globals.nIndividualWarPlayers);
					Flurry.LogEvent("WarMode Custom Bots Selected-" + Globals.nIndividualWarBots);
					Application.LoadLevel("Game");
				}
				
				break;
			case MenuState.TEAM_WAR:
				GUI.Box(menuRect, "Team War");

                //Team 1

                #region team1

                GUI.Box(new Rect(25, 50, 200, 110), "Team 1");
                //Humans
                GUI.Label(new Rect(50, 85, 50, 30), "Humans");

				if (GUI.Button(new Rect(125, 80, 30, 30), "<"))
				{
					sndButton.Play();
					Globals.nTeamWarPlayers[0] = Mathf.Max(0, Globals.nTeamWarPlayers[0] - 1);
				}
				
				if (GUI.Button(new Rect(185, 80, 30, 30), ">"))
				{
					sndButton.Play();
					// The cap is 4 minus the larger of the other team's humans and this team's
					// bots, so the two teams' humans together and this team's humans plus bots
					// each stay at most 4; for example 3 humans on team 2 and 1 bot here give a
					// cap of 1.
					Globals.nTeamWarPlayers[0] = Mathf.Min(4 - Mathf.Max(Globals.nTeamWarPlayers[1], Globals.nTeamWarBots[0]), Globals.nTeamWarPlayers[0] + 1);
				}
				GUI.Label(new Rect(165, 85, 30, 30), "" + Globals.nTeamWarPlayers[0]);

                //Bots
                GUI.Label(new Rect(50, 125, 50, 30), "Bots");

				if (GUI.Button(new Rect(125, 120, 30, 30), "<"))
				{
					sndButton.Play();
					Globals.nTeamWarBots[0] = Mathf.Max(0, Globals.nTeamWarBots[0] - 1);

				}

				if (GUI.Button(new Rect(185, 120, 30, 30), ">"))
				{
					sndButton.Play();
					// Bots are capped so this team's humans plus bots stay at most 4; for example
					// 3 humans allow 1 bot.
					Globals.nTeamWarBots[0] = Mathf.Min(4 - Globals.nTeamWarPlayers[0], Globals.nTeamWarBots[0] + 1);
				}
				GUI.Label(new Rect(165, 125, 30, 30), "" + Globals.nTeamWarBots[0]);

                #endregion

                //Team 2
                #region team2
                GUI.Box(new Rect(25, 220, 200, 110), "Team 2");
                //Humans
                GUI.Label(new Rect(50, 255, 50, 30), "Humans");

				if (GUI.Button(new Rect(125, 250, 30, 30), "<"))
				{
					sndButton.Play();
					Globals.nTeamWarPlayers[1] = Mathf.Max(0, Globals.nTeamWarPlayers[1] - 1);
				}
				
				if (GUI.Button(new Rect(185, 250, 30, 30), ">"))
				{
					sndButton.Play();
					Globals.nTeamWarPlayers[1] = Mathf.Min(4 - Mathf.Max(Globals.nTeamWarPlayers[0], Globals.nTeamWarBots[1]), Globals.nTeamWarPlayers[1] + 1);
				}
				GUI.Label(new Rect(165, 255, 30, 30), "" + Globals.nTeamWarPlayers[1]);
				
				//Bots
				GUI.Label(new Rect(50, 295, 50, 30), "Bots");
				
				if (GUI.Button(new Rect(125, 290, 30, 30), "<"))
				{
					sndButton.Play();
					Globals.nTeamWarBots[1] = Mathf.Max(0, Globals.nTeamWarBots[1] - 1);

				}
				
				if (GUI.Button(new Rect(185, 290, 30, 30), ">"))
				{
					sndButton.Play();
					Globals.nTeamWarBots[1] = Mathf.Min(4 - Globals.nTeamWarPlayers[1], Globals.nTeamWarBots[1] + 1);
				}
				GUI.Label(new Rect(165, 295, 30, 30), "" + Globals.nTeamWarBots[1]);

				#endregion

				GUI.Label(new Rect(30, 350, 200, 30), "Max 4 Humans and 4 Players/Team can be added.");
				
				if(GUI.Button(new Rect(10, 400, 60, 30), "Back"))
				{
					sndButton.Play();
					menuState = MenuState.MAIN;
				}
				
				// Play appears only when both teams have at least one human or bot.
				if(Globals.nTeamWarPlayers[0] + Globals.nTeamWarBots[0] > 0 && Globals.nTeamWarPlayers[1] + Globals.nTeamWarBots[1] > 0 && GUI.Button(new Rect(180, 400, 60, 30), "Play"))
				{
					sndButton.Play();
					Globals.warMode = WarMode.VERSUS;
					Flurry.LogEvent("WarMode Custom Selected-" + Globals.warMode);
					Flurry.LogEvent("WarMode Custom Humans Selected-" + (Globals.nTeamWarPlayers[0] + Globals.nTeamWarPlayers[1]));
					Flurry.LogEvent("WarMode Custom Bots Selected-" + (Globals.nTeamWarBots[0] + Globals.nTeamWarBots[1]));
					Flurry.LogEvent("Humans Selected-" + Globals.nTeamWarPlayers[0] + "-" + Globals.nTeamWarPlayers[1]);
					Flurry.LogEvent("Bots Selected-" + Globals.nTeamWarBots[0] + "-" + Globals.nTeamWarBots[1]);
					Application.LoadLevel("Game");
				}
				
				break;

			case MenuState.HELP:
				// Help closes the 250x440 group and opens a centred 320x480 one; the EndGroup
				// after the switch then closes this group, keeping Begin and End calls balanced.
				GUI.EndGroup();

				menuRect.width = 320;
				menuRect.height = 480;
				menuRect.x = (Screen.width - menuRect.width) * 0.5f;
				menuRect.y = (Screen.height - menuRect.height) * 0.5f;
				GUI.BeginGroup(menuRect);
				menuRect.x = 0;
				menuRect.y = 0;

				// Fills the whole help group with the current page texture.
				GUI.DrawTexture(menuRect, texHelp[helpIndex]);

				// Each arrow is drawn only when a page exists in its direction, which keeps
				// helpIndex inside the array.
				if (helpIndex > 0 && GUI.Button(new Rect(120, 440, 30, 30), "<"))
				{
					sndButton.Play();
					--helpIndex;
				}
				
				if (helpIndex < texHelp.Length - 1 && GUI.Button(new Rect(170, 440, 30, 30), ">"))
				{
					sndButton.Play();
					++helpIndex;
				}

				if (GUI.Button(new Rect(250, 440, 60, 30), "Back"))
				{
					sndButton.Play();
					menuState = MenuState.MAIN;
				}
				break;
			case MenuState.MORE_GAMES:
				// Each icon button opens a store page in the external browser through
				// Application.OpenURL.
				GUI.Box(menuRect, "More Games");
				GUI.Label(new Rect(110, 80, 70, 30), "Caper");
				if (GUI.Button(new Rect(90, 100, 70, 70), texCaper))
				{
					sndButton.Play();
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.caper");
				}

				GUI.Label(new Rect(87, 220, 100, 30), "Flick & Dodge");
				if (GUI.Button(new Rect(90, 240, 70, 70), texFlickNDodge))
				{
					sndButton.Play();
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.flickanddodge2");
				}

				if (GUI.Button(new Rect(10, 400, 60, 30), "Back"))
				{
					sndButton.Play();
					menuState = MenuState.MAIN;
				}
				break;
		}

		// Closes whichever outer group is open at this point: the centred menu panel, or the help
		// group that replaced it.
		GUI.EndGroup();
	}

	public void OnEnable ()
	{

	}
	
	public void OnDisable ()
	{

	}
}
