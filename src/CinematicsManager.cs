using System.Collections;
using UnityEngine;

/// <summary>
/// The cinematics; ShowFinish is the escape ending in the laundry van.
/// </summary>
public class CinematicsManager : MonoBehaviour
{
	public static CinematicsManager instance;

	public bool isShowingCinematic;
	public GameObject finishScreen;
	public float finishDuration = 5f;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows the ending and ends the record run; once the ending has played, the record can be sent.
	/// </summary>
	public void ShowFinish()
	{
		isShowingCinematic = true;
		finishScreen.SetActive(true);
		VariablesGlobales.escapeType = (int)EscapeOption.LAUNDRYCAR;
		VariablesGlobales.lastDifficulty = VariablesGlobales.difficultyMode;
		if (RankingManager.instance != null)
		{
			RankingManager.instance.OnFinishRecordMode();
		}
		StartCoroutine("FinishRoutine");
	}

	IEnumerator FinishRoutine()
	{
		yield return new WaitForSeconds(finishDuration);
		if (RankingManager.instance != null)
		{
			RankingManager.instance.OnCheckRecordForSend();
		}
	}
}
