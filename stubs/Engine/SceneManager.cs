// Stand-in for the Unity engine: SceneManager (scenes are layout files, loaded at the end of the frame).
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	/// <summary>
	/// Only the name is carried here, while Unity's Scene also reports path, build index, loaded
	/// state and root objects.
	/// </summary>
	public struct Scene
	{
		internal string m_name;
		public string name { get { return m_name; } }
	}

	public static class SceneManager
	{
		internal static string s_active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueSceneLoad(sceneName, mode == LoadSceneMode.Additive); }

		internal static void OnLoaded(string name, bool additive)
		{
			Action<Scene, LoadSceneMode> h = sceneLoaded;
			if (h == null) return;
			try { h(new Scene { m_name = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single); }
			catch (Exception e) { Engine.LogException(e); }
		}
		internal static void Reset() { s_active = null; sceneLoaded = null; }
	}
}
