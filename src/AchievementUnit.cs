/// <summary>
/// One achievement unit, holding only whether it is completed.
/// </summary>
public class AchievementUnit
{
	public bool completed;
}
