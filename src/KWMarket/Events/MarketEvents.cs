/*
 * Static store events: ProductsFetched when the product list is first read, ProductPurchased after
 * a successful purchase. Sending one with no listeners does nothing.
 */
namespace KWMarket.Events
{
    public class MarketEvents
    {
        public delegate void BasicEvent();
        public static event BasicEvent ProductsFetched;
        public static void SendProductsFetchedEvent()
        {
            if (ProductsFetched != null)
                ProductsFetched();
        }

        public static event BasicEvent ProductPurchased;
        public static void SendProductPurchasedEvent()
        {
            if (ProductPurchased != null)
                ProductPurchased();
        }
    }
}
