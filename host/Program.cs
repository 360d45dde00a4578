// The start: does the engine host's part. Loads the first scene, runs the player loop and reads one command a line.
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		// Invariant culture makes int.Parse and float.Parse read commands like "mouse 1.5 2" the
		// same on any machine; this line covers threads started later, the next one the current
		// thread.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Echo = true;
		EngineHost.Start(Path.Combine(AppContext.BaseDirectory, "layout"));
		EngineHost.Frames(1);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splits into at most two parts, so "set name some value" gives "set" and "name some
			// value" with its inner spaces kept.
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped as comments.
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			string rest = words.Length > 1 ? words[1] : "";
			try
			{
				if (!Run(words[0], rest))
					break;
			}
			catch (Exception e)
			{
				// A bad command only prints its error; reading goes on.
				Console.WriteLine("error: " + e.Message);
			}
		}
		EngineHost.Quit();
	}

	static bool Run(string command, string rest)
	{
		switch (command)
		{
			case "frames": EngineHost.Frames(int.Parse(rest)); break;
			case "click":
				if (!EngineHost.Click(rest))
					Console.WriteLine("nothing took the click: " + rest);
				// Input commands step one frame after acting; "show" does not step.
				EngineHost.Frame();
				break;
			case "set":
				// With no space, IndexOf gives -1 and Substring throws, which Main reports as an
				// error.
				int space = rest.IndexOf(' ');
				EngineHost.Set(rest.Substring(0, space), rest.Substring(space + 1));
				EngineHost.Frame();
				break;
			case "mouse":
				string[] xy = rest.Split(' ');
				EngineHost.Mouse(float.Parse(xy[0]), float.Parse(xy[1]));
				EngineHost.Frame();
				break;
			// "right" means button 1; any other word means button 0.
			case "press": EngineHost.Press(rest == "right" ? 1 : 0); EngineHost.Frame(); break;
			case "release": EngineHost.Release(rest == "right" ? 1 : 0); EngineHost.Frame(); break;
			case "key": EngineHost.Key(rest); EngineHost.Frame(); break;
			case "type": EngineHost.Type(rest); EngineHost.Frame(); break;
			case "show": Console.Write(EngineHost.Show(rest)); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + command); break;
		}
		return true;
	}
}
