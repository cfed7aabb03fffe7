using System.Linq;
using UnityEngine;
using Xunit;

public class DayTests
{
    [Fact]
    public void CustomersComeAreServedPayAndLeave()
    {
        UnityEngine.Random.seed = 3;
        GameManager gm = Play.StartDay(2);
        Assert.InRange(gm.GetTime(), 58f, 63f);
        Assert.Equal(new[] { "Boy", "Girl", "StudentGirl" }, gm.listNPCNormal);
        Bot.Serve(40);
        Assert.True(gm.totalMoney > 0);
        Assert.True(gm.totalHappy > 0);
        Assert.Empty(Engine.Errors);
    }
}
