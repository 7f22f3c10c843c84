// Stand-in for the player-ID server: it makes one player ID and keeps it for the run.
using System;

namespace Stubs
{
    public static class PlayerIdService
    {
        private static readonly string s_playerID = Guid.NewGuid().ToString("N");

        public static string GetPlayerID()
        {
            return s_playerID;
        }
    }
}
