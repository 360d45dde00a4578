/*
 * Wraps an interstitial ad SDK behind a persistent singleton. Awake starts the SDK and, after a
 * short delay, registers one display listener that pauses the game while an ad shows, mutes audio
 * while the ad plays sound and refreshes the ads button when an ad becomes available. The static
 * ShowAds and IsAdsAvailable are the entry points: the first availability check triggers the first
 * fetch, and each shown ad grants the reward and fetches the next one. Neither the listener nor a
 * fetch is requested once the store reports the full version.
 */
using UnityEngine;
using System;
using System.Collections;

using Heyzap;

public class AdsManager : MonoBehaviour {

	private static AdsManager _instance = null;

	/// <summary>
	/// Set by the first IsAdsAvailable call, so only that call can start a fetch; if no instance
	/// exists at that moment, the flag is still set and no fetch happens there.
	/// </summary>
	private static bool _isFirstLoadCall = false;

	public static AdsManager instance
	{
		get { 
			return _instance;
		}
	}

	/// <summary>
	/// The reward is granted as soon as Show is called while an ad is available, not on a later
	/// display callback; when no ad is available nothing happens.
	/// </summary>
	public static void ShowAds()
	{
		Debug.Log("ShowAds ShowAds ShowAds ShowAds");
		
		if(HZInterstitialAd.IsAvailable()) 
		{
			HZInterstitialAd.Show();

			if(_instance != null)
			{
				_instance.RewardedUserAfterAds();
			}
		}
	}
	
	public static bool IsAdsAvailable()
	{
		if(!_isFirstLoadCall)
		{
			_isFirstLoadCall = true;

			if(_instance != null)
			{
				_instance.RequestAds();
			}
		}

		return HZInterstitialAd.IsAvailable();
	}

	void Awake()
	{
		// A later copy returns here without being destroyed or persisted; only the first instance
		// starts the SDK.
		if(_instance != null)
		{
			return;
		}

		DontDestroyOnLoad(gameObject);

		_instance = this;


		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);



		StartCoroutine(FirstLoad());

	}

	IEnumerator FirstLoad()
	{
		// Listener registration waits one second after Awake, then to the end of that frame.
		yield return new WaitForSeconds(1);

		yield return new WaitForEndOfFrame();

		InitListener();
	}

	/// <summary>
	/// Shared by InitListener and RequestAds, so the display listener is installed at most once,
	/// whichever of them runs first.
	/// </summary>
	private bool _isInitListener = false;

	void InitListener()
	{
		// An exception from the store check leaves this false, so ads stay enabled; HasFullVersion
		// also returns false until the store has initialized.
		bool hasFullVersionLocal = false;
		
		try
		{
			hasFullVersionLocal = IAPManager.HasFullVersion();
		}
		catch
		{
			Debug.Log("error ads manager");
		}
		
		
		if(!hasFullVersionLocal)
		{
			Debug.Log("RequestAds RequestAds RequestAds RequestAds");
		
			if(!_isInitListener)
			{
				_isInitListener = true;

				// Each state is tested independently and unknown states do nothing; any exception
				// from the handlers is logged and swallowed so it does not reach the SDK callback.
				HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {
					try
					{
						if (adState.Equals("show"))
						{
							Debug.Log("HZInterstitialAd show");

							if(Game.instance)
							{
								Game.instance.PauseFromAds(true);
							}
						}

						if (adState.Equals("hide"))
						{
							Debug.Log("HZInterstitialAd show");

							if(Game.instance)
							{
								Game.instance.PauseFromAds(false);
							}
						}
						
						if (adState.Equals("failed"))
						{
							Debug.Log("HZInterstitialAd failed");
						}
						
						if (adState.Equals("available"))
						{
							if(Game.instance)
							{
								Game.instance.CheckAdsButtonInteractable();
							}
						}

						if (adState.Equals("fetch_failed"))
						{
							Debug.Log("HZInterstitialAd fetch_failed");
						}

						if(adState.Equals("audio_starting"))
						{
							SoundManager.MuteAllSounds(true);
						}

						if(adState.Equals("audio_finished"))
						{
							SoundManager.MuteAllSounds(false);
						}
					}
					catch
					{
						Debug.Log("error ads manager");
					}
				};
				
				HZInterstitialAd.SetDisplayListener(listener);
			}
		}
	}
	
	private void RequestAds()
	{
		bool hasFullVersionLocal = false;
		
		try
		{
			hasFullVersionLocal = IAPManager.HasFullVersion();
		}
		catch
		{
			Debug.Log("error ads manager");
		}
		
		
		// With the full version neither the listener nor a fetch is requested here.
		if(!hasFullVersionLocal)
		{
			Debug.Log("RequestAds RequestAds RequestAds RequestAds");
			
			if(!_isInitListener)
			{
				_isInitListener = true;
				
				HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {
					try
					{
						if (adState.Equals("show"))
						{
							Debug.Log("HZInterstitialAd show");
							
							if(Game.instance)
							{
								Game.instance.PauseFromAds(true);
							}
						}
						
						if (adState.Equals("hide"))
						{
							Debug.Log("HZInterstitialAd show");
							
							if(Game.instance)
							{
								Game.instance.PauseFromAds(false);
							}
						}
						
						if (adState.Equals("failed"))
						{
							Debug.Log("HZInterstitialAd failed");
						}
						
						if (adState.Equals("available"))
						{
							if(Game.instance)
							{
								Game.instance.CheckAdsButtonInteractable();
							}
						}
						
						if (adState.Equals("fetch_failed"))
						{
							Debug.Log("HZInterstitialAd fetch_failed");
						}
						
						if(adState.Equals("audio_starting"))
						{
							SoundManager.MuteAllSounds(true);
						}
						
						if(adState.Equals("audio_finished"))
						{
							SoundManager.MuteAllSounds(false);
						}
					}
					catch
					{
						Debug.Log("error ads manager");
					}
				};
				
				HZInterstitialAd.SetDisplayListener(listener);
			}

			// A fetch runs on every call without the full version, even when the listener already
			// exists.
			HZInterstitialAd.Fetch();
		}
	}

	/// <summary>
	/// Called from ShowAds right after Show; the RequestAds call here queues the next interstitial.
	/// </summary>
	private void RewardedUserAfterAds()
	{
		if(Game.instance)
		{
			Game.instance.AddFullStartsAfterAdsSucces();
		}

		RequestAds();
	}

	/// <summary>
	/// Unlike RequestAds, these two wrappers skip the full-version check.
	/// </summary>
	public void HZInterstitialAdFetch()
	{
		HZInterstitialAd.Fetch();
	}

	public void HZInterstitialAdShow()
	{
		HZInterstitialAd.Show();
	}


	
	/// <summary>
	/// Has the (object, EventArgs) event-handler shape so it can be attached to an event; it
	/// refreshes the ads button and swallows errors.
	/// </summary>
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		Debug.Log("OnAdLoaded event received.");

		try
		{
			if(Game.instance)
			{
				Game.instance.CheckAdsButtonInteractable();
			}
		}
		catch
		{
			Debug.Log("error ads manager");
		}
		
	}

}
