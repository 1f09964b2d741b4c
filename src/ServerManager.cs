/*
 * Talks to the ranking server over HTTP. At start it compares the server's version text with the
 * app's. GetScores and SendScore run their requests through the Request coroutine, which calls a
 * success or a failure callback on RankingManager. GetFlagTexture downloads country flags into
 * flags. playerID is loaded from PlayerPrefs and replaced by the id the server returns after a
 * score is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The client of the ranking server at serverURL: the game's version, the scores and the flags.
/// </summary>
public class ServerManager : MonoBehaviour
{
	public static ServerManager instance;

	public string serverURL;
	public int playerID;
	public bool isLastVersion;
	public List<CountryFlag> flags = new List<CountryFlag>();
	public List<string> flags_temp = new List<string>();

	void Awake()
	{
		instance = this;
		// Gives 0 when no id has been stored yet.
		playerID = PlayerPrefs.GetInt("playerID", 0);
	}

	IEnumerator Start()
	{
		UnityWebRequest www = UnityWebRequest.Get(serverURL + "/version");
		yield return www.SendWebRequest();
		// A network error or any text other than Application.version leaves isLastVersion false.
		isLastVersion = www.error == null && www.downloadHandler.text == Application.version;
	}

	public void GetScores(Difficulty difficulty, EscapeOption escape, LocalizationOption localization, string period)
	{
		// The enums go into the query as their integer values, and period is passed as given.
		string url = string.Format("{0}/scores?d={1}&e={2}&l={3}&t={4}", serverURL, (int)difficulty, (int)escape, (int)localization, period);
		StartCoroutine(Request(UnityWebRequest.Get(url), www => RankingManager.instance.OnGetRankingsFromServer(www.downloadHandler.text), RankingManager.instance.OnFailedGetRankingsFromServer));
	}

	public void SendScore(float score, int escapeType)
	{
		string key = "ranking_" + VariablesGlobales.lastDifficulty + "_" + escapeType;
		// The local best keeps the lowest score, so only a smaller one replaces it. The first
		// score for this difficulty and escape type is always stored.
		if (!PlayerPrefs.HasKey(key) || score < PlayerPrefs.GetFloat(key))
			PlayerPrefs.SetFloat(key, score);

		var form = new Dictionary<string, string> {
			{ "i", playerID.ToString() },
			{ "n", RankingManager.instance.rankingName },
			{ "p", AdsManager.instance.GetCountryCodeFromPrefs() },
			{ "d", VariablesGlobales.lastDifficulty.ToString() },
			{ "e", escapeType.ToString() },
			{ "l", score.ToString(CultureInfo.InvariantCulture) }
		};
		StartCoroutine(Request(UnityWebRequest.Post(serverURL + "/score", form), www => {
			// The response body must be the id as a plain integer, since int.Parse throws on any
			// other text.
			playerID = int.Parse(www.downloadHandler.text);
			PlayerPrefs.SetInt("playerID", playerID);
			RankingManager.instance.OnScoreSent();
		}, RankingManager.instance.OnScoreNotSentError));
	}

	IEnumerator Request(UnityWebRequest www, Action<UnityWebRequest> answered, Action failed)
	{
		yield return www.SendWebRequest();
		if (www.error == null)
			answered(www);
		else
			failed();
	}

	public IEnumerator GetFlagTexture(string countryCode)
	{
		// The code stays in flags_temp while its request runs. A failed download is removed from
		// it too, but adds no flag and notifies nobody.
		flags_temp.Add(countryCode);
		UnityWebRequest www = UnityWebRequestTexture.GetTexture(serverURL + "/flag/" + countryCode);
		yield return www.SendWebRequest();
		flags_temp.Remove(countryCode);
		if (www.error == null)
		{
			CountryFlag flag = new CountryFlag { code = countryCode, flag_tex = DownloadHandlerTexture.GetContent(www) };
			flags.Add(flag);
			RankingManager.instance.OnNewFlagAdded(flag);
		}
	}
}
