using System.Collections;
using UnityEngine;
using TMPro;
using I2.Loc;

/// <summary>
/// The game's HUD: the buttons the scripts switch and the handlers of the player's buttons.
/// </summary>
public class GameUIController : MonoBehaviour
{
	public static GameUIController instance;

	public GameObject startDollButton;
	public GameObject rechargeGunButton;
	public GameObject explodeButton;
	public GameObject standupButton;
	public GameObject centerPoint;
	public GameObject joystickUI;
	public GameObject schoolLeftTimeMessage;
	public TextMeshProUGUI recordModeTimerTxt;
	public GameObject chapterNamePanel;
	public TextMeshProUGUI chapterNameTxt;
	public bool scoreWasSent;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (RankingManager.instance != null)
		{
			RankingManager.instance.StartRecordMode();
		}
	}

	public void OnActionButton()
	{
		PlayersManager.instance.GetCurrentController().OnAction();
	}

	public void OnDropButton()
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.hasObjectOnHand)
		{
			player.objectOnHand.Release();
		}
	}

	public void OnStandUpButton()
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.isHidden)
		{
			player.hideout.Touched();
		}
	}

	/// <summary>
	/// The start (fire) button: the item in hand fires.
	/// </summary>
	public void OnStartButton()
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.hasObjectOnHand)
		{
			player.objectOnHand.OnStartFire();
		}
	}

	public void OnTipButton()
	{
		string key = TipsManager.instance.GetTipKey();
		if (key != "")
		{
			MessagesManager.instance.ShowMessage(key);
		}
	}

	public void OnRechargeDollButton()
	{
		AdsManager.instance.ShowRewardedAd("rechargedoll");
	}

	public void OnPauseButton()
	{
		RankingManager.instance.OnPauseTimer();
	}

	public void OnResumeButton()
	{
		RankingManager.instance.OnResumeTimer();
	}

	public void OnQuitToMenuButton()
	{
		RankingManager.instance.OnForceStopRecordMode();
	}

	/// <summary>
	/// Started by name when a chapter begins: shows its name for a few seconds.
	/// </summary>
	public IEnumerator NewChapterRoutine()
	{
		chapterNameTxt.text = LocalizationManager.GetTranslation(TvBehaviour.instance.currentChapter.chapterName);
		chapterNamePanel.SetActive(true);
		yield return new WaitForSeconds(3f);
		chapterNamePanel.SetActive(false);
	}
}
