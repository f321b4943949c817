/*
 * Store window that creates the IAP manager when none exists, disables the remove-ads button once
 * ads are removed, and maps button ids to product identifiers passed to the IAP store listener.
 * Each button press also sends an analytics event.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class WindowStore : Window {

	public Button removeAdsButton;
	public GameObject prefabIAPManager;

	public void Start() {
		if (Singleton<IAPManager>.Instance == null) {
			Instantiate(prefabIAPManager);
		}
	}

	public override void Show() {
		// The button state is refreshed on every Show, so it reflects RemoveAds as set elsewhere.
		if (User.RemoveAds) {
			removeAdsButton.interactable = false;
		}else{
			removeAdsButton.interactable = true;
		}
		base.Show();
	}

	public void Buy(int id) {
		// Ids outside 0 to 6 start no purchase but still send the analytics event.
		switch (id){
			case 0:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_10");
				break;
			case 1:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_50");
				break;
			case 2:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_100");
				break;
			case 3:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_150");
				break;
			case 4:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_250");
				break;
			case 5:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("gold_500");
				break;
			case 6:
				Singleton<IAPManager>.Instance.StoreListener.OnPurchaseClicked("remove_ads");
				// The button is disabled right after the purchase is requested, without waiting
				// for a result.
				removeAdsButton.interactable = false;
				break;
		}

		SendStoreAnalytics(id);
	}

	//======================================
	//ANALYTICS
	//======================================
	public void SendStoreAnalytics(int id) {

		// The event carries no fields, so every press logs the same eventStore event.
		Dictionary<string, object> customData = new Dictionary<string, object>() {
			
		};

		Analytics.CustomEvent("eventStore", customData);
	}
}
