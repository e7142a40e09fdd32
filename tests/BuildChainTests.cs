using Xunit;

public class BuildChainTests
{
    [Fact]
    public void PrefabPathOrdersIdLevelBranch()
    {
        Assert.Equal("Towers/tower_2_3_1", new PrefabPath().Tower(2, 3, 1));
    }
}
