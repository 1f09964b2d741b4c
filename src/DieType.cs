/// <summary>
/// The ways of dying; fire is the only one listed.
/// </summary>
public enum DieType
{
	FIRE
}
