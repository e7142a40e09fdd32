using System;
using System.IO;
using Data;
using LocalData;
using UnityEngine;
using Xunit;

public class StartTests
{
    // Runs frames of a fresh base scene until the world map has opened.
    static void Start(string saveFolder)
    {
        Host.Reset();
        BaseScene.Create(saveFolder);
        for (int i = 0; i < 900 && !BaseScene.ReachedWorldMap; i++)
        {
            BaseScene.Step();
        }
        Assert.True(BaseScene.ReachedWorldMap);
    }

    [Fact]
    public void StartReachesTheWorldMapAndASecondStartFindsTheSave()
    {
        string saveFolder = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        try
        {
            Start(saveFolder);
            Assert.Equal(5, BaseData.Instance.GetAllLocalData<BaseHeroData>(LocalDataType.Hero).Count);
            Assert.Equal(5, BaseData.Instance.map_data.Count);
            Assert.NotEmpty(BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer));
            Assert.NotEmpty(BaseUser.Instance.InfoData.Maps);
            Money money = BaseUser.Instance.MoneyData;
            float gems = money.Gem + 77;
            money.Gem = gems;
            money.SaveData();

            Start(saveFolder);
            Assert.Equal(gems, BaseUser.Instance.MoneyData.Gem);
        }
        finally
        {
            Host.Reset();
            Directory.Delete(saveFolder, true);
        }
    }
}
