// Stands in for the Android AdMob plug-in (AdMobAndroid and AdMobAndroidManager). No ad network is
// reached: a requested interstitial is "received" a moment later, and displaying it logs "ad shown"
// and raises the presenting event, then the dismissing event a few seconds later. As with the
// plug-in, the events are raised from a kept GameObject on the engine's frames.

using System;
using UnityEngine;

public class AdMobAndroid
{
	public static void requestInterstital(string adUnitID)
	{
		AdMobAndroidManager.Instance.RequestInterstitial(adUnitID);
	}

	/// <summary>
	/// There is never a banner view here; the call is logged so a run shows it was made.
	/// </summary>
	public static void destroyBanner()
	{
		Debug.Log("AdMob: destroyBanner");
	}

	public static bool isInterstitalReady()
	{
		return AdMobAndroidManager.Instance.InterstitialReady;
	}

	public static void displayInterstital()
	{
		AdMobAndroidManager.Instance.DisplayInterstitial();
	}
}

public class AdMobAndroidManager : MonoBehaviour
{
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
	public static event Action interstitialPresentingScreenEvent;
	public static event Action interstitialDismissingScreenEvent;

	public float m_ReceiveDelay = 1.0f;
	public float m_ShowDuration = 3.0f;

	private static AdMobAndroidManager mSelf;

	private string m_RequestedAdUnitID;
	private bool m_InterstitialReady;

	/// <summary>
	/// Made on first use and kept through level loads, as the plug-in's manager object is.
	/// </summary>
	public static AdMobAndroidManager Instance
	{
		get
		{
			if (mSelf == null)
			{
				GameObject managerObject = new GameObject("AdMobAndroidManager");
				DontDestroyOnLoad(managerObject);
				mSelf = managerObject.AddComponent<AdMobAndroidManager>();
			}
			return mSelf;
		}
	}

	public bool InterstitialReady
	{
		get { return m_InterstitialReady; }
	}

	public void RequestInterstitial(string adUnitID)
	{
		m_InterstitialReady = false;
		m_RequestedAdUnitID = adUnitID;
		Invoke("InterstitialLoaded", m_ReceiveDelay);
	}

	/// <summary>
	/// A request without an ad unit fails, as it does with the plug-in; any other is received.
	/// </summary>
	void InterstitialLoaded()
	{
		if (string.IsNullOrEmpty(m_RequestedAdUnitID))
		{
			if (interstitialFailedToReceiveAdEvent != null)
			{
				interstitialFailedToReceiveAdEvent("Invalid ad unit id");
			}
			return;
		}

		m_InterstitialReady = true;
		if (interstitialReceivedAdEvent != null)
		{
			interstitialReceivedAdEvent();
		}
	}

	/// <summary>
	/// Shows the loaded interstitial once; without one loaded nothing happens.
	/// </summary>
	public void DisplayInterstitial()
	{
		if (!m_InterstitialReady)
		{
			return;
		}

		m_InterstitialReady = false;
		Debug.Log("ad shown");

		if (interstitialPresentingScreenEvent != null)
		{
			interstitialPresentingScreenEvent();
		}

		Invoke("InterstitialDismissed", m_ShowDuration);
	}

	void InterstitialDismissed()
	{
		if (interstitialDismissingScreenEvent != null)
		{
			interstitialDismissingScreenEvent();
		}
	}
}
