using FMODUnity;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void MainMenuStartsTheMenuMusic()
    {
        TestHost.Load("MainMenu");
        Assert.Contains(RuntimeManager.Playing, e => e.Path == SoundConfiguration.MenuMusic && e.IsPlaying);
    }
}
