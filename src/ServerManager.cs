using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerManager : MonoBehaviour
{
	public static ServerManager instance;

	public int playerID;
	public bool isLastVersion;
	public List<CountryFlag> flags = new List<CountryFlag>();
	public List<string> flags_temp = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void GetScores(Difficulty difficulty, EscapeOption escape, LocalizationOption localization, string period)
	{
	}

	public void SendScore(float score, int escapeType)
	{
	}

	public IEnumerator GetFlagTexture(string countryCode)
	{
		yield return null;
	}
}
