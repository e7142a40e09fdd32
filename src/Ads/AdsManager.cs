/*
 * Singleton that sets up Unity Ads and a Google Mobile Ads interstitial, loads saved ad state and
 * shows rewarded videos. Init must run first. It initializes the ad service, in test mode when
 * LockScene says so, requests an interstitial, loads AdsData and subscribes to the new-day event.
 * ShowAds stores one pending callback, and AdCallBackHandle invokes it with true only for a
 * finished view, then clears it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

namespace Ads
{
	public class AdsManager : SingletonMonoBehaviour<AdsManager>
	{
		[SerializeField]
		string androidGameId;

		[SerializeField]
		string iOSGameId;

		[SerializeField]
		string androidAdUnitId;

		[SerializeField]
		string iOSAdUnitId;

		/// <summary>
		/// Both id properties return the Android values; the iOS fields are not read here.
		/// </summary>
		string AppId
		{
			get
			{
				return androidGameId;
			}
		}

		string AdUnitId
		{
			get
			{
				return androidAdUnitId;
			}
		}
		public InterstitialAd interstitial;

		AdsData data;

		string zone1 = "rewardedVideo";

		bool testMode = true;

		public AdsData Data
		{
			get
			{
				if (data == null)
				{
					data = new AdsData();
				}

				return data;
			}
		}

		public void Init()
		{
			testMode = SingletonMonoBehaviour<LockScene>.Instance.IsTest;

			if (Advertisement.isSupported && !Advertisement.isInitialized)
			{
				Advertisement.Initialize(AppId, testMode);
			}

			InitUnityAds();

			Data.LoadAndInsertData<AdsData>();
			// Removing before adding keeps repeated Init calls from subscribing the handler twice.
			EventManager.OnNewDay -= HandleOnNewDay;
			EventManager.OnNewDay += HandleOnNewDay;
		}

		void HandleOnNewDay()
		{
			Data.RewardVideo.RefreshData();

			Data.SaveData();
		}

		public bool CheckCanShowAds()
		{
			if (Advertisement.IsReady(zone1))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only one callback is held, so a second ShowAds before the first result replaces the
		/// first caller.
		/// </summary>
		Action<bool> callback;

		public void ShowAds(Action<bool> callback)
		{
			this.callback = callback;

			ShowOptions options = new ShowOptions
			{
				resultCallback = AdCallBackHandle
			};

			if (CheckCanShowAds())
			{
				Advertisement.Show(zone1, options);
			}
			else
			{
				Log.Warning("[Ads] Ads not fount");

				// When no video is ready the caller still gets its callback, with false.
				AdCallBackHandle(ShowResult.Failed);
			}
		}

		void AdCallBackHandle(ShowResult result)
		{
			if (result == ShowResult.Finished)
			{
				if (callback != null)
				{
					callback(true);

					callback = null;
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false);

					callback = null;
				}
			}
		}

		void InitUnityAds()
		{
			interstitial = new InterstitialAd(AdUnitId);

			AdRequest request = new AdRequest.Builder().Build();

			interstitial.LoadAd(request);
		}

		void InitAdMob()
		{

		}
	}
}
