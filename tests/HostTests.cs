using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void TheReadmeScriptPlaysTheTutorialDayAndASecondRunContinuesTheGame()
    {
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        StringWriter output = new StringWriter();
        GameHost.Start(prefs, output);
        GameHost.Run(new StringReader(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scripts", "day1.txt"))));
        string text = output.ToString();
        Assert.Contains("ResultScore: 518", text);
        Assert.Contains(Application.OpenedUrls, url => url.StartsWith("https://twitter.com/share?text=Yes!%20I%20just%20scored%20518"));
        Assert.EndsWith("Stage: 2\n  Score: 0\n  FirstMeetText: A student looking for her textbooks.\n  MoreWeek: More weeks coming soon!\n", text.Replace("\r", ""));

        output = new StringWriter();
        GameHost.Start(prefs, output);
        GameHost.Run(new StringReader("wait 2\npress ButtonStart\nwait 3\nshow\nquit\nshow\n"));
        Assert.Contains("Money: 648\n  Hearts: 35", output.ToString().Replace("\r", ""));
        Assert.DoesNotContain("> show\n> show", output.ToString());
        Assert.Equal(2, PlayerPrefs.GetInt("RunCount"));
        File.Delete(prefs);
    }
}
