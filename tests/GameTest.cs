/*
 * Base for the engine tests: each test instance gets its own temporary data folder, starts the
 * host with the layout from the build output, and runs one frame before the test body. Input
 * helpers send one host command and then advance a frame so its effect can be checked. Dispose
 * quits the host and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Starts the program as the host does, in a fresh data folder, and drives it with the host's commands.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// The "N" format gives 32 hex digits without hyphens, so every instance has its own folder.
	/// </summary>
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "lab-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Start(Path.Combine(AppContext.BaseDirectory, "layout"), DataPath);
		EngineHost.Frames(1);
	}

	public virtual void Dispose()
	{
		EngineHost.Quit();
		// A missing or locked folder throws an IOException, which is ignored so Dispose still
		// finishes.
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	protected static void Frames(int n) { EngineHost.Frames(n); }

	protected static void Click(string path)
	{
		// Fails the test when the host reports that no object received the click.
		Assert.True(EngineHost.Click(path), "nothing took the click on " + path);
		EngineHost.Frame();
	}

	protected static void Set(string path, string value) { EngineHost.Set(path, value); EngineHost.Frame(); }

	protected static void Mouse(float x, float y) { EngineHost.Mouse(x, y); EngineHost.Frame(); }

	/// <summary>
	/// Button 0 is passed to both Press and Release.
	/// </summary>
	protected static void Press() { EngineHost.Press(0); EngineHost.Frame(); }

	protected static void Release() { EngineHost.Release(0); EngineHost.Frame(); }

	protected static void Key(string name) { EngineHost.Key(name); EngineHost.Frame(); }

	protected static void Type(string text) { EngineHost.Type(text); EngineHost.Frame(); }

	protected static GameObject Find(string path)
	{
		GameObject go = EngineHost.Find(path);
		Assert.True(go != null, "no object at " + path);
		return go;
	}

	protected static string Show(string path) { return EngineHost.Show(path); }

	/// The exceptions and errors the run has logged; a job that works logs none.
	protected static void AssertNoErrors() { Assert.Equal("", string.Join("\n", EngineHost.Errors)); }

	protected static bool Logged(string text) { return EngineHost.Log.Any(l => l.Contains(text)); }
}
