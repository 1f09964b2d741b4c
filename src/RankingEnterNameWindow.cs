using UnityEngine;

public class RankingEnterNameWindow : MonoBehaviour
{
	public void OnGetError()
	{
	}
}
