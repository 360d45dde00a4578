// Stand-in for the Unity engine: Application, RuntimePlatform, QualitySettings. The data folder is set by the engine
// stand-in, else by the environment variable GAME_DATA_PATH, else ./data.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
	}

	public static class Application
	{
		static string s_dataPathOverride;
		static string s_dataPath;

		/// <summary>Called by Quit (the engine stand-in sets it to end its loop); without one, Quit only records the request.</summary>
		internal static Action QuitHandler;
		internal static bool quitRequested;

		/// <summary>The data folder, absolute, created on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string path = s_dataPathOverride;
					if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(path)) path = "./data";
					path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
					Directory.CreateDirectory(path);
					s_dataPath = path;
				}
				return s_dataPath;
			}
		}

		/// <summary>Sets the data folder (null: environment, else ./data) and drops the loaded PlayerPrefs.</summary>
		internal static void SetDataPath(string path)
		{
			s_dataPathOverride = path;
			s_dataPath = null;
			PlayerPrefs.Reset();
		}

		/// <summary>Engine reset: quit request cleared, frame rate back to default.</summary>
		internal static void Reset()
		{
			quitRequested = false;
			targetFrameRate = -1;
			QualitySettings.vSyncCount = 1;
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			quitRequested = true;
			if (QuitHandler != null) QuitHandler();
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
