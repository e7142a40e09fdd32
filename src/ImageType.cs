public enum ImageType
{
	/// <summary>
	/// None is 0, so it is the default value.
	/// </summary>
	None,
	GemShop,
	PowerItem,
	SaleBundle,
	Language,
	EnemyGuide,
	TowerGuide,
	ImgSecret,
	Gem,
	QuestIcon,
	TournamentElo,
	TournamentRank,
	TournamentEnergy,
	RewardVideo,
	// The language list passes None for its country flags.
	Country = None
}
