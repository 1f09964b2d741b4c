/// <summary>
/// A ranking option button that carries one LocalizationOption.
/// </summary>
public class LocalizationOptionButton : RankingOptionButton
{
	public LocalizationOption locType;
}
