/// <summary>
/// The ranking period; DAILY is value 0 and WEEKLY is 1.
/// </summary>
public enum TimeOption
{
	DAILY,
	WEEKLY
}
