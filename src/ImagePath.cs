/*
 * Builds resource paths for UI images: country flags, tips, hero portraits and skills, enemy and
 * guide icons, tournament ranks, runes, currency icons and language icons. Each method only
 * concatenates a folder, a fixed prefix and its numeric arguments, so the results depend on the
 * assets being named by the same pattern. Overloads with an isSmall flag choose between a small
 * and a large variant and default to small. The class is nested in the partial Constant class, so
 * callers write Constant.ImagePath.
 */
using UnityEngine;

public static partial class Constant
{
public static class ImagePath
{
    public const string CountryImage = "CountryImage/";

    public static string EncyclopediaTips(int id)
    {
        return "GameplayTips/" + id.ToString();
    }

    public static string SaleBundleHeroBorder(int heroId)
    {
        return "SaleBundleHeroBorders/heroborder_" + heroId.ToString();
    }

    public static string HeroIcon(int heroId)
    {
        // The hero id appears twice. For example, heroId 3 gives "HerosIcons/Hero_3/hero_icon_3".
        return "HerosIcons/Hero_" + heroId.ToString() + "/hero_icon_" + heroId.ToString();
    }

    public static string HeroLargeIcon(int heroId)
    {
        return "HerosIcons/Hero_" + heroId.ToString() + "/hero_large_" + heroId.ToString();
    }

    public static string HeroSkillIcon(int heroId, int skillIndex)
    {
        // There is no separator between "icon" and the skill index. For example, hero 2 with skill
        // 1 gives "HerosIcons/Hero_2/hero_skill_icon1_2".
        return "HerosIcons/Hero_" + heroId.ToString() + "/hero_skill_icon" + skillIndex.ToString() + "_" + heroId.ToString();
    }

    public static string EnemyMiniIcon(int enemyId)
    {
        return "EnemiesIcons/enemy_miniicon_" + enemyId.ToString();
    }

    public static string TournamentRankIcon(Tournament.RankType rankType)
    {
        // The enum's numeric value, not its name, is used in the file name.
        return "TournamentRanksIcons/rank_" + ((int)rankType).ToString();
    }

    public static string GuideEnemyIcon(int enemyId)
    {
        return "GuideEnemies/" + enemyId;
    }

    public static string GuideTowerIcon(int level, int branch)
    {
        return "GuideTowers/tower_" + level.ToString() + "_" + branch.ToString();
    }

    public static string GuideUnknown()
    {
        return "guide_unknown";
    }

    internal static string RuneIcon(int id, int star)
    {
        // Star comes before id. For example, id 5 with star 3 gives "RunesIcons/rune_3_5".
        return "RunesIcons/rune_" + star + "_" + id;
    }

    internal static string RuneBg(int star)
    {
        return "RunesIcons/rune_" + star + "_bg";
    }

    internal static string GemIcon(bool isSmall = true)
    {
        if (isSmall)
            return "SpentsIcons/gem_small";
        return "SpentsIcons/gem_large";
    }

    internal static string CrystalIcon(bool isSmall = true)
    {
        if (isSmall)
            return "SpentsIcons/crystal_small";
        return "SpentsIcons/crystal_large";
    }

    internal static string CrystalKeyOpen(bool isSmall = true)
    {
        if (isSmall)
            return "SpentsIcons/crystal_key_open_small";
        return "SpentsIcons/crystal_key_open_large";
    }

    /// <summary>
    /// Casting an int to an enum does not throw, so an index with no named member keeps the number
    /// and its ToString prints digits. For example, an undefined 99 gives "LanguagesIcons/99_99".
    /// </summary>
    internal static string LanguageIcon(int index)
    {
        Language.LanguageType temp = Language.LanguageType.en;
        try
        {
            temp = (Language.LanguageType)index;
        }
        catch 
        {

        }

        return "LanguagesIcons/" + index + "_" + temp.ToString();
    }
}
}
