// Stand-in for the analytics service: it prints each event instead of sending it.
using System;

namespace Stubs
{
    public static class AnalyticsService
    {
        public static void SendEvent(string name, string key = null, string value = null)
        {
            Console.WriteLine("analytics: " + name + (key == null ? "" : " " + key + "=" + value));
        }
    }
}
