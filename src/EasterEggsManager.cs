/*
 * Singleton that matches the player's chosen name against a list of easter eggs at start. On a
 * match it records the entry, activates its item and reports the discovery to achievements and
 * analytics. ReleaseItemOnDead later drops that item above and in front of the look camera with
 * physics on, if the entry asks for it and the item is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EasterEggsManager : MonoBehaviour 
{

	public static EasterEggsManager instance;
	public List<EasterEggData> easterEggs;

	public EasterEggData currentData;
	public bool usingEasterEgg;
	
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if(VariablesGlobales.ownName)
			IsEasterEgg(VariablesGlobales.playerOwnName);
	}
	

	public bool IsEasterEgg(string ownName)
	{
		// Match is exact and case-sensitive; the first entry with that name wins.
		EasterEggData ed = easterEggs.Find(ee => ee.name.Equals(ownName));
		if(ed != null)
		{
			currentData = ed;
			usingEasterEgg = true;
			if(currentData.item != null)
			{
				currentData.item.SetActive(true);
			}

			AchievementsManager.instance.OnDiscoverEasterEgg(ownName);
			AnalyticsController.instance.OnActivateEasterEgg(ownName);
			return true;
		}
	
		return false;
	}

	public void ReleaseItemOnDead()
	{
		if(usingEasterEgg && currentData.releaseOnDead && currentData.item != null && !currentData.item.activeSelf)
		{
			// Camera at (0,1,0) facing +z gives (0,2.2,0.2).
			Vector3 dropPosition = (SimpleSmoothMouseLook.instance.transform.position + Vector3.up*1.2f) + (SimpleSmoothMouseLook.instance.transform.forward.normalized * 0.2f);
			currentData.item.transform.position = dropPosition;
			currentData.item.SetActive(true);
			// Needs a Rigidbody on the item; clearing isKinematic lets it fall.
			currentData.item.GetComponent<Rigidbody>().isKinematic = false;
		}
	}
}

/// <summary>
/// One named easter egg entry; releaseOnDead lets ReleaseItemOnDead drop its item.
/// </summary>
[System.Serializable]
public class EasterEggData
{
	public string name;
	public GameObject item;
	public string[] texts;
	public TMP_FontAsset font;
	public bool releaseOnDead;
}
