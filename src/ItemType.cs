public enum ItemType
{
	Gem,
	Power,
	SaleBundle,
	UnlockHero,
	UpLevelHero,
	Enemy,
	Tower,
	Hero,
	Quest,
	Crystal,
	TournamentElo,
	HeroSkin,
	Rune,
	TournamentEnergy,
	RewardVideo,
	UnlockMap,
	UnlockMapTo,
    RuneKeyOpen,
    /// <summary>
    /// None is last and not 0, so a zero-initialized ItemType reads as Gem.
    /// </summary>
    None,
    // Other names the code uses for the members above (same numbers, as tables and saves store them).
    Item = Power,
    PowerItem = Power,
    HeroUnlock = Hero,
    HeroUnLock = UnlockHero,
    HeroUpLevel = UpLevelHero,
    MapStar = UnlockMap,
    StarAllMap = UnlockMapTo,
    RuneKey = RuneKeyOpen,
    GEAR_NOMAL = None
}
