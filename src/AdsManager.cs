/*
 * Wraps the rewarded video ads. Awake registers the display listener, and the HUD's recharge
 * button shows the "rechargedoll" placement. Once that ad completes, the listener recharges an
 * explosive doll held in the hand. The stored country code is read as empty when none is saved.
 */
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
		HZIncentivizedAd.Show(placement);
	}

	// Only an ad watched to the end pays its reward.
	void OnRewardedAdDisplay(string state, string placement)
	{
		if (state == "completed" && placement == "rechargedoll")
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
