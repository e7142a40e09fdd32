using UnityEngine;

/// <summary>
/// Paths relative to a Resources folder, built by appending the id to a fixed prefix.
/// </summary>
public class PrefabPath
{
    public string Enemy(int id)
    {
        return "Enemies/enemy_" + id.ToString();
    }

    public string Boss(int id)
    {
        return "Boss/boss_" + id.ToString();
    }

    public string Soldier(int id)
    {
        return "Soldiers/soldier_" + id.ToString();
    }

    /// <summary>
    /// Tower(2, 3, 1) gives "Towers/tower_2_3_1"; the order is id, level, branch.
    /// </summary>
    public string Tower(int id, int level, int branch)
    {
        return "Towers/tower_" + id.ToString() + "_" + level.ToString() + "_" + branch.ToString();
    }

    public string Explosion(int id)
    {
        return "Explosions/explosion_" + id.ToString();
    }

    public string Bullet(int id)
    {
        return "Bullets/bullet_" + id.ToString();
    }

    public string Status(int id)
    {
        return "Status/status_" + id.ToString();
    }

    public string Effect(int id)
    {
        return "Effects/effect_" + id.ToString();
    }

    public string Map(int id)
    {
        return "Maps/map_" + id.ToString();
    }

    public string EndlessMap(int id)
    {
        // Endless maps live under EndlessMaps but use a "tournament_map_" prefix.
        return "EndlessMaps/tournament_map_" + id.ToString();
    }

    public string PvPMap(int id)
    {
        return "PvPMaps/pvp_map_" + id.ToString();
    }

    public string Item(int id)
    {
        return "Items/item_" + id.ToString();
    }

    public string UI(int id)
    {
        return "UI/UI_" + id.ToString();
    }

    public string Hero(int id)
    {
        return "Heros/hero_" + id;
    }

    public string SkillHero(int id)
    {
        return "SkillHeros/skillhero_" + id;
    }

    public string Aura(int id)
    {
        return "Aura/aura_" + id;
    }

    public string MapIcon(int id)
    {
        return "MapsIcons/map_icon_" + id.ToString();
    }

    public string TournamentMapIcon(int id)
    {
        return "MapsIcons/tournament_map_icon_" + id.ToString();
    }
}
