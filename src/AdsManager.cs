using Heyzap;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	void Awake()
	{
		instance = this;
		HZIncentivizedAd.SetDisplayListener(OnRewardedAdDisplay);
	}

	public bool isRewardedAdReady(string placement)
	{
		return HZIncentivizedAd.IsAvailable(placement);
	}

	public void ShowRewardedAd(string placement)
	{
		HZIncentivizedShowOptions options = new HZIncentivizedShowOptions();
		options.Tag = placement;
		HZIncentivizedAd.ShowWithOptions(options);
	}

	// Only an ad watched to the end pays its reward.
	void OnRewardedAdDisplay(string state, string placement)
	{
		if (state == "incentivized_result_complete" && placement == "rechargedoll")
		{
			ExplosiveDollTakeable doll = PlayersManager.instance.GetCurrentController().objectOnHand as ExplosiveDollTakeable;
			if (doll != null)
			{
				doll.ChargeAmmnunitionWithVideo();
			}
		}
	}

	public string GetCountryCodeFromPrefs()
	{
		return PlayerPrefs.GetString("countryCode", "");
	}
}
