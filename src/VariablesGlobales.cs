/// <summary>
/// Settings and results carried between the menu and the game.
/// </summary>
public static class VariablesGlobales
{
	public static int difficultyMode;
	public static float distanceToInteract = 1.6f;
	public static int escapeType;
	public static int lastDifficulty;
	public static bool ownName;
	public static string playerOwnName = "";
	public static bool recordMode;
	public static bool recordSent;
}
