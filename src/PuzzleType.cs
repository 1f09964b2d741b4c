/// <summary>
/// The puzzle kinds, numbered in order from Basic as 0 to Cemetery as 6.
/// </summary>
public enum PuzzleType
{
	Basic,
	AimGame,
	Skeleton,
	Doll,
	GumsGun,
	Labyrinth,
	Cemetery
}
