using Xunit;

/// <summary>
/// The battle core's rules. The turn, critical-rate, guard and dead-target tests that run a turn of
/// OfflineBattleController wait in BattleTests.pending until G and the stage task are in the build.
/// </summary>
public class BattleTests
{
    /// <summary>Fire (1) is weak against tree (3) and strong against water (2); light (4) and dark (5)
    /// are weak to each other; no element is never weak.</summary>
    [Fact]
    public void ElementWeakness_FollowsTheElementCycle()
    {
        Assert.True(Damage.Element.IsWeak(1, 3));
        Assert.True(Damage.Element.IsWeak(2, 1));
        Assert.True(Damage.Element.IsWeak(3, 2));
        Assert.True(Damage.Element.IsWeak(4, 5));
        Assert.True(Damage.Element.IsWeak(5, 4));
        Assert.False(Damage.Element.IsWeak(1, 2));
        Assert.False(Damage.Element.IsWeak(0, 3));
        Assert.True(Damage.Element.IsStrong(1, 2));
        Assert.False(Damage.Element.IsStrong(1, 3));
    }
}
