using System;
using System.Globalization;
using System.Threading;

/// <summary>
/// Starts the game and reads one command a line until quit, the end of input, or the game quits.
/// </summary>
public static class Program {
	public static void Main() {
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Start();
		string line;
		while((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if(!Host.Run(line)) break;
		}
	}
}
