namespace Rune
{
    /// <summary>
    /// The eight rune kinds of the old rune tables (RuneManager, RuneData), numbered 0..7 as RuneType.
    /// </summary>
    public enum RUNE_TYPE
    {
        POWER,
        GUARD,
        ENDURE,
        VIALITY,
        VIOLENT,
        FATAL,
        RAGE,
        LIFE_STEAL
    }
}
