// Stand-in for the ad plug-in (GoogleMobileAds): no network and no ads. An interstitial loads at
// once; showing it logs its unit id and closes it, as when the player closes it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {}
	public class CustomNativeEventArgs : EventArgs {}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		/// <summary>The stand-in never fails to load.</summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add {} remove {} }

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) {
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Destroy() { loaded = false; }

		public void Show() {
			loaded = false;
			Debug.Log("interstitial shown: " + adUnitId);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
