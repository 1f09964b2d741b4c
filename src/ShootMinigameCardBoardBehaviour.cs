using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The cardboard by the aim game: its lines show the best scores, best first.
/// </summary>
public class ShootMinigameCardBoardBehaviour : MonoBehaviour
{
	public static ShootMinigameCardBoardBehaviour instance;

	public GameObject pieceCompletedLine;
	public TMP_Text[] lines;

	private List<int> scores = new List<int>();

	void Awake()
	{
		instance = this;
	}

	public void AddNewScore(int points)
	{
		scores.Add(points);
		scores.Sort((a, b) => b.CompareTo(a));
		for (int i = 0; i < lines.Length && i < scores.Count; i++)
		{
			lines[i].text = scores[i].ToString();
		}
	}
}
