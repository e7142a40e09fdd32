/*
 * Builds resource paths for the game's prefabs by combining a folder, a file prefix and numeric
 * ids. For example, Enemy(7) gives "Enemies/enemy_7". Tower paths also encode level and branch,
 * and map paths differ by mode: story, endless tournament and PvP. Map icons for story and
 * tournament maps share one folder and are told apart only by prefix. Every path depends on the
 * asset files following the same naming pattern. The class is nested in the partial Constant
 * class.
 */
using UnityEngine;

public static partial class Constant
{
public static class PrefabPath
{
    public static string Enemy(int id)
    {
        return "Enemies/enemy_" + id.ToString();
    }

    public static string Boss(int id)
    {
        return "Boss/boss_" + id.ToString();
    }

    public static string Soldier(int id)
    {
        return "Soldiers/soldier_" + id.ToString();
    }

    public static string Tower(int id, int level, int branch)
    {
        // Id, level and branch are joined by underscores. For example, Tower(1, 2, 0) gives
        // "Towers/tower_1_2_0".
        return "Towers/tower_" + id.ToString() + "_" + level.ToString() + "_" + branch.ToString();
    }

    public static string Explosion(int id)
    {
        return "Explosions/explosion_" + id.ToString();
    }

    public static string Bullet(int id)
    {
        return "Bullets/bullet_" + id.ToString();
    }

    public static string Status(int id)
    {
        return "Status/status_" + id.ToString();
    }

    public static string Effect(int id)
    {
        return "Effects/effect_" + id.ToString();
    }

    public static string Map(int id)
    {
        return "Maps/map_" + id.ToString();
    }

    public static string EndlessMap(int id)
    {
        return "EndlessMaps/tournament_map_" + id.ToString();
    }

    public static string PvPMap(int id)
    {
        return "PvPMaps/pvp_map_" + id.ToString();
    }

    public static string Item(int id)
    {
        return "Items/item_" + id.ToString();
    }

    public static string UI(int id)
    {
        return "UI/UI_" + id.ToString();
    }

    /// <summary>
    /// Concatenating the int directly gives the same text as calling ToString.
    /// </summary>
    public static string Hero(int id)
    {
        return "Heros/hero_" + id;
    }

    public static string SkillHero(int id)
    {
        return "SkillHeros/skillhero_" + id;
    }

    public static string Aura(int id)
    {
        return "Aura/aura_" + id;
    }

    public static string MapIcon(int id)
    {
        return "MapsIcons/map_icon_" + id.ToString();
    }

    /// <summary>
    /// Shares the MapsIcons folder with MapIcon; only the "tournament_" prefix keeps the two apart.
    /// </summary>
    public static string TournamentMapIcon(int id)
    {
        return "MapsIcons/tournament_map_icon_" + id.ToString();
    }
}
}
