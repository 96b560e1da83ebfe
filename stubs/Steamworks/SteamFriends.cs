// Stand-in for Steamworks.SteamFriends (Steamworks.NET): the persona name from a setting.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>The environment variable STEAM_PERSONA_NAME, else the OS user name.</summary>
        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
            return string.IsNullOrEmpty(name) ? Environment.UserName : name;
        }
    }
}
