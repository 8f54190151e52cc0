using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scenes as example/ registers them: frames, and taps and drags at screen points.
public abstract class Play
{
	readonly List<string> log = new List<string>();
	protected Player A, B, C;

	protected Play() => Begin();

	// The title screen, with the settings the product starts with (Globals keeps them between scenes).
	protected void Begin()
	{
		Globals.warMode = WarMode.ROUND;
		Globals.nIndividualWarPlayers = 1;
		Globals.nIndividualWarBots = 2;
		Globals.nTeamWarPlayers = new[] { 1, 1 };
		Globals.nTeamWarBots = new[] { 1, 1 };
		Globals.bFriendlyFire = false;
		Globals.bBg = true;
		AudioListener.volume = 1;
		Globals.bTeamWar = Globals.bFriendlyFireUnlocked = Globals.bAirplaneCollisionUnlocked = Globals.bBgUnlocked = false;
		typeof(GameController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Random.InitState(7);
		Scenes.Register();
		Host.Start("Splash");
		log.Clear();
	}

	protected List<string> Log()
	{
		log.AddRange(Host.NewLog());
		return log;
	}

	protected static void Wait(float seconds) => Host.Seconds(seconds);

	protected static void Tap(float x, float y, int finger = 0)
	{
		Host.Down(finger, x, y);
		Host.Up(finger, x, y);
	}

	// Taps the n-th button that shows this text; the GUI then shows the frame after the tap.
	protected static void Press(string text, int n = 0)
	{
		Click(text, n);
		Host.Frames(1);
	}

	protected static void Click(string text, int n = 0)
	{
		Rect r = Host.Gui.Where(c => c.Kind == "Button" && c.Text == text).ElementAt(n).Rect;
		Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	protected static bool Shows(string text) => Host.Gui.Any(c => c.Text == text);

	protected static int Count(string text) => Host.Gui.Count(c => c.Text == text);

	protected static bool Drawn(string name) => Host.Drawn().Any(d => d.StartsWith(name + " at"));

	// The numbers the setup screens show, top to bottom.
	protected static int[] Counters() => Host.Gui.Where(c => c.Kind == "Label" && int.TryParse(c.Text, out _)).Select(c => int.Parse(c.Text)).ToArray();

	protected static List<GameObject> Named(string name) => Host.Objects.Where(o => o.name == name).ToList();

	protected static List<GameObject> Pickups() => Host.Objects.Where(o => o.name.StartsWith("Collectible")).ToList();

	protected static Player Plane(int team, int id) => Named($"Player : {team} - {id}").Select(o => o.GetComponent<Player>()).FirstOrDefault();

	protected static int Health(Player p) => (int)typeof(Player).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);

	protected static void ToMenu()
	{
		Wait(6);
		Tap(160, 240);
	}

	protected static void QuickSingle()
	{
		ToMenu();
		Press("Quick Single");
		StartClear();
	}

	// Team War with two players in team 1 (A on the top edge, C on the bottom) and one in team 2
	// (B on the right), no bots and no collisions. The planes fly along the side edges, out of the
	// pickups' way, and the pickups are taken away.
	protected void TeamWar()
	{
		ToMenu();
		Press("Team War");
		Press(">", 0);
		Press("<", 1);
		Press("<", 3);
		Press("Play");
		A = Plane(0, 0);
		C = Plane(0, 1);
		B = Plane(1, 0);
		Park(A, -155, 100, 180);
		Park(C, 155, -100, 0);
		Park(B, 155, 100, 180);
		StartClear();
	}

	// Start, then the pickups go before they land, and collisions are off.
	protected static void StartClear()
	{
		Click("Start");
		ClearPickups();
		Globals.bAirplaneCollision = false;
		Wait(0.6f);
	}

	// The pickups leave play at once, and are gone once the next frame ends.
	protected static void ClearPickups()
	{
		foreach (GameObject pickup in Pickups())
		{
			pickup.active = false;
			Object.Destroy(pickup);
		}
		Host.Frames(1);
	}

	protected static void Park(Player p, float x, float z, float heading)
	{
		p.transform.position = new Vector3(x, 0, z);
		p.transform.eulerAngles = new Vector3(0, heading, 0);
	}

	protected void FireA() => Tap(160, 40, 1);
	protected void FireB() => Tap(280, 240, 1);

	// A pickup of that kind flown into the plane.
	protected static void Give(Player p, CollectibleType type, WeponType wepon = WeponType.NORMAL)
	{
		GameObject go = Collectible.Generate();
		Host.Frames(1);
		Collectible pickup = go.GetComponent<Collectible>();
		pickup.collectibleType = type;
		pickup.weponType = wepon;
		go.transform.position = p.myTransform.position;
		Host.Frames(2);
	}

	protected static List<Wepon> Shots(string type, Player owner) => Named("Wepon : " + type).Select(o => o.GetComponent<Wepon>()).Where(w => w.owner == owner).ToList();
}
