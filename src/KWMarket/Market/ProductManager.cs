/*
 * The outcomes a purchase callback can receive.
 */
namespace KWMarket.Market
{
    public class ProductManager
    {
        public enum PurchaseResult
        {
            SUCCESS,
            USER_ABORTED,
            UNAVAILABLE,
            FAILURE
        }
    }
}
