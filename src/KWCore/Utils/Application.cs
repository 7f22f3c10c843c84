/*
 * Returns the app version string set in Unity's player settings.
 */
namespace KWCore.Utils
{
    public static class Application
    {
        public static string GetApplicationVersion()
        {
            return UnityEngine.Application.version;
        }
    }
}
