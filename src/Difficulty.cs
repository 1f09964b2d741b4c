/// <summary>
/// The difficulty modes, as VariablesGlobales.difficultyMode (0 to 4): in mode 3 the nun never
/// sees the player, mode 4 is the foggy one.
/// </summary>
public enum Difficulty
{
	EASY,
	NORMAL,
	HARD,
	GHOST,
	EXTREME
}
