/// <summary>
/// Holds string constants for achievement identifiers, each value naming one achievement. Callers
/// pass these names wherever an achievement must be identified, so spelling must match what the
/// receiving service expects. Because the members are const, the compiler copies their values into
/// every assembly that uses them, so any change needs those assemblies rebuilt. Two entries, no
/// fear and superstar, carry no label comment.
/// </summary>
public static class GPGSIds { 
    //the constructor
    public const string achievement_the_constructor = "ACHIEVEMENT_ID_THE_CONSTRUCTOR";

    //the architect
    public const string achievement_the_architect = "ACHIEVEMENT_ID_THE_ARCHITECT";

    //mighty warrior
    public const string achievement_mighty_warrior = "ACHIEVEMENT_ID_MIGHTY_WARRIOR";

    public const string achievement_no_fear = "ACHIEVEMENT_ID_NO_FEAR";

    public const string achievement_superstar = "ACHIEVEMENT_ID_SUPERSTAR";

    //indecisive
    public const string achievement_indecisive = "ACHIEVEMENT_ID_INDECISIVE";

    //great tactician
    public const string achievement_great_tactician = "ACHIEVEMENT_ID_GREAT_TACTICIAN";

    //bloodlust
    public const string achievement_bloodlust = "ACHIEVEMENT_ID_BLOODLUST";

    //not today
    public const string achievement_not_today = "ACHIEVEMENT_ID_NOT_TODAY";

    //serial killer
    public const string achievement_serial_killer = "ACHIEVEMENT_ID_SERIAL_KILLER";

    //supreme tactician
    public const string achievement_supreme_tactician = "ACHIEVEMENT_ID_SUPREME_TACTICIAN";

    //monster slayer
    public const string achievement_monster_slayers = "ACHIEVEMENT_ID_MONSTER_SLAYERS";

    //star collector
    public const string achievement_star_collector = "ACHIEVEMENT_ID_STAR_COLLECTOR";

    //heroes of the kingdom
    public const string achievement_heroes_of_the_kingdom = "ACHIEVEMENT_ID_HEROES_OF_THE_KINGDOM";
} 
