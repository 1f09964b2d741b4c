/// <summary>
/// The ways out of the school, as VariablesGlobales.escapeType codes.
/// </summary>
public enum EscapeOption
{
	MAINDOOR,
	LAUNDRYCAR
}
