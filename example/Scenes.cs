// The host's part of the game: the three scenes that the scripts load, each with the objects and
// the fields that its scripts expect from their scene. The program and the tests register them.
using System.Linq;
using EngineStandIn;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.Register("Splash", () => new GameObject("Splash Screen").AddComponent<SplashScreen>());

		Host.Register("Menu", () =>
		{
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			menu.sndButton = new GameObject("BUTTON").AddComponent<AudioSource>();
			menu.texCaper = Load("Caper");
			menu.texFlickNDodge = Load("FlickNDodge");
			menu.texHelp = new[] { Load("Help1"), Load("Help2"), Load("Help3") };
		});

		Host.Register("Game", () =>
		{
			GameController game = new GameObject("Game Controller").AddComponent<GameController>();
			// One sound per Sound value, in order, named after it.
			game.sounds = Enumerable.Range(0, (int)Sound.SIZE).Select(i => new GameObject(((Sound)i).ToString()).AddComponent<AudioSource>()).ToArray();
			// In the order the scores screen indexes them.
			game.planeThumbnails = new[] { "Plane00", "Plane01", "Plane02", "Plane03", "Plane10", "Plane11", "Plane12", "Plane13", "Plane20", "Plane30", "PlaneEnemy" }.Select(Load).ToArray();
			game.texWinner = Load("Winner");
			game.bg = new GameObject("BG");
			game.bg.AddComponent<BgPan>();
		});
	}

	static Texture Load(string name) => (Texture)Resources.Load("Textures/" + name);
}
