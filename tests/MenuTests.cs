using Xunit;

public class MenuTests
{
    [Fact]
    public void StartOpensTheMainMenu()
    {
        string shown = Game.Start();
        Assert.StartsWith("scene 0", shown);
        Assert.Contains("PlayB", shown);
        Assert.Contains("LevelSelController", shown);
        Assert.Contains("gui label: GP.1.0.5.(1)", shown);
    }
}
