using UnityEngine;
using TMPro;
using I2.Loc;

/// <summary>
/// Shows one translated message at a time; a new message replaces the old one.
/// </summary>
public class MessagesManager : MonoBehaviour
{
	public static MessagesManager instance;

	public GameObject messagePanel;
	public TextMeshProUGUI messageTxt;

	void Awake()
	{
		instance = this;
	}

	public void ShowMessage(string key, float time = 3f)
	{
		ShowMessage(key, "", time);
	}

	/// <summary>
	/// Shows the key's translation, with {0} replaced by param, and hides it after time seconds.
	/// </summary>
	public void ShowMessage(string key, string param, float time)
	{
		messageTxt.text = LocalizationManager.GetTranslation(key).Replace("{0}", param);
		messagePanel.SetActive(true);
		Debug.Log("[message] " + messageTxt.text);
		CancelInvoke("HideMessage");
		Invoke("HideMessage", time);
	}

	public void HideMessage()
	{
		messagePanel.SetActive(false);
	}
}
