/// <summary>
/// Two object kinds: DOOR as 0 and DRAWER as 1.
/// </summary>
public enum objectType
{
	DOOR,
	DRAWER
}
