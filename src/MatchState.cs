/// <summary>
/// Match states as bit values: HasSymbolAndMatch (3) equals HasSymbol (1) plus HasMatch (2).
/// </summary>
internal enum MatchState {
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = 3
}
