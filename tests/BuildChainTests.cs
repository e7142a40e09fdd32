using Xunit;

public class BuildChainTests
{
    [Fact]
    public void PrefabPathOrdersIdLevelBranch()
    {
        Assert.Equal("Towers/tower_2_3_1", Constant.PrefabPath.Tower(2, 3, 1));
    }
}
