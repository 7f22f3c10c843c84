// Stand-in for the ads service: it prints the interstitial it would show.
using System;

namespace Stubs
{
    public static class AdService
    {
        public static void ShowInterstitial(string location)
        {
            Console.WriteLine("ad: interstitial at " + location);
        }
    }
}
