/// <summary>
/// Holds relative request paths grouped as tournament, player, CSV data and social calls. Callers
/// use each path as given, so an exact spelling match with the server route is required.
/// TournamentGetPlayerRanking alone begins with a slash. Because the members are const, their
/// values are copied into any assembly that uses them, so edits need those assemblies rebuilt.
/// </summary>
public static class GameAPI
{
    /**
	 * TOURNAMENT
	 */
    public const string TEST_TOURNAMENT_CONNECTTION = "tournament/test";

    public const string TournamentGetConfig = "tournament/get-config";
    public const string TournamentGetRanking = "tournament/get-ranking";
    public const string TournamentUpdateRanking = "tournament/update-ranking";
    public const string TournamentBuyEnergy = "tournament/buy-energy";
    public const string TournamentGetUnclaimedRankingReward = "tournament/get-unclaimed-ranking";
	public const string TournamentClaimRankingReward = "tournament/claim-reward";

    public const string TournamentStart = "tournament/start";
    public const string TournamentGetPlayerRanking = "/tournament/get-player-data";

    /**
	 * PLAYER
	 */
    public const string UpdateUserInfo = "player/update-info";

    /**
     * CSV
     */
    public const string CSVUpdateData = "data/update";
    public const string CSVDeleteData = "data/delete";
	public const string CSVForceServerReload = "data/reload";
    public const string CSVGetData = "data/get";
    public const string CSVGetVersion = "data/get-version";

    /**
	 * SOCIAL
	 */
    public const string CommentGetComment = "social/get-comment";
    public const string CommentCreateComment = "social/create-comment";
    public const string CommentLikeComment = "social/like-comment";
}
