using UnityEngine;

/// <summary>
/// Tag strings must match tags defined in the Unity project, or tag comparisons will fail.
/// </summary>
public class Tag
{
    public string Enemy = "enemy";
    public string Tower = "tower";
    public string Bullet = "bullet";
    public string TowerPoint = "tower_point";
    public string Hero = "hero";
    public string HeroPoint = "hero_point";
    public string Map = "map";
}
