/// <summary>
/// The kinds of power-up, with None as the default value 0.
/// </summary>
public enum PowerUp
{
	None,
	Nitro,
	Magnet,
	DoubleScore
}
