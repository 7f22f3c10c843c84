/*
 * Shows a special-offer pop-up for one store product and starts its purchase. Initialise must run
 * first: it records when and how often the offer has been shown, sends an analytics event, keeps
 * the offer and fills in the texts, prices and image. OnCTAPressed then reads the kept offer,
 * looks up its product and hands it to the market's BuyProduct with ProductPurchased as the
 * callback. That callback closes the pop-up only after a successful purchase.
 */
#region USING_DIRECTIVES

using KWAudio;
using KWCore.UI;
using KWCore.Utils;
using KWGameSettings.GameSettings;
using KWMarket.Market;
using KWServer.Requests;
using UnityEngine;
using Application = UnityEngine.Application;
using UnityEngine.UI;

#endregion // USING_DIRECTIVES

namespace KWMarket.UI
{
    public class SpecialOfferPopup : PopUpBase
    {
        #region PUBLIC_FIELDS

        public const string PREFAB_NAME             = "Prefabs/Popups/SpecialOfferPopup";

        #endregion // PUBLIC_FIELDS

        
        #region STANDARD_CLASS_GUTS

        #endregion // STANDARD_CLASS_GUTS


        #region PRIVATE_FIELDS

        [SerializeField]
        private Text        m_titleText;
        [SerializeField]
        private Text        m_subtitleText;
        [SerializeField]
        private Text        m_bodyText;
        [SerializeField]
        private Text        m_offerText;
        [SerializeField]
        private Text        m_offerDescriptorText;
        [SerializeField]
        private Text        m_cbaButtonText;
        [SerializeField]
        private RawImage    m_mainImage;

        /// <summary>
        /// Set by Initialise and read by OnCTAPressed for its productCode, so Initialise has to run
        /// before the button can be pressed.
        /// </summary>
        private ProductSpecialOffer m_specialOffer;

        #endregion // PRIVATE_FIELDS


        #region UNITY_CALLBACKS
        #endregion // UNITY_CALLBACKS


        #region PUBLIC_METHODS


        public void Initialise(ProductSpecialOffer specialOffer, Texture2D texture)
        {
            KWCore.Stats.UseStatsManager useStats = KWCore.Umbrella.Instance.Core.GetUseStats();

            // Stamps the current epoch time in milliseconds as the latest offer time, passing null
            // where the calls below pass the offer's objectID.
            KWCore.Umbrella.Instance.Core.SetLong("last_offer_time", KWCore.Utils.TimeUtils.GetEpochTimeMills(), null);
            
            // Read-then-write increment of this offer's show count, kept under its objectID so
            // each offer counts on its own: a stored 2 becomes 3, and a missing value reads as 0,
            // so the first showing writes 1.
            int currentShownCount = KWCore.Umbrella.Instance.Core.GetInt("repeat_shown_count", 0, specialOffer.objectID);
            KWCore.Umbrella.Instance.Core.SetInt("repeat_shown_count", currentShownCount + 1, specialOffer.objectID);

            // Snapshots the time, the boot count and the session count at this showing, each under
            // the offer's objectID.
            KWCore.Umbrella.Instance.Core.SetLong("repeat_cooldown_last_shown_time", KWCore.Utils.TimeUtils.GetEpochTimeMills(), specialOffer.objectID);
            KWCore.Umbrella.Instance.Core.SetInt("repeat_cooldown_boots_at_last_shown", useStats.GetNumberOfBoots(), specialOffer.objectID);
            KWCore.Umbrella.Instance.Core.SetInt("repeat_cooldown_sessions_at_last_shown", useStats.GetNumberOfSessions(), specialOffer.objectID);

            KWCore.Umbrella.Instance.Analytics.SendEvent("special_offer_popup", "product_id", specialOffer.productCode);

            m_specialOffer = specialOffer;

            m_titleText.text            = specialOffer.title;
            m_subtitleText.text         = specialOffer.subtitle;
            m_bodyText.text             = specialOffer.body;



            // With no old product code, both previous-price texts are hidden. With a code the
            // market can't resolve, both stay visible and keep whatever text the prefab holds.
            if (specialOffer.oldProductCode == null || specialOffer.oldProductCode == "")
            {
                m_offerText.gameObject.SetActive(false);
                m_offerDescriptorText.gameObject.SetActive(false);
            }
            else
            {
                Product oldProduct = KWCore.Umbrella.Instance.Market.GetProductWithCode(specialOffer.oldProductCode);
                if (oldProduct != null)
                {
                    m_offerText.text                = oldProduct.localizedPrice;
                    m_offerDescriptorText.text      = specialOffer.previousPricingDescriptor;
                }
            }

            Product product = KWCore.Umbrella.Instance.Market.GetProductWithCode(specialOffer.productCode);
            if (product != null)
            {
                // Joins the descriptor and the store's localised price with one space, so
                // descriptor "Now" and price "0.99" give "Now 0.99". If the product is not found,
                // the label is left unchanged.
                m_cbaButtonText.text        = specialOffer.currentPricingDescriptor + " " + product.localizedPrice;
            }

            // A null texture keeps the image already set on m_mainImage.
            if (texture != null)
            {
                m_mainImage.texture = texture;
            }
        }

        public void OnCTAPressed()
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);

            // Any reachability other than NotReachable counts as online. An offline press shows
            // the info pop-up and returns before any purchase starts.
            bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
            if (hasInternet == false)
            {
                PopUpBase.ShowPopup<PopUpInfo>("Prefabs/PopUps/PopUpInfo", null);
                return;
            }

            Product product = KWCore.Umbrella.Instance.Market.GetProductWithCode(m_specialOffer.productCode);
            KWCore.Umbrella.Instance.Market.BuyProduct(product, ProductPurchased);
        }

#endregion // PUBLIC_METHODS


        #region PRIVATE_METHODS

        /// <summary>
        /// Only SUCCESS closes the pop-up. USER_ABORTED, UNAVAILABLE and FAILURE leave it open, so
        /// the player can press again or dismiss it.
        /// </summary>
        private void ProductPurchased(Product product, KWMarket.Market.ProductManager.PurchaseResult result)
        {
            switch (result)
            {
                case KWMarket.Market.ProductManager.PurchaseResult.SUCCESS:
                {
                    Close();
                    break;
                }
                case KWMarket.Market.ProductManager.PurchaseResult.USER_ABORTED:
                {
                    break;
                }
                case KWMarket.Market.ProductManager.PurchaseResult.UNAVAILABLE:
                case KWMarket.Market.ProductManager.PurchaseResult.FAILURE:
                {
                    break;
                }
            }
        }

        #endregion // PRIVATE_METHODS
    }
}
