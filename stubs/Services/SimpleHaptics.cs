// Stand-in for the phone's haptics: the vibration motor is absent here, so a trigger does nothing.
namespace KWUtils
{
    public static class SimpleHaptics
    {
        public enum Type { BURST, MEDIUM, HEAVU }

        public static void Trigger(Type type, int amount, float time)
        {
        }
    }
}
