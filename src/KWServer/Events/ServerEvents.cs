/*
 * Static events for server happenings. Each Send method raises its event, passing the player for
 * NewPlayer, and does nothing when no handler is subscribed.
 */
namespace KWServer.Events
{
    public class ServerEvents
    {
        public delegate void BasicEvent();
        public static event BasicEvent PlayableAdShown;
        public static void SendPlayableAdShownEvent()
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (PlayableAdShown != null)
                PlayableAdShown();
        }

        public delegate void PlayerEvent(KWServer.Requests.Player player);
        public static event PlayerEvent NewPlayer;
        public static void SendNewPlayerEvent(KWServer.Requests.Player player)
        {
            if (NewPlayer != null)
                NewPlayer(player);
        }

        public static event BasicEvent ServerRecievedCountryCode;
        public static void SendServerRecievedCountryCodeEvent()
        {
            if (ServerRecievedCountryCode != null)
                ServerRecievedCountryCode();
        }
    }
}
