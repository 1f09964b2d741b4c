/// <summary>
/// The difficulty modes, in the order of VariablesGlobales.difficultyMode (0 to 4).
/// </summary>
public enum Difficulty
{
	EASY,
	NORMAL,
	HARD,
	EXTREME,
	GHOST
}
