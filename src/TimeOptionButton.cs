/// <summary>
/// A RankingOptionButton that also holds a TimeOption, daily or weekly.
/// </summary>
public class TimeOptionButton : RankingOptionButton
{
	public TimeOption timeType;
}
