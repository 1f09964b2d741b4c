using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void OnCompleteAchievementAll(AchievementType type, AchievementTarget target)
	{
	}

	public void OnCompleteAchievementStep(AchievementType type, AchievementTarget target)
	{
	}

	public void OnDiscoverEasterEgg(string name)
	{
	}
}
