using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MeTests
{
    [Fact]
    public void TheDeviceUuidIsKeptBetweenRuns()
    {
        var prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Engine.Start("SplashScene", prefs);
        var uuid = new Me().getUuId();
        Assert.Equal(1, new Me().getIsNotFirstAccess());

        Engine.Start("SplashScene", prefs);
        Assert.Equal(uuid, new Me().getUuId());
    }
}
