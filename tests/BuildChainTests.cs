/*
 * Gives the countdown label two seconds, then advances frames of a tenth of a second, and checks
 * its text at two, at one and after zero.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildChainTests : World
{
    [Fact]
    public void CountdownLabelTicksDownOncePerSecondAndStopsAtZero()
    {
        var label = new GameObject("time").AddComponent<TimeRemainUI>();
        label.TimeLb = label.gameObject.AddComponent<Text>();

        label.SetTimeRemain(2);
        Host.Step(0.1f);
        Assert.Equal("00:00:02", label.TimeLb.text);
        Host.Run(11, 0.1f);
        Assert.Equal("00:00:01", label.TimeLb.text);
        // This runs well past the remaining time, so the label has to stay at zero and not go
        // negative.
        Host.Run(30, 0.1f);
        Assert.Equal("00:00:00", label.TimeLb.text);
    }
}
