using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootCreatesTheSaveAndTheNextStartLoadsIt()
    {
        string dir = GameProcess.NewFolder();
        string save = Path.Combine(dir, "default", "save.json");
        using (var game = new GameProcess("Alice", dir))
        {
            game.Send("wait 1");
            string preload = game.Screen();
            Assert.Contains("ProgressSlider", preload);
            Assert.Contains("BuildVersion: \"Build", preload);
            game.WaitForScreen("MainPlayButton");
        }
        Assert.Matches("\"TotalEXP\": 500,", File.ReadAllText(save));

        File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "\"TotalEXP\": 500,", "\"TotalEXP\": 1234,"));
        using (var game = new GameProcess("Alice", dir))
        {
            game.WaitForScreen("MainPlayButton");
        }
        Assert.Contains("\"TotalEXP\": 1234,", File.ReadAllText(save));
    }
}
