/// <summary>
/// Kinds of badge, one per feature, with None as the last member.
/// </summary>
public enum BadgeType
{
	HeroSkill,
	HeroRoom,
	Quest,
	Shop,
	Upgrade,
	Encyclopedia,
	Facebook,
	DailyGift,
	TournamentSeason,
	TournamentReward,
	AdsRewardVideo,
	Rune,
	None,
}
