// The jobs of the menu, the collect game and the lander, through the example's own scenes.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Helpers for the test classes, which all drive the example through Program and Host in one
/// process.
/// </summary>
public abstract class Scenes
{
    /// <summary>
    /// Builds a path to a .wav under the mics folder next to the test binaries; the menu tests then
    /// look up each label by this same base name, such as "loud".
    /// </summary>
    protected static string Mic(string name) => Path.Combine(AppContext.BaseDirectory, "mics", name + ".wav");
    /// <summary>
    /// First throws InvalidOperationException when no object has the name, so a missing object
    /// fails the test at the lookup.
    /// </summary>
    protected static GameObject Find(string name) => Host.Objects.First(o => o.name == name);

    /// <summary>
    /// Runs count frames one after another; zero or a negative count runs none.
    /// </summary>
    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    /// <summary>Starts at the menu, lets the microphones calibrate, saves, then clicks the button that opens a level.</summary>
    protected static void Open(string button, params string[] microphones)
    {
        Program.Start(microphones);
        // Sixty frames give the microphones time to calibrate before Save stores the result and
        // the level button is clicked.
        Frames(60);
        Program.Click("Save");
        Program.Click(button);
    }
}

public class MenuTests : Scenes
{
    [Fact]
    public void LabelsShowLevelsSaveCalibratesAndPlayKeepsTheMics()
    {
        Program.Start(Mic("loud"), Mic("silent"));
        Frames(60);
        // The label reads "name [n] (m)": a loud mic must show a positive whole number in the
        // brackets and a value starting with a nonzero digit in the parentheses.
        Assert.Matches(@"^loud \[[1-9]\d*\] \([1-9]", Find("loud").GetComponent<Text>().text);
        Assert.Equal("silent [0] (0)", Find("silent").GetComponent<Text>().text);

        Program.Click("Save");
        var mics = GameObject.FindWithTag("Mics").GetComponent<MicInitializer>();
        // InRange includes both bounds, so any average from 0.001 to 120 passes for the loud mic.
        Assert.InRange(mics.AveragedVolume(0), 0.001f, 120f);
        Assert.Equal(0f, mics.AveragedVolume(1));

        Program.Click("Play");
        Assert.Equal("Game", Host.SceneName);
        // Same checks identity: the calibrated Mics object itself must survive the switch to the
        // Game scene.
        Assert.Same(mics.gameObject, GameObject.FindWithTag("Mics"));
    }

    [Fact]
    public void AMicrophoneThatFailsToStartReadsSilenceAndTheOthersStillWork()
    {
        // Runs the menu on another task and waits at most ten seconds, so a microphone whose start
        // blocks fails this test instead of stalling the run.
        var menu = Task.Run(() => { Program.Start(Mic("unplugged"), Mic("loud")); Frames(60); });
        Assert.True(menu.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal("unplugged [0] (0)", Find("unplugged").GetComponent<Text>().text);
        Assert.Matches(@"^loud \[[1-9]", Find("loud").GetComponent<Text>().text);
    }

    [Fact]
    public void WithoutMicrophonesNoLabelIsMadeAndTheVolumeIsZero()
    {
        Program.Start();
        Frames(10);
        Assert.Empty(GameObject.FindWithTag("Canvas").transform.GetComponentsInChildren<Text>());
        Assert.Equal(0f, GameObject.FindWithTag("Mics").GetComponent<MicInitializer>().AveragedVolume(0));
    }
}

public class GameTests : Scenes
{
    [Fact]
    public void VoiceLiftsTheCraftAndAScorePast1500EndsTheGame()
    {
        // The scores are static and outlive each test, so they are reset before the level opens.
        score_globals.p1score = score_globals.p2score = score_globals.p3score = score_globals.p4score = 0;
        Open("Play", Mic("loud"), Mic("silent"));
        Frames(60);
        GameObject player1 = Find("player1"), player2 = Find("player2");
        Assert.True(player1.transform.position.y > -4);
        Assert.True(player1.transform.GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
        // The third argument rounds both values to three decimals: the player with the silent mic
        // must stay at -4.5.
        Assert.Equal(-4.5f, player2.transform.position.y, 3);
        Assert.False(player2.transform.GetComponentsInChildren<ParticleSystem>()[0].isPlaying);

        // A score of exactly 1500 must not end the game; one point more must, and the win screen
        // shown is the one for that player.
        score_globals.p1score = 1500;
        Frames(1);
        Assert.Equal(0, score_globals.endgameflag);
        Assert.False(Find("buttongroup").activeInHierarchy);
        score_globals.p2score = 1501;
        Frames(1);
        Assert.Equal(1, score_globals.endgameflag);
        Assert.True(Find("winscreen2").GetComponent<Renderer>().enabled);
        Assert.False(Find("winscreen1").GetComponent<Renderer>().enabled);
        Assert.True(Find("buttongroup").activeInHierarchy);

        Program.Command("key R");
        Frames(1);
        Assert.Equal(0, score_globals.endgameflag);
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { score_globals.p1score, score_globals.p2score, score_globals.p3score, score_globals.p4score });
        Assert.False(Find("blacker").GetComponent<Renderer>().enabled);

        // After 300 frames the collectable is expected to move to the left from one frame to the
        // next.
        Frames(300);
        var collectable = Find("collectable");
        float x = collectable.transform.position.x;
        Frames(1);
        Assert.True(collectable.transform.position.x < x);
    }

    [Fact]
    public void EscapeGoesBackToTheMenuWhereOnlyItsNewMicsStay()
    {
        Open("Play", Mic("loud"));
        var calibrated = GameObject.FindWithTag("Mics");
        // Set before Escape so that the text checked after Play shows whether the score was reset
        // on the way through the menu.
        score_globals.p1score = 700;
        Program.Command("key Escape");
        Assert.Equal("Menu", Host.SceneName);
        var mics = GameObject.FindGameObjectsWithTag("Mics");
        Assert.Single(mics);
        Assert.NotSame(calibrated, mics[0]);

        Program.Click("Play");
        Frames(1);
        // The expected text ends with a space.
        Assert.Equal("P1: 0 / 1500 ", Find("p1textscore").GetComponent<Text>().text);
    }
}

public class LanderTests : Scenes
{
    [Theory]
    [InlineData("Landing", true)]
    [InlineData("Untagged", false)]
    public void SilenceLandsTheShuttleAndOnlyLandingGroundCountsForTheWin(string groundTag, bool wins)
    {
        Open("Lander", Mic("silent"));
        Find("pad").tag = groundTag;
        var shuttle = Find("shuttle");
        Frames(90);
        // Two legs count only when the ground carries the Landing tag; any other tag leaves the
        // count at zero.
        Assert.Equal(wins ? 2 : 0, shuttle.GetComponent<ShuttleLanding>().m_numberOfLegsHit);
        Assert.True(shuttle.GetComponent<Animator>().bools["IsLanding"]);
        Assert.False(Find("win").GetComponent<AudioSource>().isPlaying);

        // At 90 frames the win sound is still silent; it must start within the next 60 frames, and
        // the shuttle fades to alpha 0 only on a win.
        Frames(60);
        Assert.Equal(wins, Find("win").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(wins ? "Win" : null, Find("winanimation").GetComponent<Animator>().trigger);
        Assert.Equal(wins ? 0 : 1, shuttle.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void LoudVoiceFliesIntoTheCeilingExplodesAndTheLevelStartsAgain()
    {
        Open("Lander", Mic("loud"));
        var shuttle = Find("shuttle");
        var explosion = Find("explosion");
        // Polls up to 300 frames for the explosion trigger rather than fixing the exact frame of
        // the crash.
        for (int i = 0; i < 300 && explosion.GetComponent<Animator>().trigger == null; i++) Host.Frame();
        Assert.True(shuttle.transform.position.y > 4);
        Assert.True(explosion.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, shuttle.GetComponent<Renderer>().material.color.a);

        // Sixty-one frames after the explosion the level reloads, giving a new shuttle object.
        Frames(61);
        Assert.Equal("MoonLander", Host.SceneName);
        Assert.NotSame(shuttle, Find("shuttle"));
    }
}
