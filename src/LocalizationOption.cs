/// <summary>
/// The two choices that a LocalizationOptionButton can carry.
/// </summary>
public enum LocalizationOption
{
	WORLD,
	DEVELOPERS
}
