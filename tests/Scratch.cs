using Xunit;
using Xunit.Abstractions;
public class Scratch
{
    readonly ITestOutputHelper o;
    public Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Debug()
    {
        using var game = new Game();
        object audio = game.Static("AudioManager", "instance");
        o.WriteLine("audio " + (audio == null));
        dynamic a = audio;
        o.WriteLine("ms " + (a.musicSource == null));
        o.WriteLine("clip " + (a.musicSource.clip == null));
        o.WriteLine(game.Log);
    }
}
