/*
 * Plays a text script against the game: after Play.Start, the first word of each input line picks
 * one Play call, until end of input or quit.
 */
using System;
using System.Globalization;

// The start: reads one command a line from standard input and plays it.
public static class Program {

	public static void Main () {
		Play.Start();
		for (string line; (line = Console.ReadLine()) != null;) {
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			try {
				switch (a[0]) {
				// A click is followed by 0.1 s, three frames, before the next command is read.
				case "click": Play.Click(a[1]); Play.Wait(0.1f); break;
				case "hold": Play.Hold(); break;
				case "release": Play.Release(); break;
				case "drag": Play.Drag(F(a[1]), F(a[2])); break;
				case "touch": Play.Touch(F(a[1]), F(a[2])); break;
				case "wait": Play.Wait(F(a[1])); break;
				case "show": Console.WriteLine(Play.Screen()); break;
				case "quit": return;
				default: Console.WriteLine("commands: click <button>, hold, release, drag <dx> <dy>, touch <dx> <dy>, wait <seconds>, show, quit"); break;
				}
			} catch (Exception e) {
				// A missing value, as in "drag 3", fails at a[2] and is reported as such; any
				// other failure prints its message, and reading goes on.
				Console.WriteLine(a[0] + ": " + (e is IndexOutOfRangeException ? "a value is missing" : e.Message));
			}
		}
	}

	static float F (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
