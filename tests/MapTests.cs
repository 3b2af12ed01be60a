/*
 * Boot and map tests, each on a fresh temporary data folder, so a save carries over only where a
 * test restarts on the same folder. Screens starts the host, runs a script and splits the reply at
 * each echoed show. At pulls an object's screen position from that text, both for taps and for
 * comparing camera positions. Some tests also read or set the game's statics
 * (MapController.levelNumber, PlayerInfoManager.ins) between runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using Xunit;
using static HostPlay;

// The logo and the map, played through the host's commands from the game's start, on a fresh data folder.
public class MapTests
{
    /// <summary>
    /// Each call gives a new, unique path, which Host.Start takes as the data folder.
    /// </summary>
    static string NewFolder() => Path.Combine(Path.GetTempPath(), "map-test-" + Guid.NewGuid().ToString("N"));

    static string[] Screens(string folder, string commands)
    {
        Host.Start(folder);
        // Element 0 is the text before the first show, so element k is the k-th screen.
        return Host.Run(commands).Split("> show");
    }

    // The screen pixel "x y" of the object.
    static string At(string screen, string name) => Regex.Replace(Regex.Match(screen, Regex.Escape(name) + @" \(-?\d+, -?\d+\)").Value, @".*\((.*), (.*)\)", "$1 $2");

    [Fact]
    public void BootPlaysTheLogoLoadsTheMapThenTheLogoCanvasGoes()
    {
        // Screens are taken 1.2 s, 3 s and 7 s after boot.
        var s = Screens(NewFolder(), "wait 1.2\nshow\nwait 1.8\nshow\nwait 4\nshow");
        Assert.Contains("track0=HairLoop_track(loop)", Line(s[1], "Logo"));
        // The map is not built yet while the logo loops.
        Assert.DoesNotContain("Vase1-1", s[1]);
        Assert.Contains("track0=Outro", Line(s[2], "Logo"));
        Assert.Contains("triggers=[Map]", Line(s[2], "Canvas"));
        Assert.Contains("Vase1-1", s[2]);
        Assert.DoesNotContain("Logo", s[3]);
        Assert.Contains("Vase1-1", s[3]);
    }

    [Fact]
    public void MapShowsTheFirstVaseOpenGlidesToItStopsOnATapAndPansOnADrag()
    {
        // s[1] and s[2] catch the camera gliding; after StopCamera, s[3] and s[4] must match, and
        // a downward drag then moves the map.
        var s = Screens(NewFolder(), "wait 3\nshow Map\nwait 0.5\nshow Map\n" + PastWelcomeLate +
            StopCamera + "show Map\nwait 1\nshow Map\ndrag 500 1000 500 1600\nwait 2\nshow Map");
        Assert.Contains("Passed", VaseLines(s[4], 1));
        Assert.Contains("box | ", VaseLines(s[4], 1));
        Assert.Contains("Locked", VaseLines(s[4], 2));
        Assert.Contains("box enabled=false", VaseLines(s[4], 2));
        // The map moved between 3 s and 3.5 s: the glide.
        Assert.NotEqual(At(s[1], "Map"), At(s[2], "Map"));
        Assert.Equal(At(s[3], "Map"), At(s[4], "Map"));
        // The second number of At's "x y" is the Map object's pixel y.
        int y(string screen) => int.Parse(At(screen, "Map").Split(' ')[1]);
        Assert.True(y(s[5]) > y(s[4]) + 100, "the map follows the finger up");
    }

    [Fact]
    public void TappingAnOpenVaseLoadsItsLevelAndALockedOneDoesNothing()
    {
        var s = Screens(NewFolder(), PastWelcomeLate + StopCamera + "show Map");
        // Reset so the test can see whether a tap set a level.
        MapController.levelNumber = 0;
        // Vase 2 is locked on a fresh save, so the scene stays _MainMap and levelNumber stays 0.
        Host.Run($"tap {At(s[1], "Vase1-2")}\nwait 2.5");
        Assert.Equal("_MainMap", SceneManager.GetActiveScene().name);
        Assert.Equal(0, MapController.levelNumber);
        Host.Run($"tap {At(s[1], "Vase1-1")}\nwait 2.5");
        Assert.Equal(1, MapController.levelNumber);
        Assert.Equal("Gameboard", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MusicAndSoundButtonsMuteSwapIconsAndAreKeptAfterARestart()
    {
        string folder = NewFolder();
        // The first settings press shows no panel; after OpenPopUpGnoodi and a wait it opens, the
        // music button mutes music, and quit ends the session on this folder.
        var s = Screens(folder, "wait 5.5\npress UIMapController.ClickedOnSetingsButton true\nshow panelSettings\n" +
            "press UIMapController.OpenPopUpGnoodi false\nwait 1.5\npress UIMapController.ClickedOnSetingsButton true\n" +
            "press UIMapController.MusicButton\nshow panelSettings\nshow musicSource\nquit");
        Assert.Contains("(no active panelSettings)", s[1]);
        Assert.Contains("musicIcon", s[2]);
        Assert.DoesNotContain("soundIcon", s[2]);
        Assert.Contains(" mute", s[3]);
        // Starting again on the same folder checks that the mute was kept.
        s = Screens(folder, "wait 3\npress UIMapController.ClickedOnSetingsButton true\nshow panelSettings\nshow SoundManager");
        Assert.Contains("musicIcon", s[1]);
        Assert.DoesNotContain("soundIcon", s[1]);
        Assert.Contains(" mute", Line(s[2], "musicSource"));
        // Only music was muted, so sound effects stay on.
        Assert.DoesNotContain(" mute", Line(s[2], "soundEffectSource"));
    }

    [Fact]
    public void ARestartShowsTheSavedProgress()
    {
        string folder = NewFolder();
        // One run first, so PlayerInfoManager.ins exists for this folder before it is changed
        // directly.
        Screens(folder, "wait 3");
        // A two-star win of level 1, recorded and saved as the board's win does.
        PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(1, 1, 2);
        // Two hearts are spent from five, so the restart shows 3.
        PlayerInfoManager.ins.UpdateHeart(-2);
        PlayerInfoManager.ins.SaveLocalFile();
        var s = Screens(folder, "wait 3\nshow Map\nshow UpperUI");
        // Vase 1 shows its two stars instead of Passed, vase 2 is the open one, and vase 3 stays
        // locked.
        Assert.Contains("Star2", VaseLines(s[1], 1));
        Assert.DoesNotContain("Passed", VaseLines(s[1], 1));
        Assert.Contains("Passed", VaseLines(s[1], 2));
        Assert.Contains("box | ", VaseLines(s[1], 2));
        Assert.Contains("box enabled=false", VaseLines(s[1], 3));
        Assert.Contains("text=\"3\"", Line(s[2], "heartText"));
    }
}
