/*
 * Drives the title, splash and menu screens: the logo then the splash, five planes flying behind
 * the title, the Team War and Individual War setup counters with their caps and floors, option
 * toggles gated by unlock flags, help paging and the More Games links. Tests start at the title
 * with no setup or call ToMenu first. Unlocks are made by writing Globals and waiting one frame so
 * the menu redraws with the new state. Counters reads the setup counts in on-screen order, and
 * that array is how each cap or floor rule is checked.
 */
using System.Linq;
using EngineStandIn;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void TitleShowsLogoThenSplashWithFiveBotPlanesAndTakesATapAfterFiveSeconds()
	{
		Host.Frames(1);
		Assert.True(Drawn("RENDAREN Logo"));
		Assert.False(Drawn("Air Dogs Splash"));
		// The logo shows for the first frame and the splash replaces it by 3.1 s.
		Wait(3.1f);
		Assert.False(Drawn("RENDAREN Logo"));
		Assert.True(Drawn("Air Dogs Splash"));
		Assert.Contains("analytics: AppStartTitle", Log());
		// Five title planes, Plane(0, 0) to Plane(4, 0), fly without any joystick being created.
		Player[] planes = Enumerable.Range(0, 5).Select(i => Plane(i, 0)).ToArray();
		Assert.All(planes, p => Assert.True(p));
		Assert.DoesNotContain(Host.Objects, o => o.name.StartsWith("Joystick"));
		Vector3 before = planes[4].myTransform.position;
		// A tap at 3.1 s is ignored and the splash stays, while the planes keep moving; the tap at
		// about 5.1 s opens the menu.
		Tap(160, 240);
		Assert.Equal("Splash", Host.Scene);
		Assert.NotEqual(before, planes[4].myTransform.position);
		Wait(2);
		Tap(160, 240);
		Assert.Equal("Menu", Host.Scene);
		Assert.Contains("analytics: AppStartMainMenu", Log());
		Assert.True(Shows("Quick Single"));
	}

	[Fact]
	public void TitlePlanesShotDownLeaveWithoutAGameController()
	{
		// A minute of title flight must cost at least one plane, and losing planes there must not
		// log an error.
		Wait(60);
		Assert.True(Enumerable.Range(0, 5).Count(i => Plane(i, 0)) < 5);
		Assert.DoesNotContain(Log(), l => l.StartsWith("error"));
	}

	[Fact]
	public void TeamWarSetupCountsPlanesGoesBackAndPlaysTeams()
	{
		ToMenu();
		Press("Team War");
		Assert.True(Shows("Team War"));
		// Team War opens with one on each of the four counters; one raise on the first and one
		// lower on the last give [2, 1, 1, 0].
		Assert.Equal(new[] { 1, 1, 1, 1 }, Counters());
		Press(">", 0);
		Press("<", 3);
		Assert.Equal(new[] { 2, 1, 1, 0 }, Counters());
		Press("Back");
		Assert.True(Shows("Game Modes"));
		Press("Team War");
		Press("Play");
		Assert.Equal("Game", Host.Scene);
		// Team War plays as VERSUS, while Individual War below plays as GROUP.
		Assert.Equal(WarMode.VERSUS, Globals.warMode);
		Assert.True(Shows("Team 1") && Shows("Team 2"));
	}

	[Fact]
	public void IndividualWarOpensOnlyWhenUnlockedAndPlaysItsCounts()
	{
		ToMenu();
		// Pressing the disabled button changes nothing and the Game Modes screen stays.
		Assert.False(Host.Gui.Single(c => c.Text == "Individual War").Enabled);
		Press("Individual War");
		Assert.True(Shows("Game Modes"));
		Globals.bTeamWar = true;
		Host.Frames(1);
		Press("Individual War");
		Press(">", 0);
		Press("<", 1);
		Assert.Equal(new[] { 2, 1 }, Counters());
		Press("Play");
		Assert.Equal(WarMode.GROUP, Globals.warMode);
		Press("Start");
		// Counts of two and one spawn Plane(0, 0), Plane(1, 0) and Plane(4, 0), with no third of
		// either.
		Assert.True(Plane(0, 0) && Plane(1, 0) && Plane(4, 0));
		Assert.False(Plane(2, 0) || Plane(4, 1));
	}

	[Fact]
	public void SetupCountersKeepTheirCapsAndPlayNeedsPlanesOnBothSides()
	{
		ToMenu();
		Press("Team War");
		for (int i = 0; i < 3; i++)
			Press(">", 0);
		Press(">", 1);
		Press(">", 2);
		// Three raises from 1 stop the first counter at 3, and the middle two cannot go past 1.
		Assert.Equal(new[] { 3, 1, 1, 1 }, Counters());
		for (int i = 0; i < 3; i++)
			Press(">", 3);
		Assert.Equal(new[] { 3, 1, 1, 3 }, Counters());
		Press("<", 2);
		Press("<", 2);
		for (int i = 0; i < 4; i++)
			Press("<", 3);
		// Counters floor at 0, and with the last two at zero the Play button is hidden until one
		// is raised.
		Assert.Equal(new[] { 3, 1, 0, 0 }, Counters());
		Assert.False(Shows("Play"));
		Press(">", 3);
		Assert.True(Shows("Play"));

		Press("Back");
		Globals.bTeamWar = true;
		Host.Frames(1);
		Press("Individual War");
		// Here the first counter is lowered from 1 and stays there, both cap at 4, and lowering
		// gives [1, 0]: the first floors at 1, the second at 0.
		Press("<", 0);
		for (int i = 0; i < 5; i++)
		{
			Press(">", 0);
			Press(">", 1);
		}
		Assert.Equal(new[] { 4, 4 }, Counters());
		for (int i = 0; i < 5; i++)
		{
			Press("<", 0);
			Press("<", 1);
		}
		Assert.Equal(new[] { 1, 0 }, Counters());
		Assert.False(Shows("Play"));
		Press(">", 1);
		Assert.True(Shows("Play"));
	}

	[Fact]
	public void OptionsToggleSoundAlwaysAndTheRestOnlyWhenUnlocked()
	{
		ToMenu();
		// Sound toggles without any unlock, setting the listener volume to 0 and logging
		// Sound-OFF.
		Press("Sound : On");
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("analytics: Sound-OFF", Log());
		Log().Clear();
		Press("Help");
		Press("Back");
		// While sound is off, button presses log no sound lines.
		Assert.DoesNotContain(Log(), l => l.StartsWith("sound:"));
		Press("Sound : Off");
		Assert.Equal(1, AudioListener.volume);
		Press("Help");
		Assert.Contains("sound: BUTTON", Log());
		Press("Back");
		// Locked options ignore presses, so their labels stay as they were.
		Press("Friendly Fire : Off");
		Press("Background : On");
		Assert.True(Shows("Friendly Fire : Off") && Shows("Background : On"));

		Globals.bFriendlyFireUnlocked = Globals.bAirplaneCollisionUnlocked = Globals.bBgUnlocked = true;
		Host.Frames(1);
		Press("Friendly Fire : Off");
		Press("Airplane Collision : On");
		Assert.True(Globals.bFriendlyFire);
		Assert.False(Globals.bAirplaneCollision);
		// The Background option redraws BG at once in the menu, with no scene change.
		Assert.True(Drawn("BG"));
		Press("Background : On");
		Assert.False(Drawn("BG"));
		Press("Background : Off");
		Assert.True(Drawn("BG"));
		Assert.True(Shows("Friendly Fire : On") && Shows("Airplane Collision : Off") && Shows("Background : On"));
	}

	[Fact]
	public void HelpTurnsItsPagesAndGoesBack()
	{
		ToMenu();
		Press("Help");
		Assert.True(Shows("Help1"));
		// The first page hides the back arrow and the last hides the forward one.
		Assert.False(Shows("<"));
		Press(">");
		Press(">");
		Assert.True(Shows("Help3"));
		Assert.False(Shows(">"));
		Press("<");
		Assert.True(Shows("Help2"));
		Press("Back");
		Assert.True(Shows("Game Modes"));
	}

	[Fact]
	public void MoreGamesOpensBothLinksAndGoesBack()
	{
		ToMenu();
		Press("More Games");
		Press("Caper");
		Press("FlickNDodge");
		// Each link press logs one https open.
		Assert.Equal(2, Log().Count(l => l.StartsWith("open url: https://")));
		Press("Back");
		Assert.True(Shows("Game Modes"));
	}
}
