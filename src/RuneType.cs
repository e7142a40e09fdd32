/// <summary>
/// Rune kinds, numbered as the rows of the rune table (a rune's id is its kind). None stays last.
/// </summary>
public enum RuneType
{
	Power,
	Guard,
	Endure,
	Viality,
	Violent,
	Fatal,
	Rage,
	LifeSteal,
	None
}
