public enum DieType
{
	NUN,
	FIRE
}
