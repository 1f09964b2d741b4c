/// <summary>
/// What a hit target does: add points, remove points, or add bonus time.
/// </summary>
public enum MiniGameTargetType
{
	Points,
	Penalty,
	Time
}
