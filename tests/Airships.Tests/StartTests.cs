/*
 * Starts the real game for one frame, which loads its assets, and checks the back buffer is 800 by
 * 600.
 */
using Airships_;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsEveryAssetAndRunsOneFrame()
    {
        using var game = new Game1();
        game.RunOneFrame();
        Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        Assert.Equal(600, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
    }
}
