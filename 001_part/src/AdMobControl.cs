/*
 * Cycles an AdMob banner while the device has network: shown for 30 seconds, then hidden for 90,
 * with one shared timer counting either phase. The object survives scene loads, and Start shows
 * the first banner at once using the Android publisher id.
 */
using System;
using UnityEngine;

[Serializable]
public class AdMobControl : MonoBehaviour
{
	public AdMobControl()
	{
		this.publisherId = string.Empty;
		this.placement = AdMobAdPlacement.BottomCenter;
	}

	public virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.publisherId = this.publisherId_android;
		this.CreateAd();
	}

	public virtual void Update()
	{
		// With no network the timer pauses, so the current phase resumes when connectivity
		// returns.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this.countingTime += Time.deltaTime;
			if (!this.isShowAd)
			{
				if (this.countingTime >= 90f)
				{
					this.countingTime = 0f;
					this.CreateAd();
				}
			}
			else if (this.countingTime >= 30f)
			{
				this.countingTime = 0f;
				this.DestroyAd();
			}
		}
	}

	public virtual void CreateAd()
	{
		this.isShowAd = true;
		AdMobAndroid.init(this.publisherId);
		AdMobAndroid.createBanner(AdMobAndroidAd.smartBanner, this.placement);
	}

	public virtual void DestroyAd()
	{
		this.isShowAd = false;
		AdMobAndroid.destroyBanner();
	}

	public string publisherId_iOS;

	public string publisherId_android;

	private string publisherId;

	public AdMobAdPlacement placement;

	private float countingTime;

	private bool isShowAd;
}
