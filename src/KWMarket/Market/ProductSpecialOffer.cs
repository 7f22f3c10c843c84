/*
 * Fills a special offer's product codes and texts from server JSON. AddMappings extends the
 * document's objectID and version mappings with one key per field, each key spelled as its field.
 * FromJson then sets only the fields whose keys the JSON holds.
 */
using System;
using KWServer.Requests;

namespace KWMarket.Market
{
    /// <summary>
    /// A limited offer of one product; oldProductCode, when set, names the product whose price it
    /// undercuts.
    /// </summary>
    [Serializable]
    public class ProductSpecialOffer : ServerObjectDocument
    {
        public string productCode;
        public string oldProductCode;
        public string title;
        public string subtitle;
        public string body;
        public string previousPricingDescriptor;
        public string currentPricingDescriptor;

        protected override void AddMappings()
        {
            // The base call first keeps objectID and version mapped, and without it they would not
            // be read.
            base.AddMappings();
            AddMapping<string>("productCode", () => productCode);
            AddMapping<string>("oldProductCode", () => oldProductCode);
            AddMapping<string>("title", () => title);
            AddMapping<string>("subtitle", () => subtitle);
            AddMapping<string>("body", () => body);
            AddMapping<string>("previousPricingDescriptor", () => previousPricingDescriptor);
            AddMapping<string>("currentPricingDescriptor", () => currentPricingDescriptor);
        }
    }
}
