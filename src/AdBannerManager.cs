/*
 * Runs one full-screen interstitial ad through the AdMob Android plugin, and does nothing in the
 * paid version. Awake registers the instance, subscribes to the plugin's interstitial events and
 * requests an ad, and the received event marks an ad as waiting. A caller arms display with
 * ShowIntersistial, and Update then shows the ad once it is both waiting and ready, or gives up at
 * the timeout. The failure, presenting and dismissal events all finish through EndFullScreenAd,
 * which raises OnBannerComplete.
 */
using UnityEngine;

/// <summary>
/// This object manages the advertising features of Enterprise.
/// Interstitial advertising is provided through Android AdMob.
/// </summary>
public class AdBannerManager : MonoBehaviour {
	private const string mAndroidAdMob_AdUnit	= "ca-app-pub-0000000000000000/0000000000";
		
	public delegate void OnBannerComplete_EventHandler ();
	
	/// <summary>
	/// Update acts only in Requested. RequestAd sets None, ShowIntersistial sets Requested, Update
	/// sets Showing and EndFullScreenAd sets Completed.
	/// </summary>
	public enum BannerState {
		None,
		Completed,
		Requested,
		Showing,
	}

	/// <summary>
	/// Set true by the received-ad event and cleared by RequestAd or once the ad is displayed;
	/// Update also checks the plugin's own ready flag before showing.
	/// </summary>
	private bool m_AdWaiting = false;
	private bool m_IntersistialSupported = true;
	private float m_timeAdDisplayStarted;
	private float m_AdDuration;
	private BannerState m_BannerState;
	/// <summary>
	/// Absolute Time.time after which a still-pending request is abandoned.
	/// </summary>
	private float m_AdWaitTimeout;
	
	public static AdBannerManager mSelf = null;
	public static bool mBannerShowing = false;
			
    public event OnBannerComplete_EventHandler OnBannerComplete;
	
	// Use this for initialization
	void Awake () 
	{
		mSelf = this;

		// In the paid version nothing is subscribed and no ad is requested, so the state stays at
		// its default None and Update never acts.
		if (KillIfPurchased () == false) 
		{
			DontDestroyOnLoad (this);
			
			AdMobAndroidManager.interstitialReceivedAdEvent += AdMobAndroidManager_interstitialReceivedAdEvent;
			AdMobAndroidManager.interstitialDismissingScreenEvent += AdMobAndroidManager_interstitialDismissingScreenEvent;
			AdMobAndroidManager.interstitialFailedToReceiveAdEvent += AdMobAndroidManager_interstitialFailedToReceiveAdEvent;
			AdMobAndroidManager.interstitialPresentingScreenEvent += AdMobAndroidManager_interstitialPresentingScreenEvent;
		
			m_BannerState = BannerState.Completed;

			RequestAd ();	
		}
	}
	
	void OnDestroy ()
	{
		mSelf = null;
		// The plugin events are static and hold references to this instance's handlers, so they
		// must be removed when the object is destroyed.
		AdMobAndroidManager.interstitialReceivedAdEvent -= AdMobAndroidManager_interstitialReceivedAdEvent;
		AdMobAndroidManager.interstitialDismissingScreenEvent -= AdMobAndroidManager_interstitialDismissingScreenEvent;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= AdMobAndroidManager_interstitialFailedToReceiveAdEvent;
		AdMobAndroidManager.interstitialPresentingScreenEvent -= AdMobAndroidManager_interstitialPresentingScreenEvent;
	}
	
	public bool IntersistialSupported
	{
		get {return m_IntersistialSupported;}
	}
	
	void AdManager_interstitialAdLoaded ()
	{
		m_AdWaiting = true;
	}

	void AdManager_interstitalAdFailed (string obj)
	{
		EndFullScreenAd ();
	}

	void AdManager_adViewDidChange (bool obj)
	{
		if (!obj)
		{
			EndFullScreenAd ();
		}
	}

	public static bool KillIfPurchased ()
	{	
		if (AppGlobal.mIsPaidVersion == true)
		{
			return true;
		}			

		return false;
	}
	
	private void AdMobAndroidManager_interstitialPresentingScreenEvent ()
	{
		EndFullScreenAd ();
	}

	private void AdMobAndroidManager_interstitialFailedToReceiveAdEvent (string obj)
	{
		EndFullScreenAd ();	
	}
	
	private void AdMobAndroidManager_interstitialDismissingScreenEvent ()
	{
		EndFullScreenAd ();
	}
	
	public BannerState CurrentBannerState
	{
		get {return m_BannerState;}	
	}

	void AdMobAndroidManager_interstitialReceivedAdEvent ()
	{
		m_AdWaiting = true;
	}
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Static so callers need no reference; it does nothing before Awake sets mSelf or after
	/// OnDestroy clears it.
	/// </summary>
	public static void RequestAd ()
	{
		if (mSelf != null)
		{
			mSelf.m_BannerState = BannerState.None;
			mSelf.m_AdWaiting = false;

			AdMobAndroid.requestInterstital (mAndroidAdMob_AdUnit);
		}
	}
	
	public static void ShowBanner ()
	{
		if (AppGlobal.mIsPaidVersion == true)
		{
			return;
		}
	}

	public static void HideBanner ()
	{
		mBannerShowing = false;
	}
	
	/// <summary>
	/// Called from the presenting, dismissing and failure events and from the Update timeout, and
	/// each call raises OnBannerComplete again.
	/// </summary>
	public void EndFullScreenAd ()
	{
		AdMobAndroid.destroyBanner();
		
		m_timeAdDisplayStarted = 0;
		m_BannerState = BannerState.Completed;
		mBannerShowing = false;
		
        if (OnBannerComplete != null)
            OnBannerComplete ();
    }
	
	void Update ()
	{
		// While Requested, each frame either displays a ready ad and moves to Showing, or ends the
		// flow once m_AdWaitTimeout has passed.
		if (mSelf.m_BannerState == BannerState.Requested)
		{
			if ((m_AdWaiting == true) && AdMobAndroid.isInterstitalReady ())
			{
				AdMobAndroid.displayInterstital ();
				m_AdWaiting = false;
				m_BannerState = BannerState.Showing;
			}
			else if (m_AdWaitTimeout < Time.time)
			{
				EndFullScreenAd ();
			}					
		}
	}
	
	/// <summary>
	/// Returns true only when display was armed: not the paid version, not in the editor, an
	/// instance exists and adDuration &gt; 0. adDuration also sets the wait limit: called at
	/// Time.time 10 with 5, Update abandons the request at 15 if no ad became ready.
	/// </summary>
	public static bool ShowIntersistial (float adDuration)
	{	
		// do not show ad if user has purchased an add-free application
		if (AppGlobal.mIsPaidVersion == true)
		{
			return false;
		}

		// if running testing in editor, don't show banner otherwise mobile plugin will crash game
		if (Application.isEditor == false && mSelf != null && adDuration > 0)
		{
			mSelf.m_AdDuration = adDuration;
			mSelf.m_BannerState = BannerState.Requested;
			mSelf.m_AdWaitTimeout = Time.time + adDuration;
			return true;
		}		

		return false;	
	}
}
