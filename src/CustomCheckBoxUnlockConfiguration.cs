using UnityEngine;

public class CustomCheckBoxUnlockConfiguration : MonoBehaviour 
{

	public GameObject adsEnabledText;
	public GameObject adsDisabledText;

	/// <summary>
	/// Exactly one label stays visible. When adsEnabled is true, the enabled text shows.
	/// </summary>
	public void OnEnableAds(bool adsEnabled)
	{
		adsEnabledText.SetActive(adsEnabled);
		adsDisabledText.SetActive(!adsEnabled);
	}
}
