using UnityEngine;

public class RankingItemBehaviour : MonoBehaviour
{
	public RankingItemData data;

	public void Initialize(int position)
	{
	}

	public void Configure(RankingItemData d)
	{
		data = d;
	}

	public void UpdateFlag(Texture2D tex)
	{
	}
}
