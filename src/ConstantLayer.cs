/// <summary>
/// Named integer ids kept as static readonly fields and read by name instead of repeating the
/// numbers; the values are 0, 1 and 8 through 21. Being static readonly rather than const, each is
/// read from the class at run time instead of being copied into callers.
/// </summary>
public class ConstantLayer
{
    public static readonly int nothing = 0;
    public static readonly int terrain = 1;
    public static readonly int enemy = 8;
    public static readonly int tower = 9;
    public static readonly int ally = 10;
    public static readonly int enemy_only = 11;
    public static readonly int tower_only = 12;
    public static readonly int ally_only = 13;
    public static readonly int ally_n_enemy = 14;
    public static readonly int ally_body = 15;
    public static readonly int enemy_body = 16;
    public static readonly int ally_body_only = 17;
    public static readonly int enemy_body_only = 18;
    public static readonly int all_body = 19;
    public static readonly int indoor = 20;
    public static readonly int ally_n_tower = 21;
}
