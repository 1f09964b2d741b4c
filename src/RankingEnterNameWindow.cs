using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The window asking the name the record is sent under.
/// </summary>
public class RankingEnterNameWindow : MonoBehaviour
{
	public InputField nameInput;
	public GameObject errorText;

	public void OnSendButton()
	{
		string rankingName = nameInput.text.Trim();
		if (rankingName == "")
			return;

		PlayerPrefs.SetString("rankingName", rankingName);
		RankingManager.instance.rankingName = rankingName;
		errorText.SetActive(false);
		RankingManager.instance.OnTrySendScore();
	}

	public void OnGetError()
	{
		errorText.SetActive(true);
	}
}
