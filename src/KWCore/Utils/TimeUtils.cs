/*
 * Gives the current UTC time in milliseconds since the Unix epoch.
 */
using System;

namespace KWCore.Utils
{
    public static class TimeUtils
    {
        public static long GetEpochTimeMills()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
