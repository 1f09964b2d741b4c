/// <summary>
/// The target half of the keys that AchievementsManager counts and reports.
/// </summary>
public enum AchievementTarget
{
	COMPLETE,
	REPETITION
}
