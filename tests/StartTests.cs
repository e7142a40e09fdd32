/*
 * Checks that a fresh install starts to the world map with its data loaded, and that saved gems
 * survive a restart.
 */
using Data;
using LocalData;
using Xunit;

public class StartTests : World
{
    // Runs frames of a fresh base scene until the world map has opened.
    void Start()
    {
        BaseScene.Create(dataDir);
        // The 900-frame cap makes a start that never reaches the map fail the assert below instead
        // of hanging.
        for (int i = 0; i < 900 && !BaseScene.ReachedWorldMap; i++)
        {
            BaseScene.Step();
        }
        Assert.True(BaseScene.ReachedWorldMap);
    }

    [Fact]
    public void StartReachesTheWorldMapAndASecondStartFindsTheSave()
    {
        Start();
        Assert.Equal(5, BaseData.Instance.GetAllLocalData<BaseHeroData>(LocalDataType.Hero).Count);
        Assert.Equal(5, BaseData.Instance.map_data.Count);
        Assert.NotEmpty(BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer));
        Assert.NotEmpty(BaseUser.Instance.InfoData.Maps);
        Money money = BaseUser.Instance.MoneyData;
        float gems = money.Gem + 77;
        money.Gem = gems;
        money.SaveData();

        // Only the save folder outlives NewProcess, so the gems checked next must come from disk.
        NewProcess();
        Start();
        Assert.Equal(gems, BaseUser.Instance.MoneyData.Gem);
    }
}
