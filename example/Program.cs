// Starts the game on the title screen and takes typed commands, one a line, until input ends:
// wait S, tap X Y (down, up a frame later, then one more frame to show what the tap did),
// down F X Y, move F X Y, up F X Y, look. Screen points count from the top left.
// After each command it prints the new log lines and the GUI drawn in the last frame.
using System;
using System.Globalization;
using EngineStandIn;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.Start("Splash");
		Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (word[0])
				{
					case "wait": Host.Seconds(Number(word[1])); break;
					case "tap": Host.Down(0, Number(word[1]), Number(word[2])); Host.Up(0, Number(word[1]), Number(word[2])); Host.Frames(1); break;
					case "down": Host.Down((int)Number(word[1]), Number(word[2]), Number(word[3])); break;
					case "move": Host.Move((int)Number(word[1]), Number(word[2]), Number(word[3])); break;
					case "up": Host.Up((int)Number(word[1]), Number(word[2]), Number(word[3])); break;
					case "look": Host.Drawn().ForEach(Console.WriteLine); break;
					default: throw new FormatException();
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("commands: wait S | tap X Y | down F X Y | move F X Y | up F X Y | look");
				continue;
			}
			Print();
		}
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static void Print()
	{
		Host.NewLog().ForEach(Console.WriteLine);
		Console.WriteLine($"-- {Host.Scene}: GUI --");
		foreach (Control control in Host.Gui)
			Console.WriteLine("  " + control);
	}
}
