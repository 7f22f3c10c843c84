/*
 * Holds a game's configuration as one ServerObjectDocument whose fields are nested
 * ServerObjectBase settings objects, each grouping values for one area such as chunks, hats, ads,
 * GDPR, subscriptions or ratings. Every class overrides AddMappings and registers each public
 * field with AddMapping, pairing a key string with a lambda that reads that field; when and how
 * those mappings are used is left to the base types. GameSettings.AddMappings runs the base
 * registration first, then its own keys, then the private ProjectAddMappings block. IsNewer gates
 * the base comparison on gameID, and RatingsSettings.GetRatingEnabled picks one of two flags by
 * platform.
 */
using System;
using UnityEngine;
using KWServer.Requests;

namespace KWGameSettings.GameSettings
{
    //=====================================================================
    [Serializable]
    public class GameSettings :
        ServerObjectDocument
    {
        /// <summary>
        /// Read by IsNewer: only the exact value "jetpack" lets the base comparison run at all.
        /// </summary>
        public string          gameID;
        /// <summary>
        /// A new instance starts in the "default" group and keeps that value until something
        /// assigns the field.
        /// </summary>
        public string          abGroup = "default";
        /// <summary>
        /// Nested settings fields without an initializer are null on a freshly constructed
        /// GameSettings, because the constructor is empty, so readers should expect null until the
        /// object is filled.
        /// </summary>
        public ChunkSettings   chunkSettings;

        public UpgradeGameSettings upgradeSettings;

        public GameplaySettings    gameplaySettings;

        public HatSettings         hatSettings;

        public HeightCapSettings heightCapSettings;

        public ChestSettings     chestSettings;

        public WebImageSettings webImageSettings;

        public PushNotificationInfo[] pushNotificationInfos;

        public Links     links;

        public CrossPromotionSettings crossPromotionSettings;

        /// <summary>
        /// Unlike most nested settings, this field and gdpr get an instance at construction, so on
        /// a new GameSettings they are non-null and hold their own class defaults, e.g.
        /// showAfterXGames is 2.
        /// </summary>
        public RatingsSettings        ratingsSettings = new RatingsSettings();

        public MutationHistorySettings mutationHistorySettings;
        
        public SubscriptionSettings subscriptionSettings;

        public AnalyticsSamplingSettings analitycsSamplingSettings;

        public GDPR gdpr = new GDPR();

        public AdSettings    adSettings;

        /// <summary>
        /// Same AdSettings type as adSettings, registered under its own key "adSettingsAndroid";
        /// nothing in this file chooses between the two, and a field added to AdSettings appears in
        /// both.
        /// </summary>
        public AdSettings    adSettingsAndroid;

        public AdsPlacementProvider  adsPlacementProvider;

        public MarketSettings  marketSettings;

        //------------------------------------------------------------------
        // Constructor(s)
        //
        public GameSettings()
        {
        }

        
        //------------------------------------------------------------------

        //------------------------------------------------------------------
        /// <summary>
        /// Adds the property mappings for all the fields that need to be exposed in the serialized version of the object.
        /// </summary>
        private void ProjectAddMappings()
        {
            // Registers the chunk, upgrade, gameplay, hat, height-cap and chest keys; as a private
            // method called once at the end of AddMappings, these six are always registered after
            // every other key of this class.
            AddMapping<ChunkSettings   >("chunkSettings"   , () => chunkSettings   );
            AddMapping<UpgradeGameSettings>("upgradeSettings", () => upgradeSettings);
            AddMapping<GameplaySettings    >("gameplaySettings"    , () => gameplaySettings    );
            AddMapping<HatSettings         >("hatSettings"         , () => hatSettings         );
            AddMapping<HeightCapSettings   >("heightCapSettings"   , () => heightCapSettings   );
            AddMapping<ChestSettings   >("chestSettings"   , () => chestSettings   );

        }

        /// <summary>
        /// The base registration runs before this class adds its own keys; dropping the base call
        /// would skip whatever ServerObjectDocument registers for itself.
        /// </summary>
        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<string          >("gameID", () => gameID);
            AddMapping<string          >("abGroup", () => abGroup);
            AddMapping<WebImageSettings >("webImageSettings", () => webImageSettings);
            AddMapping<PushNotificationInfo[]     >("pushNotificationInfos", () => pushNotificationInfos);
            AddMapping<Links     >("links", () => links);
            // Key and field differ here: crossPromotionSettings is exposed as
            // "crossPromotionGlobalSettings", so the key must not be renamed along with the field.
            AddMapping<CrossPromotionSettings>("crossPromotionGlobalSettings", () => crossPromotionSettings);
            AddMapping<RatingsSettings >("ratingsSettings", () => ratingsSettings);
            AddMapping<MutationHistorySettings>("mutationHistorySettings", () => mutationHistorySettings);
            AddMapping<SubscriptionSettings>("subscriptionSettings", () => subscriptionSettings);
            // The field is spelled analitycsSamplingSettings but is keyed "analyticsSampling"; the
            // lambda ties the two together, so renaming the field leaves the key unchanged.
            AddMapping<AnalyticsSamplingSettings>("analyticsSampling", () => analitycsSamplingSettings);
            AddMapping<GDPR>("gdpr", () => gdpr);
            AddMapping<AdSettings>("adSettings", () => adSettings);
            AddMapping<AdSettings>("adSettingsAndroid", () => adSettingsAndroid);
            // The key is plural "adsPlacementProviders" while the field is singular; the key
            // string is what stays fixed.
            AddMapping<AdsPlacementProvider>("adsPlacementProviders", () => adsPlacementProvider);
            AddMapping<MarketSettings>("marketSettings", () => marketSettings);

            ProjectAddMappings();
        }

        //-------------------------------
        public override bool IsNewer(ServerObjectBase serverObjectBase)
        {
            // Any gameID other than exactly "jetpack", null included, returns false without
            // consulting the base; e.g. "Jetpack" also gives false, because string != is an
            // ordinal, case-sensitive comparison.
            if(gameID != "jetpack")
            {
                return false;
            }

            // For "jetpack" the result is whatever the inherited IsNewer decides for the object
            // passed in.
            return base.IsNewer(serverObjectBase);
        }


        [Serializable]
        public class ChestSettings : ServerObjectBase
        {
            /// <summary>
            /// An int with no initializer, so it reads 0 until assigned.
            /// </summary>
            public int numRoundsBetweenChest;

            public ChestSettings()
            {
                
            }

            protected override void AddMappings()
            {
                AddMapping<int         >("numRoundsBetweenChest", () => numRoundsBetweenChest);
            }
        }

        //=====================================================================
        [Serializable]
        public class ChunkSettings : ServerObjectBase
        {
            /// <summary>
            /// Null until assigned; a null array and an empty one are different states for any code
            /// that walks it.
            /// </summary>
            public string[]   order;
            //------------------------------------------------------------------
            // Constructor(s)
            //
            public ChunkSettings()
            {
                
            }

            protected override void AddMappings()
            {
                AddMapping<string[]    >("order"    , () => order    );
            }
        }

        //=====================================================================
        [Serializable]
        public class GameplaySettings : ServerObjectBase
        {
            /// <summary>
            /// The away and game-over counts are kept as two separate values; both default to 0.
            /// </summary>
            public int numberOfDoublesSeenBeforeTripleWhileAway;
            public int numberOfDoublesSeenBeforeTripleGameOver;

            /// <summary>
            /// Each Perfect/Good pair is stored as two independent floats; no relation between them
            /// is checked here.
            /// </summary>
            public float jumpLinePerfectDistance;  
            public float jumpLineGoodDistance;  
            public float jumpRingsPerfectDistance;  
            public float jumpRingsGoodDistance;  

            /// <summary>
            /// Stored as a long like the ad timing fields; this class fixes no unit for it.
            /// </summary>
            public long timeBeforeCollectShown;

            public float torqueStrengthBoost;
            public float torqueStrengthJetpack;
            public float petMaxSpeed;
            //------------------------------------------------------------------
            // Constructor(s)
            //
            public GameplaySettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<int         >("numberOfDoublesSeenBeforeTripleWhileAway", () => numberOfDoublesSeenBeforeTripleWhileAway);
                AddMapping<int         >("numberOfDoublesSeenBeforeTripleGameOver" , () => numberOfDoublesSeenBeforeTripleGameOver);
                
                AddMapping<float       >("jumpLinePerfectDistance", () => jumpLinePerfectDistance);
                AddMapping<float       >("jumpLineGoodDistance", () => jumpLineGoodDistance);
                AddMapping<float       >("jumpRingsPerfectDistance", () => jumpRingsPerfectDistance);
                AddMapping<float       >("jumpRingsGoodDistance", () => jumpRingsGoodDistance);
                
                AddMapping<long        >("timeBeforeCollectShown", () => timeBeforeCollectShown);
                AddMapping<float       >("torqueStrengthBoost", () => torqueStrengthBoost );
                AddMapping<float       >("torqueStrengthJetpack", () => torqueStrengthJetpack );
                AddMapping<float       >("petMaxSpeed", () => petMaxSpeed);
            }
        }

        //=====================================================================
        [Serializable]
        public class HatSettings : ServerObjectBase
        {
            /// <summary>
            /// Each HatObject is itself a ServerObjectBase with its own key mappings, so the array
            /// holds nested mapped objects rather than plain values.
            /// </summary>
            public HatObject[]         hatObjects;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public HatSettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<HatObject[]     >("hatObjects"    , () => hatObjects    );
            }

            [Serializable]
            public class HatObject : ServerObjectBase
            {
                /// <summary>
                /// An int, unlike the float distances in GameplaySettings; coinReward and isRare
                /// default to 0 and false.
                /// </summary>
                public int     distance ;
                public string clientID;
                public bool isRare;
                public int coinReward;

                //------------------------------------------------------------------
                // Constructor(s)
                //
                public HatObject()
                {
                    
                }
                protected override void AddMappings()
                {
                    AddMapping<int         >("distance", () => distance  );
                    AddMapping<string      >("clientID", () => clientID     );
                    AddMapping<bool        >("isRare", () => isRare  );
                    AddMapping<int         >("coinReward", () => coinReward  );
                }
            }
        }

        //=====================================================================
        [Serializable]
        public class HeightCapSettings : ServerObjectBase
        {
            public float minHeight;
            public float maxHeight;
            /// <summary>
            /// The three heights are independent floats; no check relates them, so whatever values
            /// are assigned are kept as given.
            /// </summary>
            public float maxHeightFraction;
            //------------------------------------------------------------------
            // Constructor(s)
            //
            public HeightCapSettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<float       >("minHeight"    , () => minHeight    );
                AddMapping<float       >("maxHeight"    , () => maxHeight    );
                AddMapping<float       >("maxHeightFraction"    , () => maxHeightFraction    );
            }
        }

        /// <summary>
        /// Reused for both adSettings and adSettingsAndroid, so a field and mapping added here
        /// appear under both keys.
        /// </summary>
        [Serializable]
        public class AdSettings : ServerObjectBase
        {
            public long interstitialGlobalCoolDown;
            public long rewardAdInterstitialCooldown;
            public long firstTimeInterstitialStartDelay;
            public long interstitialStartDelay;
            public long bannerCountUpTime;
            /// <summary>
            /// Per-location entries, each carrying its own location string, canShow flag and
            /// cooldown alongside the cooldowns above; null until assigned.
            /// </summary>
            public InterstitialLocation[] interstitialLocationSettings;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public AdSettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<long        >("interstitialGlobalCoolDown"        ,  () => interstitialGlobalCoolDown        );
                AddMapping<long        >("rewardAdInterstitialCooldown"        ,  () => rewardAdInterstitialCooldown        );
                AddMapping<long        >("firstTimeInterstitialStartDelay"      ,  () => firstTimeInterstitialStartDelay      );
                AddMapping<long        >("interstitialStartDelay"      ,  () => interstitialStartDelay      );
                AddMapping<long        >("bannerCountUpTime"      ,  () => bannerCountUpTime      );
                AddMapping<InterstitialLocation[]>("interstitialLocationSettings"      ,  () => interstitialLocationSettings      );
            }
        }

        /// <summary>
        /// Holds one string per ad format, each registered under a key equal to its field name.
        /// </summary>
        [Serializable]
        public class AdsPlacementProvider : ServerObjectBase
        {
            public string  interstitial;
            public string  playable;
            public string  reward;
            public string  banner;

            public AdsPlacementProvider()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<string      >("interstitial"      ,  () => interstitial      );
                AddMapping<string      >("playable"           ,  () => playable          );
                AddMapping<string      >("reward"             ,  () => reward            );
                AddMapping<string      >("banner"             ,  () => banner            );
            }
        }

        [Serializable]
        public class InterstitialLocation : ServerObjectBase
        {
            /// <summary>
            /// A plain string key; nothing here checks it against a fixed set of values.
            /// </summary>
            public string location;
            /// <summary>
            /// A bool with no initializer, so a location reads false until assigned.
            /// </summary>
            public bool canShow;
            public long cooldown;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public InterstitialLocation()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<string      >("location"    , () => location    );
                AddMapping<bool        >("canShow"    , () => canShow    );
                AddMapping<long        >("cooldown"    , () => cooldown    );
            }
        }

        //=====================================================================
        [Serializable]
        public class AnalyticsSamplingSettings : ServerObjectBase
        {
            /// <summary>
            /// List[] resolves to the nested List class declared below, not to a generic
            /// collection.
            /// </summary>
            public List[]    samplingLists;
            public string[]  kangaMandatoryEvents;  

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public AnalyticsSamplingSettings()
            {
                
            }
            protected override void AddMappings()
            {
                // kangaMandatoryEvents is registered before samplingLists, the reverse of their
                // declaration order.
                AddMapping<string[]    >("kangaMandatoryEvents"    , () => kangaMandatoryEvents    );
                AddMapping<List[]    >("samplingLists"    , () => samplingLists    );
            }

             //=====================================================================
            [Serializable]
            public class List : ServerObjectBase
            {
                /// <summary>
                /// Defaults to false; providers and events stay null until assigned.
                /// </summary>
                public bool     isWhiteList;
                public string[] providers;
                public string[] events;

                    //------------------------------------------------------------------
                // Constructor(s)
                //
                public List()
                {
                    
                }
                protected override void AddMappings()
                {
                    AddMapping<bool        >("isWhiteList"    , () => isWhiteList    );
                    AddMapping<string[]    >("providers"    , () => providers    );
                    AddMapping<string[]    >("events"    , () => events    );
                }
            }
        }

        [Serializable]
        public class Links : ServerObjectBase
        {
            /// <summary>
            /// Three independent strings, null until assigned, each keyed by its own field name.
            /// </summary>
            public string appstoreIOSURL;
            public string appstoreAndroidURL;
            public string publishingLink;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public Links()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<string         >("appstoreIOSURL"    , () => appstoreIOSURL    );
                AddMapping<string         >("appstoreAndroidURL"    , () => appstoreAndroidURL        );
                AddMapping<string         >("publishingLink"    , () => publishingLink        );
            }
        }

        [Serializable]
        public class PushNotificationInfo : ServerObjectBase
        {
            /// <summary>
            /// The only field in this file whose name states a unit; the value is a long.
            /// </summary>
            public long timeInMilliSeconds;
            public string title;
            public string message;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public PushNotificationInfo()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<long        >("timeInMilliSeconds"    , () => timeInMilliSeconds    );
                AddMapping<string      >("title"             , () => title             );
                AddMapping<string      >("message"           , () => message           );
            }
        }

        [Serializable]
        public class CrossPromotionSettings : ServerObjectBase
        {
            public long maxAdDownloadTime;
            public long ambientImageBackupDisplayTime;
            /// <summary>
            /// The explicit false equals the bool default, so the initializer changes nothing at
            /// construction.
            /// </summary>
            public bool noAdsGivesBootAds = false;
            public long videoCacheExpireTime;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public CrossPromotionSettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<long        >("maxAdDownloadTime"    , () => maxAdDownloadTime    );
                // The field ambientImageBackupDisplayTime is exposed under the shorter key
                // "imageBackupDisplayTime".
                AddMapping<long        >("imageBackupDisplayTime"    , () => ambientImageBackupDisplayTime    );
                AddMapping<bool        >("noAdsGivesBootAds"    , () => noAdsGivesBootAds    );
                AddMapping<long        >("videoCacheExpireTime"    , () => videoCacheExpireTime    );
            }
        }

        [Serializable]
        public class GDPR : ServerObjectBase
        {
            /// <summary>
            /// enabled and allowNoConsent both start false on every new instance, including the one
            /// GameSettings creates for its gdpr field.
            /// </summary>
            public bool enabled = false;
            public bool allowNoConsent = false;
            /// <summary>
            /// Default list of two-letter country codes; the initializer runs per instance, so each
            /// new GDPR object gets its own array, kept until the field is reassigned.
            /// </summary>
            public string[] euCountries = { "GB",
            "BE",
            "BG",
            "HR",
            "CY",
            "CZ",
            "DK",
            "EE",
            "FI",
            "FR",
            "DE",
            "GR",
            "HU",
            "IE",
            "IT",
            "LV",
            "LT",
            "LU",
            "MT",
            "NL",
            "PL",
            "PT",
            "RO",
            "SK",
            "SI",
            "ES",
            "SE",
            "CH",
            "AT" };
            public bool useAltText;
            public bool nativeRating = false;
            public bool useOneTapGDPRPopUp;
            /// <summary>
            /// Defaults to 2; this and the multiplier below are the only fields of this class with
            /// non-zero numeric defaults.
            /// </summary>
            public int showGDPRReminderEveryX = 2;
            /// <summary>
            /// The two reminder-location flags are separate bools, both false by default.
            /// </summary>
            public bool isReminderLocationTopOfScreen = false;
            public bool isReminderLocationMiddleOfScreen = false;
            public bool isGDPRReminderAutoClose = false;
            public float gdprAutoCloseTimer;

            /// <summary>
            /// Starts at 1f rather than the float default of 0.
            /// </summary>
            public float interstitialGlobalCoolDownNoConsentMultiplier = 1f;

            public string privacyPolicyLink;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public GDPR()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<bool    >("enabled"    , () => enabled    );
                AddMapping<bool    >("allowNoConsent"    , () => allowNoConsent    );
                AddMapping<string[]>("euCountries"    , () => euCountries    );
                AddMapping<bool    >("useAltText"    , () => useAltText    );
                AddMapping<bool    >("nativeRating"    , () => nativeRating    );
                AddMapping<bool    >("useOneTapGDPRPopUp"    , () => useOneTapGDPRPopUp    );
                AddMapping<int     >("showGDPRReminderEveryX"    , () => showGDPRReminderEveryX    );
                AddMapping<bool>("isReminderLocationTopOfScreen", () => isReminderLocationTopOfScreen);
                AddMapping<bool>("isReminderLocationMiddleOfScreen", () => isReminderLocationMiddleOfScreen);
                AddMapping<bool>("isGDPRReminderAutoClose", () => isGDPRReminderAutoClose);
                AddMapping<float>("gdprAutoCloseTimer", () => gdprAutoCloseTimer);
                AddMapping<float>("interstitialGlobalCoolDownNoConsentMultiplier", () => interstitialGlobalCoolDownNoConsentMultiplier);
                AddMapping<string  >("privacyPolicyLink"         , () => privacyPolicyLink    );
            }
        }

        [Serializable]
        public class MarketSettings : ServerObjectBase
        {
            /// <summary>
            /// MarketSettings declares no constructor, so C# supplies the parameterless one the
            /// other classes write out by hand.
            /// </summary>
            public string noAdsClientID;

            protected override void AddMappings()
            {
                AddMapping<string>("noAdsClientID", () => noAdsClientID); 
            }
        }

        [Serializable]
        public class MutationHistorySettings : ServerObjectBase
        {
            /// <summary>
            /// Both values default to 10 on a new instance.
            /// </summary>
            public int defaultTimeOut = 10;
            public int defaultPositiveMutationsCount = 10;
            
            public MutationHistorySettings()
            {
            }
            
            protected override void AddMappings()
            {
                AddMapping<int>("defaultTimeOut", () => defaultTimeOut);
                AddMapping<int>("defaultPositiveMutationsCount", () => defaultPositiveMutationsCount);
            }
        }
        
        //---------------------------------
        [Serializable]
        public class SubscriptionSettings : ServerObjectBase
        {
            public string subscriptionProductClientIDWeekly;
            public string subscriptionProductClientIDMonthly;
            public string subscriptionInventoryItemClientID;
            /// <summary>
            /// The two enable flags default to false and are stored per platform.
            /// </summary>
            public bool subscriptionEnabledIOS;
            public bool subscriptionEnabledAndroid;
            /// <summary>
            /// firstShow* and loopShow* are four independent ints, all 0 until assigned; no
            /// relation between them is kept here.
            /// </summary>
            public int firstShowAfterXBoots;
            public int firstShowAfterXGames;
            public int loopShowAfterXBoots;
            public int loopShowAfterXGames;
            public string privacyAndTermsLink;
            public int trialPeriodLength;
            
            //------------------------------------------------------------------
            // Constructor(s)
            //
            public SubscriptionSettings()
            {
                
            }

            protected override void AddMappings()
            {
                AddMapping<string>("subscriptionProductClientIDWeekly", () => subscriptionProductClientIDWeekly);
                AddMapping<string>("subscriptionProductClientIDMonthly", () => subscriptionProductClientIDMonthly);
                AddMapping<string>("subscriptionInventoryItemClientID", () => subscriptionInventoryItemClientID);
                AddMapping<bool>("subscriptionEnabledIOS", () => subscriptionEnabledIOS);
                AddMapping<bool>("subscriptionEnabledAndroid", () => subscriptionEnabledAndroid);
                AddMapping<int>("firstShowAfterXBoots", () => firstShowAfterXBoots);
                AddMapping<int>("firstShowAfterXGames", () => firstShowAfterXGames);
                AddMapping<int>("loopShowAfterXBoots", () => loopShowAfterXBoots);
                AddMapping<int>("loopShowAfterXGames", () => loopShowAfterXGames);
                AddMapping<string>("privacyAndTermsLink", () => privacyAndTermsLink); 
                AddMapping<int>("trialPeriodLength", () => trialPeriodLength); 
            }
        }
    
        [Serializable]
        public class RatingsSettings : ServerObjectBase
        {
            /// <summary>
            /// Both flags default to false and are the only fields read by GetRatingEnabled.
            /// </summary>
            public bool iosEnabled;
            public bool androidEnabled;
            /// <summary>
            /// iosNative defaults to true, ratingReviewThreshold to 4 and showAfterXGames to 2.
            /// </summary>
            public bool iosNative = true;
            public int ratingReviewThreshold = 4;
            public int showAfterXGames = 2;
            
            //------------------------------------------------------------------
            // Constructor(s)
            //
            public RatingsSettings()
            {
                
            }
            protected override void AddMappings()
            {
                // Registration order differs from declaration order; every key still matches its
                // field name.
                AddMapping<bool    >("iosNative", () => iosNative);
                AddMapping<bool    >("iosEnabled", () => iosEnabled);
                AddMapping<bool    >("androidEnabled", () => androidEnabled);
                AddMapping<int        >("ratingReviewThreshold", () => ratingReviewThreshold);
                AddMapping<int        >("showAfterXGames", () => showAfterXGames);
            }

            /// <summary>
            /// Reads Application.platform on every call, so the result follows the running platform
            /// rather than any stored choice.
            /// </summary>
            public bool GetRatingEnabled()
            {
                // Only IPhonePlayer reads iosEnabled; every other platform, the Unity Editor
                // included, returns androidEnabled, e.g. in the Editor with iosEnabled true and
                // androidEnabled false the result is false.
                return Application.platform == RuntimePlatform.IPhonePlayer ? iosEnabled : androidEnabled;
            }
        }

        [Serializable]
        public class WebImageSettings : ServerObjectBase
        {
            /// <summary>
            /// A long with no initializer, so it reads 0 until assigned.
            /// </summary>
            public long imageCacheTimeout;

            //------------------------------------------------------------------
            // Constructor(s)
            //
            public WebImageSettings()
            {
                
            }
            protected override void AddMappings()
            {
                AddMapping<long        >("imageCacheTimeout"    , () => imageCacheTimeout    );
            }
        }
    }

}
