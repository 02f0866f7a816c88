/*
 * Checks that the on-screen timer counts scaled game time.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class TimerTests
{
    [Fact]
    public void ShowsScaledTimeAsMinutesAndSeconds()
    {
        TextMeshProUGUI text = null;
        Start(() => text = Go("Timer").Add<TextMeshProUGUI>().gameObject.Add<Timer>().GetComponent<TextMeshProUGUI>());
        // 250 steps of 0.5 s make 125 s, shown as 02 minutes 05.00 seconds; with timeScale 0,
        // another step adds nothing.
        for (int i = 0; i < 250; i++) Engine.Step(0.5f);
        Assert.Equal("TIME - 02 : 05.00", text.text);
        Time.timeScale = 0;
        Engine.Step(0.5f);
        Assert.Equal("TIME - 02 : 05.00", text.text);
    }
}
