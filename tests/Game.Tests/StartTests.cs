using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ConfigTablesHoldTheIdsTheGameLooksUp()
    {
        Assert.Equal(75, ReadConfigTable.WeaponInfoDict.Count);
        Assert.True(ReadConfigTable.GameLevelInfoDict.ContainsKey(8100));
    }
}
