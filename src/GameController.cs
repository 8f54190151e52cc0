/*
 * Runs one match scene. Awake freezes time and creates the human planes for the chosen war mode.
 * The roster's Start button calls StartGame, which unfreezes time, spawns pickups and adds bots.
 * OnGUI switches between the pause button, pause menu, roster and score screens according to
 * timeScale and two flags. Planes report deaths through PlayerDead, which counts them per side in
 * deadCount; once the end condition is met, it sets bGameOver and freezes time so the score screen
 * appears.
 */
using UnityEngine;

/// <summary>
/// Single scene controller reached through static instance; Play and PlayerDead do nothing until
/// Awake has set it (the title screen's planes die with no controller).
/// </summary>
public class GameController : MonoBehaviour
{
	static GameController instance;

	public AudioSource[]	sounds;
	public Texture[]		planeThumbnails;
	public GameObject		bg;

	Texture	texPause;
	public Texture	texWinner;

	bool	bGameOver;
	bool	bShowScore;

	Player[]	players1;
	Player[]	players2;

	bool	fullscreenAdShown;

	/// <summary>
	/// In ROUND and GROUP, deadCount[0] counts human deaths and deadCount[1] bot deaths; in VERSUS
	/// they count deaths in team 0 and team 1.
	/// </summary>
	int[] deadCount = new int[2];

	void Awake()
	{
		instance = this;
		
		Globals.Init();

		if (!Globals.bBg)
			Destroy(bg);

		// clean the list of players
		players1 = new Player[4];
		players2 = new Player[4];

		// pause game
		Time.timeScale = 0;

		// While timeScale is 0, the scaled Time.timeSinceLevelLoad stays below 0.5, so OnGUI keeps
		// the roster and its Start button up until StartGame resumes time.
		switch (Globals.warMode)
		{
			case WarMode.ROUND:
			case WarMode.GROUP:

				// In ROUND and GROUP, entries 0 to 3 hold one score per human and entry 4 holds
				// four bot scores; human i is created with team id i.
				Globals.score = new int[][] {new int[] {100}, new int[] {100}, new int[] {100}, new int[] {100},
												new int[] {100, 100, 100, 100}};

				// create player1's
				for (int i = 0; i < Globals.nIndividualWarPlayers; i ++)
					players1[i] = Player.Create(i, 0, (JoystickType)i);
			break;
			
			case WarMode.VERSUS:

				// In VERSUS there is one row of four scores per team. Team 2 humans take joysticks
				// from 3 downward, so with two humans per team, team 1 uses 0 and 1 and team 2
				// uses 3 and 2.
				Globals.score = new int[][] {new int[] {100, 100, 100, 100}, new int[] {100, 100, 100, 100}};

				// create team1's
				for (int i = 0; i < Globals.nTeamWarPlayers[0]; i ++)
					players1[i] = Player.Create(0, i, (JoystickType)i);

				// create team2's
				for (int i = 0; i < Globals.nTeamWarPlayers[1]; i ++)
					players2[i] = Player.Create(1, i, (JoystickType)(3 - i));
			break;
		}
	}

	/// <summary>
	/// Called from the roster's Start button. It also loads the pause icon that OnGUI's running
	/// branch draws, and spawns three pickups, or five on iPad.
	/// </summary>
	public void StartGame()
	{
		// resume game
		Time.timeScale = 1;

		// load pause game texture
		texPause = (Texture)Resources.Load("Textures/Pause");

		// generate collectible
		Collectible.Generate();
		Collectible.Generate();
		Collectible.Generate();
		if (Globals.iPad)
		{
			Collectible.Generate();
			Collectible.Generate();
		}

		switch (Globals.warMode)
		{
			case WarMode.ROUND:
			case WarMode.GROUP:

				// Rebuilding the scores resets every entry to 100; bots use team id 4 and fill
				// players2 from slot 0.
				Globals.score = new int[][] {new int[] {100}, new int[] {100}, new int[] {100}, new int[] {100},
												new int[] {100, 100, 100, 100}};

				// create bot
				for (int i = 0; i < Globals.nIndividualWarBots; i ++)
					players2[i] = Player.Create(4, i, JoystickType.AI);
			break;
			
			case WarMode.VERSUS:

				// Bot slots continue after the humans: with 2 humans and 2 bots in team 1, the
				// bots go to players1[2] and [3] with player ids 2 and 3.
				Globals.score = new int[][] {new int[] {100, 100, 100, 100}, new int[] {100, 100, 100, 100}};

				// create team1's bots
				for (int i = 0; i < Globals.nTeamWarBots[0]; i ++)
					players1[Globals.nTeamWarPlayers[0] + i] = Player.Create(0, Globals.nTeamWarPlayers[0] + i, JoystickType.AI);

				// create team2's bots
				for (int i = 0; i < Globals.nTeamWarBots[1]; i ++)
					players2[Globals.nTeamWarPlayers[1] + i] = Player.Create(1, Globals.nTeamWarPlayers[1] + i, JoystickType.AI);
			break;
		}
	}
	
	/// <summary>
	/// Picks one screen per call. While time runs, it draws only the pause button. When time is
	/// frozen, it shows the score screen if the game ended or Score was pressed, otherwise the
	/// roster during the first half second of scaled time, otherwise the pause menu. Because
	/// bGameOver is tested before the roster, a finished game shows scores rather than the roster.
	/// </summary>
	void OnGUI ()
	{
		Rect	rect = new Rect();

		if (Time.timeScale != 0)
		{
			if (GUI.Button(new Rect(Screen.width - texPause.width, 0, texPause.width, texPause.height), texPause))
			{
				Play(Sound.BUTTON);
				Time.timeScale = 0;
			}
		}
		else if (bGameOver || bShowScore)
		{
			ShowScores();

			rect.width = 250;
			rect.height = 440;
			
			rect.x = (Screen.width - rect.width) * 0.5f;
			rect.y = (Screen.height - rect.height) * 0.5f;
			
			GUI.BeginGroup(rect);
			
			if (bGameOver)
			{
				// back to main menu and reset the game
				if (GUI.Button(new Rect(10, 400, 60, 30), "Menu"))
				{
					// The interstitial is shown only when it is loaded and not already up, and a
					// new one is requested either way before the scene changes.
					if (Globals.interstitial.IsLoaded() && !Globals.isFullScreenInterstitialShowing)
						Globals.interstitial.Show();

					Globals.RequestInterstitial();
					Play(Sound.BUTTON);
					// Time is unfrozen before leaving, since game over left timeScale at 0.
					Time.timeScale = 1;
					Application.LoadLevel("Menu");
				}
				
				// play again
				if (GUI.Button(new Rect(160, 400, 80, 30), "Play Again"))
				{
					if (Globals.interstitial.IsLoaded() && !Globals.isFullScreenInterstitialShowing)
						Globals.interstitial.Show();

					Globals.RequestInterstitial();
					Play(Sound.BUTTON);
					Application.LoadLevel("Game");
				}
			}
			else
			{
				// back to paused menu
				if (GUI.Button(new Rect(180, 400, 60, 30), "Back"))
				{
					Play(Sound.BUTTON);
					// Clearing bShowScore drops OnGUI back to the pause menu on its next call.
					bShowScore = false;
				}
			}
			
			GUI.EndGroup();
		}
		else if (Time.timeSinceLevelLoad < 0.5f)
		{
			// display player type who were selected from mode selection menu
			ShowPlayers();
		}
		else
		{
			rect.width = 250;
			rect.height = 250;
			
			rect.x = (Screen.width - rect.width) * 0.5f;
			rect.y = (Screen.height - rect.height) * 0.5f;
			
			GUI.BeginGroup(rect);
			
			rect.x = 0;
			rect.y = 0;
			
			GUI.Box(rect, "Game Paused");
			
			// resume button
			if (GUI.Button(new Rect(50, 40, 150, 30), "Resume"))
			{
				Play(Sound.BUTTON);
				Time.timeScale = 1;
			}
			
			// score button
			if (GUI.Button(new Rect(50, 90, 150, 30), "Score"))
			{
				Play(Sound.BUTTON);
				bShowScore = true;
			}
			
			// sound control
			if (GUI.Button(new Rect(50, 140, 150, 30), "Sound : " + (AudioListener.volume <= 0 ? "Off" : "On")))
			{
				Play(Sound.BUTTON);
				// Toggles between mute and full volume; any nonzero volume counts as on.
				AudioListener.volume = (AudioListener.volume != 0) ? 0 : 1;
			}
			
			// quit game
			if (GUI.Button(new Rect(50, 190, 150, 30), "Quit Game"))
			{
				if (Globals.interstitial.IsLoaded() && !Globals.isFullScreenInterstitialShowing)
					Globals.interstitial.Show();

				Globals.RequestInterstitial();

				Play(Sound.BUTTON);
				Time.timeScale = 1;
				Application.LoadLevel("Menu");
			}
			
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Draws a 250x440 box centred on screen holding two 150x180 panels, with rows 35 pixels apart
	/// inside each. In ROUND and GROUP, the human thumbnail index i &gt;= 2 ? 6 + i : i &lt;&lt; 2
	/// gives 0, 4, 8 and 9 for humans 0 to 3, and every bot uses thumbnail 10.
	/// </summary>
	public void ShowScores()
	{
		Rect	rect = new Rect(0, 0, 250, 440);
		
		rect.x = (Screen.width - rect.width) * 0.5f;
		rect.y = (Screen.height - rect.height) * 0.5f;
		
		GUI.BeginGroup(rect);
		
		rect.x = 0;
		rect.y = 0;
		
		GUI.Box(rect, "Scores");
		
		int		i;
		
		switch (Globals.warMode)
		{
			case WarMode.ROUND:
			case WarMode.GROUP:

				rect = new Rect(50, 25, 150, 180);

				Rect	rectRow = new Rect(75, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Players");

				for (i = 0; i < Globals.nIndividualWarPlayers; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[i >= 2 ? 6 + i : i << 2]);
					GUI.Label(rectRow, ":   " + Globals.score[i][0]);
					// Winner icons mark the rows whose players1 or players2 slot still holds a
					// Player when the game is over.
					if (bGameOver && players1[i] != null)
						GUI.DrawTexture(new Rect(rectRow.x - 70, rectRow.y - 2, 24, 24), texWinner);

					rectRow.y += 35;
				}

				GUI.EndGroup();

				rect = new Rect(50, 215, 150, 180);

				rectRow = new Rect(75, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Bots");
				
				for (i = 0; i < Globals.nIndividualWarBots; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[10]);
					GUI.Label(rectRow, ":   " + Globals.score[4][i]);
					if (bGameOver && players2[i] != null)
						GUI.DrawTexture(new Rect(rectRow.x - 70, rectRow.y - 2, 24, 24), texWinner);
					
					rectRow.y += 35;
				}

				GUI.EndGroup();
			break;
			
			case WarMode.VERSUS:

				rect = new Rect(50, 25, 150, 180);

				rectRow = new Rect(75, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Team 1");

				// A team gets two winner icons in its panel's top corners when fewer than all of
				// its planes died; a team of 3 planes with 3 deaths gets none.
				if (bGameOver && instance.deadCount[0] < Globals.nTeamWarPlayers[0] + Globals.nTeamWarBots[0])
				{
					// P winner icon
					GUI.DrawTexture(new Rect(124, 2, 24, 24), texWinner);

					// L winner icon
					GUI.DrawTexture(new Rect(4, 2, 24, 24), texWinner);
				}

				for (i = 0; i < Globals.nTeamWarPlayers[0]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[i]);
					GUI.Label(rectRow, ":   " + Globals.score[0][i]);

					rectRow.y += 35;
				}

				for (i = 0; i < Globals.nTeamWarBots[0]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[Globals.nTeamWarPlayers[0] + i]);
					GUI.Label(rectRow, ":   " + Globals.score[0][Globals.nTeamWarPlayers[0] + i]);

					rectRow.y += 35;
				}

				GUI.EndGroup();

				rect = new Rect(50, 215, 150, 180);

				rectRow = new Rect(75, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Team 2");

				if (bGameOver && instance.deadCount[1] < Globals.nTeamWarPlayers[1] + Globals.nTeamWarBots[1])
				{
					// P winner icon
					GUI.DrawTexture(new Rect(124, 2, 24, 24), texWinner);

					// L winner icon
					GUI.DrawTexture(new Rect(4, 2, 24, 24), texWinner);
				}

				for (i = 0; i < Globals.nTeamWarPlayers[1]; i ++)
				{
					// Team 2 thumbnails start at 4, so human i uses 4 + i and the team's bots
					// follow after its humans.
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[4 + i]);
					GUI.Label(rectRow, ":   " + Globals.score[1][i]);

					rectRow.y += 35;
				}

				for (i = 0; i < Globals.nTeamWarBots[1]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x - 35, rectRow.y - 5, 30, 30), planeThumbnails[4 + Globals.nTeamWarPlayers[1] + i]);
					GUI.Label(rectRow, ":   " + Globals.score[1][Globals.nTeamWarPlayers[1] + i]);

					rectRow.y += 35;
				}

				GUI.EndGroup();
			break;
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Lays out the same thumbnails as ShowScores in horizontal rows 35 pixels apart, with the
	/// Start button below them.
	/// </summary>
	void ShowPlayers()
	{
		Rect	rect = new Rect(0, 0, 250, 240);

		rect.x = (Screen.width - rect.width) * 0.5f;
		rect.y = (Screen.height - rect.height) * 0.5f;
		
		GUI.BeginGroup(rect);
		
		int		i;
		
		switch (Globals.warMode)
		{
			case WarMode.ROUND:
			case WarMode.GROUP:

				rect = new Rect(50, 25, 150, 70);

				Rect	rectRow = new Rect(8, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Players");
				
				for (i = 0; i < Globals.nIndividualWarPlayers; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[i >= 2 ? 6 + i : i << 2]);

					rectRow.x += 35;
				}

				GUI.EndGroup();

				rect = new Rect(50, 110, 150, 70);

				rectRow = new Rect(8, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Bots");
				
				for (i = 0; i < Globals.nIndividualWarBots; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[10]);

					rectRow.x += 35;
				}

				GUI.EndGroup();
			break;
			
			case WarMode.VERSUS:

				rect = new Rect(50, 25, 150, 70);

				rectRow = new Rect(8, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Team 1");

				for (i = 0; i < Globals.nTeamWarPlayers[0]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[i]);

					rectRow.x += 35;
				}

				for (i = 0; i < Globals.nTeamWarBots[0]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[Globals.nTeamWarPlayers[0] + i]);

					rectRow.x += 35;
				}

				GUI.EndGroup();

				rect = new Rect(50, 110, 150, 70);

				rectRow = new Rect(8, 30, 100, 20);

				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				
				GUI.Box(rect, "Team 2");

				for (i = 0; i < Globals.nTeamWarPlayers[1]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[4 + i]);

					rectRow.x += 35;
				}

				for (i = 0; i < Globals.nTeamWarBots[1]; i ++)
				{
					GUI.DrawTexture(new Rect(rectRow.x, rectRow.y - 5, 30, 30), planeThumbnails[4 + Globals.nTeamWarPlayers[1] + i]);

					rectRow.x += 35;
				}

				GUI.EndGroup();
			break;
		}
		
		// start game
		if (GUI.Button(new Rect(50, 195, 150, 30), "Start"))
			StartGame();

		GUI.EndGroup();
	}

	/// <summary>
	/// Indexes sounds by the enum's integer value, so the sounds array must list its clips in Sound
	/// order.
	/// </summary>
	public static void Play(Sound sndID)
	{
		if (instance)
			instance.sounds[(int)sndID].Play();
	}

	public static void PlayerDead(int playerTeamID, int playerID)
	{
		if (!instance)
			return;

		switch (Globals.warMode)
		{
			case WarMode.ROUND:
			case WarMode.GROUP:

				// In ROUND and GROUP, team ids 0 to 3 are humans and 4 is the bot team.
				if (playerTeamID < 4)
					instance.deadCount[0] ++;
				else
					instance.deadCount[1] ++;

				// The game ends when all humans are dead, or when one human remains and every bot
				// is dead: with 2 humans and 3 bots, deadCount {1, 3} ends it.
				if (instance.deadCount[0] == Globals.nIndividualWarPlayers)
					instance.bGameOver = true;
				else if (instance.deadCount[0] == Globals.nIndividualWarPlayers - 1 && instance.deadCount[1] == Globals.nIndividualWarBots)
					instance.bGameOver = true;
			break;
			
			case WarMode.VERSUS:

				// In VERSUS, the team id indexes deadCount directly, and a team ends the game once
				// its deaths equal its humans plus bots.
				instance.deadCount[playerTeamID] ++;
				if (instance.deadCount[playerTeamID] == Globals.nTeamWarPlayers[playerTeamID] + Globals.nTeamWarBots[playerTeamID])
					instance.bGameOver = true;
			break;
		}
		
		// Freezing time sends OnGUI to the score screen with its Menu and Play Again buttons.
		if (instance.bGameOver)
		{
			Play(Sound.GAME_OVER);
			Time.timeScale = 0;
		}
	}

}
