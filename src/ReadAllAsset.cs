/// <summary>
/// Serializable wrapper holding a single tower asset set from AssetsDatabase.
/// </summary>
[System.Serializable]
public struct ReadAllAsset
{
	public AssetsDatabase.TowersAssets tower;

}
