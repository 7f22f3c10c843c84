/*
 * Button that offers the no-ads purchase and hides itself once the market reports no-ads as
 * bought. It checks this at Start, after products are fetched and after any product purchase. A
 * press plays a sound, then shows an info popup when there is no internet, or otherwise sends an
 * analytics event and starts the purchase.
 */
using KWAudio;
using KWCore;
using KWCore.UI;
using KWCore.Utils;
using KWMarket.Events;
using UnityEngine;
using Application = UnityEngine.Application;

public class NoAdsButton : BaseBehaviour
{
	private const string SFX_CONFIRM = "AUDIO_SFX_CONFIRM";
	[SerializeField] private string m_analyticLocation;

	private void Awake()
	{
		MarketEvents.ProductsFetched += HandleProductsFetched;
		MarketEvents.ProductPurchased += HandlePurchased;
	}

	private void Start()
	{
		bool complete = Umbrella.Instance.Market.HasPurchasedNoAds();
		gameObject.SetActive(!complete);	
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		MarketEvents.ProductsFetched -= HandleProductsFetched;
		MarketEvents.ProductPurchased -= HandlePurchased;
	}

	private void HandlePurchased()
	{
		ConfigButton();
	}

	public void OnNoAdsPurchasePress()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(
			MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);
			
		// Only NotReachable counts as offline; reachability through either a carrier or a local
		// network lets the purchase go ahead.
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if (!connected) 
		{
			PopUpBase.ShowPopup<PopUpInfo>("Prefabs/PopUps/PopUpInfo");
			return; 
		}

		Umbrella.Instance.Analytics.SendEvent("no_ads_pressed", "location", m_analyticLocation);
		Umbrella.Instance.Market.BuyNoAds(null);
	}

	private void ConfigButton()
	{
		bool complete = Umbrella.Instance.Market.HasPurchasedNoAds();
		gameObject.SetActive(!complete);	
	}

	private void HandleProductsFetched()
	{
		ConfigButton();
	}
}
