using UnityEngine;

/// <summary>
/// The cemetery's stones; they show when their chapter is done.
/// </summary>
public class StonesBehaviour : MonoBehaviour
{
	public GameObject completedStones;

	public void OnChapterIsCompleted()
	{
		completedStones.SetActive(true);
	}
}
