// Stand-in for Steamworks.NET (namespace Steamworks): no Steam client; answers from the local machine.
using System;

namespace Steamworks
{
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
