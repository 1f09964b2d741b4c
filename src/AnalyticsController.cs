/*
 * Each handler builds a one- or two-entry dictionary and sends it as a named custom event. Awake
 * publishes the component as instance so other scripts can reach it, and Scene.AddPlayer adds one
 * to the example scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's events to the engine's analytics.
/// </summary>
public class AnalyticsController : MonoBehaviour
{
	public static AnalyticsController instance;

	void Awake()
	{
		instance = this;
	}

	public void OnActivateEasterEgg(string name)
	{
		Analytics.CustomEvent("easter_egg", new Dictionary<string, object> { { "name", name } });
	}

	public void OnStartChapter(int chapterID)
	{
		Analytics.CustomEvent("start_chapter", new Dictionary<string, object> { { "chapter", chapterID } });
	}

	public void OnCompleteChapter(int chapterID)
	{
		Analytics.CustomEvent("complete_chapter", new Dictionary<string, object> { { "chapter", chapterID } });
	}

	public void OnPlayMinigame(bool usedVideo)
	{
		Analytics.CustomEvent("play_minigame", new Dictionary<string, object> { { "used_video", usedVideo } });
	}

	/// <summary>
	/// The puzzle name and n go out together in one event, so the two are recorded as a pair.
	/// </summary>
	public void OnSolvePuzzle(string puzzle, int n)
	{
		Analytics.CustomEvent("solve_puzzle", new Dictionary<string, object> { { "puzzle", puzzle }, { "n", n } });
	}

	public void OnWinMinigameReward(string reward)
	{
		Analytics.CustomEvent("minigame_reward", new Dictionary<string, object> { { "reward", reward } });
	}
}
