using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The player: builds the placeholders, opens the Login scene and plays the typed commands read
/// from standard input until it ends (see README).
/// </summary>
public static class Program
{
	public static void Main()
	{
		StandIn.Print = delegate(string text) { Console.WriteLine(text); };
		Player.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scenes"));
		string line;
		while (!Player.Done && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim().Length > 0)
				Console.WriteLine("> " + line);
			Console.Write(Player.Run(line));
		}
	}
}
