/// <summary>
/// How a hero skill is cast: CONTROL by the player (button, then a map point), AUTO by the hero on its attack ticks.
/// </summary>
public enum TypeSkill
{
    AUTO,
    CONTROL,
}
