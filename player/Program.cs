// The start: does Unity's part of starting the game (the boot scene, the assets, the scenes and the
// frames), then plays the commands read from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Player player = new Player(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				player.Command(line);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + line);
			}
		}
		return 0;
	}
}
