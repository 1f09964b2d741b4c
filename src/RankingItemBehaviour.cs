/*
 * Fills one row of the rankings list. Initialize writes the place, and Configure writes the name
 * and time, picks the name colour and sets the flag from a RankingItemData. UpdateFlag can replace
 * the flag texture afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One row of the rankings window: its position, then the player's name, time and flag.
/// </summary>
public class RankingItemBehaviour : MonoBehaviour
{
	public RankingItemData data;
	public TextMeshProUGUI positionTxt;
	public Text nameTxt;
	public TextMeshProUGUI timeTxt;
	public RawImage flagImg;

	public void Initialize(int position)
	{
		// The position is 0-based, so index 0 shows "1".
		positionTxt.text = (position + 1).ToString();
	}

	public void Configure(RankingItemData d)
	{
		data = d;
		nameTxt.text = d.playerName;
		timeTxt.text = d.time;
		// The row is the local player's only when both the server id and the ranking name match,
		// and only then does the name take the highlight colour.
		bool own = d.id == ServerManager.instance.playerID && d.playerName == RankingManager.instance.rankingName;
		nameTxt.color = own ? RankingManager.instance.localRankingHighlightColor : Color.white;
		CountryFlag flag = ServerManager.instance.flags.Find(f => f.code == d.code);
		// When ServerManager has no flag for this code yet, the image gets a null texture.
		UpdateFlag(flag != null ? flag.flag_tex : null);
	}

	public void UpdateFlag(Texture2D tex)
	{
		flagImg.texture = tex;
	}
}
