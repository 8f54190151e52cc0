/*
 * Plays whole games through the Play helpers, pressing buttons, tapping and waiting frames, then
 * checks the scene, the time scale, which planes exist, the GUI and the logged sound and analytics
 * lines. Each test walks forward from the menu, so the order of presses matters: a press only
 * works on the screen now showing. Globals are written just before the press that reads them,
 * which stages a mode, an unlock or leftover settings without playing through them.
 */
using System.Linq;
using EngineStandIn;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	[Fact]
	public void QuickSingleStartsOnePlayerAgainstTwoBots()
	{
		ToMenu();
		// As a Team War game before it would have left them.
		Globals.warMode = WarMode.VERSUS;
		Globals.nIndividualWarPlayers = 3;
		Globals.nIndividualWarBots = 0;
		// Quick Single must overwrite the leftover three players and zero bots, so the spawn
		// checks after Start only pass if it resets them.
		Press("Quick Single");
		Assert.Equal("Game", Host.Scene);
		Assert.Contains("analytics: GameMode-Quick Single", Log());
		Press("Start");
		// Plane(4, 0) and Plane(4, 1) present with Plane(4, 2) absent pins that side at exactly
		// two planes, and the missing Plane(1, 0) and Plane(2, 0) show the three leftover players
		// were not used.
		Assert.True(Plane(0, 0) && Plane(4, 0) && Plane(4, 1));
		Assert.False(Plane(1, 0) || Plane(2, 0) || Plane(4, 2));
		Assert.Single(Named("Joystick : Left"));
	}

	[Fact]
	public void RosterShowsTheModesPlanesUntilStartBringsThreePickupsAndTheBots()
	{
		ToMenu();
		Press("Team War");
		Press("Play");
		// After Play the roster waits with time frozen, and timeScale stays 0 until Start is
		// clicked.
		Wait(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "Plane00", "Plane01", "Plane10", "Plane11" }, Host.Gui.Where(c => c.Kind == "Texture").Select(c => c.Text));
		Assert.True(Plane(0, 0) && Plane(1, 0));
		// Before Start only the first plane of each pair exists; the second-index planes appear
		// only once Start is clicked.
		Assert.False(Plane(0, 1) || Plane(1, 1));
		Click("Start");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(3, Pickups().Count);
		Assert.True(Plane(0, 1) && Plane(1, 1));
		// One frame must pass before the in-game Pause button is drawn.
		Host.Frames(1);
		Assert.True(Shows("Pause"));
	}

	[Fact]
	public void DragInTheStripTurnsThePlaneATapFiresAndPlanesWrapAtTheEdges()
	{
		TeamWar();
		Player p = A;
		// Pointer 1 goes down at (160, 40) and is dragged 40 pixels right; holding it for half a
		// second must swing the yaw into the 100 to 170 degree range.
		Host.Down(1, 160, 40);
		Host.Move(1, 200, 40);
		Wait(0.5f);
		Assert.InRange(p.myTransform.eulerAngles.y, 100, 170);
		Assert.Contains("sound: PLANE_LEFT", Log());
		Host.Up(1, 200, 40);
		// Releasing after a drag fires nothing, while the short tap below fires a pair of NORMAL
		// shots.
		Assert.Empty(Shots("NORMAL", p));
		Tap(160, 40, 1);
		Assert.Equal(2, Shots("NORMAL", p).Count);
		Assert.Contains("sound: BULLET", Log());

		// For up to 600 frames, a jump of more than 200 units in x or z between two frames is
		// taken as the plane wrapping to the opposite edge.
		bool wrapped = false;
		Vector3 last = p.myTransform.position;
		for (int i = 0; i < 600 && !wrapped; i++)
		{
			Host.Frames(1);
			Vector3 now = p.myTransform.position;
			wrapped = Mathf.Abs(now.x - last.x) > 200 || Mathf.Abs(now.z - last.z) > 200;
			last = now;
		}
		Assert.True(wrapped);
	}

	[Fact]
	public void DeathBlowsUpThePlaneAndGameOverShowsScoresWithPlayAgainAndMenu()
	{
		QuickSingle();
		// The blast sound is logged within 0.2 s, but the plane object is only gone after about
		// 0.7 s in all.
		Plane(0, 0).TakeDamage(100);
		Wait(0.2f);
		Assert.Contains("sound: PLANE_BLAST", Log());
		Wait(0.5f);
		Assert.False(Plane(0, 0));
		Assert.Contains("sound: GAME_OVER", Log());
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shows("Scores") && Shows(":   0"));
		Assert.Equal(2, Count("Winner"));
		Press("Play Again");
		Assert.Equal("Game", Host.Scene);
		Press("Start");
		// A second game is ended the same way so that Menu from the game-over screen can be
		// checked to restore timeScale to 1.
		Plane(0, 0).TakeDamage(100);
		Wait(1);
		Press("Menu");
		Assert.Equal("Menu", Host.Scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GameEndsWhenOneSideIsLeftAndMarksItsWinners()
	{
		// Individual War: a bot's death leaves two players fighting on; one more death ends it.
		ToMenu();
		Globals.bTeamWar = true;
		Host.Frames(1);
		Press("Individual War");
		// These presses give counts of two and one, the values MenuTests checks for this screen.
		Press(">", 0);
		Press("<", 1);
		Press("Play");
		StartClear();
		// The first death leaves play running at timeScale 1; only the second, which leaves a
		// single side, freezes time.
		Kill(Plane(4, 0));
		Assert.Equal(1, Time.timeScale);
		Kill(Plane(1, 0));
		Assert.Equal(0, Time.timeScale);
		Control winner = Host.Gui.Single(c => c.Text == "Winner");
		// The Winner label sits above the Plane10 row in the score list.
		Assert.True(winner.Rect.y < Host.Gui.Single(c => c.Text == "Plane10").Rect.y);

		// Teams: the side that loses its only plane loses; the other is marked.
		Begin();
		TeamWar();
		Kill(A);
		Assert.Equal(1, Time.timeScale);
		Kill(B);
		Assert.Equal(0, Time.timeScale);
		float team2 = Host.Gui.Single(c => c.Text == "Team 2").Rect.y;
		// Both Winner labels sit above the Team 2 header, so they mark the first team's rows.
		Assert.Equal(2, Host.Gui.Count(c => c.Text == "Winner" && c.Rect.y < team2));
		Assert.Equal(2, Count("Winner"));
	}

	/// <summary>
	/// Deals 100 damage, then waits 0.6 s, long enough by the timing in the death test for the
	/// plane to be removed and the result counted.
	/// </summary>
	static void Kill(Player p)
	{
		p.TakeDamage(100);
		Wait(0.6f);
	}

	[Fact]
	public void PauseOffersResumeScoreSoundAndQuit()
	{
		QuickSingle();
		Press("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shows("Game Paused"));
		Press("Score");
		Assert.True(Shows("Scores"));
		Press("Back");
		Press("Sound : On");
		Assert.True(Shows("Sound : Off"));
		Press("Resume");
		Assert.Equal(1, Time.timeScale);
		Press("Pause");
		// Quitting from pause brings timeScale back to 1 even though the pause froze it.
		Press("Quit Game");
		Assert.Equal("Menu", Host.Scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void BackgroundPansInTheMenuAndTheGameUnlessItIsOff()
	{
		ToMenu();
		GameObject bg = Named("BG")[0];
		float x = bg.transform.position.x;
		Wait(1);
		Assert.NotEqual(x, bg.transform.position.x);
		Press("Quick Single");
		Press("Start");
		bg = Named("BG")[0];
		x = bg.transform.position.x;
		Wait(1);
		Assert.NotEqual(x, bg.transform.position.x);
		Assert.True(Drawn("BG"));
		// Turning bBg off takes effect on the next scene: the menu stops drawing BG and the next
		// game creates none.
		Globals.bBg = false;
		Press("Pause");
		Press("Quit Game");
		Assert.False(Drawn("BG"));
		Press("Quick Single");
		Assert.Empty(Named("BG"));
	}
}
