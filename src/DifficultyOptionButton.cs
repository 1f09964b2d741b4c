/// <summary>
/// A ranking option button that carries one Difficulty mode.
/// </summary>
public class DifficultyOptionButton : RankingOptionButton
{
	public Difficulty difficulty;
}
