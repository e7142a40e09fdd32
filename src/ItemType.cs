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
    None
}
