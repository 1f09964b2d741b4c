using UnityEngine;

/// <summary>
/// Counts each achievement call in PlayerPrefs and reports it to the platform's achievements: a
/// completed achievement as 100, a step as the steps counted so far.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void OnCompleteAchievementAll(AchievementType type, AchievementTarget target)
	{
		Count(type, target);
		Social.ReportProgress(type + "_" + target, 100, null);
	}

	public void OnCompleteAchievementStep(AchievementType type, AchievementTarget target)
	{
		Social.ReportProgress(type + "_" + target, Count(type, target), null);
	}

	public void OnDiscoverEasterEgg(string name)
	{
		PlayerPrefs.SetInt("easteregg_" + name, 1);
	}

	int Count(AchievementType type, AchievementTarget target)
	{
		string key = "achievement_" + type + "_" + target;
		int count = PlayerPrefs.GetInt(key) + 1;
		PlayerPrefs.SetInt(key, count);
		return count;
	}
}
