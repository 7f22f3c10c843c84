/*
 * Checks that the static server events can be sent with no subscribers without throwing, then that
 * each subscriber hears its event in send order, and that the new-player event passes the player
 * through. Handlers are removed afterwards because the events are static and would otherwise stay
 * attached in later tests.
 */
using System.Collections.Generic;
using KWServer.Events;
using KWServer.Requests;
using Xunit;

public class ServerEventsTests
{
    [Fact]
    public void EventsReachTheirSubscribersAndASendWithNoneIsHarmless()
    {
        ServerEvents.SendPlayableAdShownEvent();
        ServerEvents.SendNewPlayerEvent(new Player());
        ServerEvents.SendServerRecievedCountryCodeEvent();

        List<object> heard = new List<object>();
        Player player = new Player();
        ServerEvents.BasicEvent adShown = () => heard.Add("ad");
        ServerEvents.PlayerEvent newPlayer = p => heard.Add(p);
        ServerEvents.BasicEvent country = () => heard.Add("country");
        ServerEvents.PlayableAdShown += adShown;
        ServerEvents.NewPlayer += newPlayer;
        ServerEvents.ServerRecievedCountryCode += country;
        ServerEvents.SendPlayableAdShownEvent();
        ServerEvents.SendNewPlayerEvent(player);
        ServerEvents.SendServerRecievedCountryCodeEvent();
        ServerEvents.PlayableAdShown -= adShown;
        ServerEvents.NewPlayer -= newPlayer;
        ServerEvents.ServerRecievedCountryCode -= country;

        Assert.Equal(new object[] { "ad", player, "country" }, heard);
    }
}
