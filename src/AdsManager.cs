using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	void Awake()
	{
		instance = this;
	}

	public bool isRewardedAdReady(string placement)
	{
		return false;
	}

	public void ShowRewardedAd(string placement)
	{
	}

	public string GetCountryCodeFromPrefs()
	{
		return "";
	}
}
