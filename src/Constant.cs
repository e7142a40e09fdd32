using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Constants read as Constant.X (or bare, with using static Constant); SceneName, ImagePath, PrefabPath and Tag are
/// its parts, in their own files.
/// </summary>
public static partial class Constant
{
    /// <summary>
    /// ItemType values, as ints: GoToShop takes Gem as the gem tab, and Exp books a hero's level-up.
    /// </summary>
    public static class CurrencyType
    {
        public const int Gem = (int)ItemType.Gem;
        public const int Exp = (int)ItemType.UpLevelHero;
    }

    /// <summary>
    /// The languages offered, keyed by LanguageType name; the language popup hands back the chosen value.
    /// </summary>
    public static readonly Dictionary<string, string> LanguageCountryCodes =
        Enum.GetNames(typeof(Language.LanguageType)).ToDictionary(n => n, n => n);
}
