// Stand-in for Steamworks.NET (namespace Steamworks): no Steam client; answers from the local machine.
using System;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>There is no Steam client here.</summary>
		public static bool Init() { return false; }
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
		public static void RunCallbacks() { }
		public static void Shutdown() { }
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public static class SteamFriends
	{
		/// <summary>The local user's name.</summary>
		public static string GetPersonaName()
		{
			string name = Environment.UserName;
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}
}
