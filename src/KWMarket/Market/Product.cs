namespace KWMarket.Market
{
    /// <summary>
    /// code is the store's name for the product, clientID the game's.
    /// </summary>
    public class Product
    {
        public string code;
        public string clientID;
        public string localizedPrice;
    }
}
