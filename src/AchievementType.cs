/// <summary>
/// The type half of the keys that AchievementsManager counts and reports.
/// </summary>
public enum AchievementType
{
	MINIGAME,
	EXPLODENUN
}
