using UnityEngine;

public class StonesBehaviour : MonoBehaviour
{
	public void OnChapterIsCompleted()
	{
	}
}
