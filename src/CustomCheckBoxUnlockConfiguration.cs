using UnityEngine;

public class CustomCheckBoxUnlockConfiguration : MonoBehaviour 
{

	public GameObject adsEnabledText;
	public GameObject adsDisabledText;

	/// <summary>
	/// Exactly one label stays visible. When t is true, the enabled text shows.
	/// </summary>
	public void OnEnableAds(bool t)
	{
		adsEnabledText.SetActive(t);
		adsDisabledText.SetActive(!t);
	}
}
