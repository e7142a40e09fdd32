/// <summary>
/// Power kinds: Meteor, Frozen, Health and Galio, plus None.
/// </summary>
public enum PowerType
{
	Meteor,
	Frozen,
    Health,
    Galio,
    None
}
