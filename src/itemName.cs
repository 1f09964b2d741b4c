/// <summary>
/// Item names; CUP is the only one, with value 0.
/// </summary>
public enum itemName
{
	CUP
}
