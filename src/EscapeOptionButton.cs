/// <summary>
/// A ranking option button that carries one EscapeOption way out.
/// </summary>
public class EscapeOptionButton : RankingOptionButton
{
	public EscapeOption escapeType;
}
