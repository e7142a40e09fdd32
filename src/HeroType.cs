/// <summary>
/// Hero kinds; Arryn is set to 2, so no member has value 1.
/// </summary>
public enum HeroType
{
	Jave,
	Arryn = 2,
	Wukong,
	Zelos,
    None
}
