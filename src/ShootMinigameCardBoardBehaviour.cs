using UnityEngine;

public class ShootMinigameCardBoardBehaviour : MonoBehaviour
{
	public static ShootMinigameCardBoardBehaviour instance;

	public GameObject pieceCompletedLine;

	void Awake()
	{
		instance = this;
	}

	public void AddNewScore(int points)
	{
	}
}
