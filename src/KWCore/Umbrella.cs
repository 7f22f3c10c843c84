/*
 * Gives the game one object through which it reaches storage, settings, store ownership and
 * purchases, analytics, translated strings and the player id, each through a nested access class
 * made with the Umbrella. Settings, the product list and the strings are each read from a
 * Resources text asset on first use and then kept. The market class reaches settings through
 * Instance, so it relies on the single Umbrella.
 */
using System;
using System.Collections.Generic;
using KWCore.Stats;
using KWCore.Utils;
using KWMarket.Events;
using KWMarket.Market;
using Newtonsoft.Json;
using UnityEngine;
using Settings = KWGameSettings.GameSettings.GameSettings;

namespace KWCore
{
    /// <summary>
    /// The framework's one entry point: storage, settings, store, analytics, strings and server.
    /// </summary>
    public class Umbrella : MonoSingleton<Umbrella>
    {
        public CoreAccess Core { get; } = new CoreAccess();
        public GameSettingsAccess GameSettings { get; } = new GameSettingsAccess();
        public MarketAccess Market { get; } = new MarketAccess();
        public AnalyticsAccess Analytics { get; } = new AnalyticsAccess();
        public LocalisationAccess Localisation { get; } = new LocalisationAccess();
        public ServerAccess Server { get; } = new ServerAccess();

        private void Awake()
        {
            // Launch: making the use stats counts this boot and session.
            Core.GetUseStats();
        }

        private static string ReadResource(string path)
        {
            // The path is relative to a Resources folder and has no file extension.
            return Resources.Load<TextAsset>(path).text;
        }

        /// <summary>
        /// Storage over PlayerPrefs. A non-null id keeps a separate value of the key for that id.
        /// </summary>
        public class CoreAccess
        {
            /// <summary>
            /// Made on the first GetUseStats and kept, so boots and sessions are counted once per
            /// CoreAccess.
            /// </summary>
            private UseStatsManager m_useStats;

            public bool GetBool(string key, bool def = false, string id = null)
            {
                // Stored as 1 or 0, and any nonzero int reads as true. When the key is absent, the
                // default is looked up as 1 or 0.
                return PlayerPrefs.GetInt(Key(key, id), def ? 1 : 0) != 0;
            }

            public void SetBool(string key, bool value, string id = null)
            {
                PlayerPrefs.SetInt(Key(key, id), value ? 1 : 0);
            }

            public int GetInt(string key, int def = 0, string id = null)
            {
                return PlayerPrefs.GetInt(Key(key, id), def);
            }

            public void SetInt(string key, int value, string id = null)
            {
                PlayerPrefs.SetInt(Key(key, id), value);
            }

            public void SetLong(string key, long value, string id = null)
            {
                // PlayerPrefs has no long type, so the value is kept as its decimal text, and
                // GetInt on this key does not return it.
                PlayerPrefs.SetString(Key(key, id), value.ToString());
            }

            public UseStatsManager GetUseStats()
            {
                if (m_useStats == null)
                {
                    m_useStats = new UseStatsManager(this);
                }
                return m_useStats;
            }

            private static string Key(string key, string id)
            {
                // Key COINS with id p2 becomes COINS.p2, while a null id keeps COINS, so each id
                // gets its own entry.
                return id == null ? key : key + "." + id;
            }
        }

        public class GameSettingsAccess
        {
            private Settings m_settings;

            /// <summary>
            /// Read once from the settings file through GameSettings' mappings.
            /// </summary>
            public Settings GetGameSettings()
            {
                // The first call reads and parses the file, and later calls return that same
                // object.
                if (m_settings == null)
                {
                    m_settings = new Settings();
                    // FromJson sets only the mapped fields present in the JSON. Others keep what
                    // new Settings gave them.
                    m_settings.FromJson(ReadResource("GameSettings"));
                }
                return m_settings;
            }
        }

        /// <summary>
        /// Ownership is what the store says, by product code. The product list is read on first
        /// use, and ProductsFetched is sent then.
        /// </summary>
        public class MarketAccess
        {
            private List<Product> m_products;

            public bool GetSubscribed()
            {
                // Subscribed means owning either the weekly or the monthly product, each found by
                // the client ID given in the settings.
                Settings.SubscriptionSettings subscription = Instance.GameSettings.GetGameSettings().subscriptionSettings;
                return HasPurchasedProductWithClientID(subscription.subscriptionProductClientIDWeekly)
                    || HasPurchasedProductWithClientID(subscription.subscriptionProductClientIDMonthly);
            }

            public bool HasPurchasedNoAds()
            {
                return HasPurchasedProductWithClientID(NoAdsClientID());
            }

            public void BuyNoAds(Action<Product, ProductManager.PurchaseResult> callback)
            {
                // Find gives null when no product has the no-ads client ID, and BuyProduct then
                // reports UNAVAILABLE.
                BuyProduct(Products().Find(p => p.clientID == NoAdsClientID()), callback);
            }

            public bool HasPurchasedProductWithClientID(string clientID)
            {
                Product product = Products().Find(p => p.clientID == clientID);
                // An unknown client ID gives false without asking the store. Otherwise ownership
                // is checked by the product's store code.
                return product != null && Stubs.AppStore.IsOwned(product.code);
            }

            public Product GetProductWithCode(string code)
            {
                return Products().Find(p => p.code == code);
            }

            /// <summary>
            /// A null or unknown product is UNAVAILABLE; otherwise the store's answer.
            /// ProductPurchased is sent on SUCCESS, before the callback.
            /// </summary>
            public void BuyProduct(Product product, Action<Product, ProductManager.PurchaseResult> callback)
            {
                ProductManager.PurchaseResult result = ProductManager.PurchaseResult.UNAVAILABLE;
                // The code is checked against the loaded list, so a non-null product missing from
                // the Products file is still UNAVAILABLE.
                if (product != null && GetProductWithCode(product.code) != null)
                {
                    result = Stubs.AppStore.Purchase(product.code) ? ProductManager.PurchaseResult.SUCCESS : ProductManager.PurchaseResult.FAILURE;
                }

                // FAILURE and UNAVAILABLE send no event. The callback still gets the result and
                // the product passed in, which may be null.
                if (result == ProductManager.PurchaseResult.SUCCESS)
                {
                    MarketEvents.SendProductPurchasedEvent();
                }
                if (callback != null)
                {
                    callback(product, result);
                }
            }

            private string NoAdsClientID()
            {
                return Instance.GameSettings.GetGameSettings().marketSettings.noAdsClientID;
            }

            private List<Product> Products()
            {
                if (m_products == null)
                {
                    m_products = JsonConvert.DeserializeObject<List<Product>>(ReadResource("Products"));
                    // Sent once, on the first read, even when an ownership check rather than a
                    // purchase caused it.
                    MarketEvents.SendProductsFetchedEvent();
                }
                return m_products;
            }
        }

        public class AnalyticsAccess
        {
            public void SendEvent(string name, string key = null, string value = null)
            {
                Stubs.AnalyticsService.SendEvent(name, key, value);
            }
        }

        public class LocalisationAccess
        {
            private Dictionary<string, string> m_strings;

            /// <summary>
            /// The key itself when the strings file has no entry for it.
            /// </summary>
            public string GetLocalisedString(string key)
            {
                if (m_strings == null)
                {
                    // Parsed once, on the first lookup, as a JSON object mapping string keys to
                    // string values.
                    m_strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(ReadResource("Localisation"));
                }
                string value;
                // With no entry for PLAY, GetLocalisedString("PLAY") gives PLAY, so untranslated
                // text shows its key rather than null.
                return m_strings.TryGetValue(key, out value) ? value : key;
            }
        }

        public class ServerAccess
        {
            public string GetPlayerID()
            {
                // Asked of the service on each call, and nothing is kept here.
                return Stubs.PlayerIdService.GetPlayerID();
            }
        }
    }
}
