/*
 * Holds the Unity tag strings for gameplay objects, nested in the partial Constant class. The
 * values must match the tags defined in the project.
 */
using UnityEngine;

public static partial class Constant
{
public static class Tag
{
    public const string Enemy = "enemy";
    public const string Tower = "tower";
    public const string Bullet = "bullet";
    public const string TowerPoint = "tower_point";
    public const string Hero = "hero";
    public const string HeroPoint = "hero_point";
    public const string Map = "map";
}
}
