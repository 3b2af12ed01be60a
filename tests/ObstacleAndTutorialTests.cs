/*
 * Obstacle and tutorial tests on single levels of map 1, each test in its own temporary folder.
 * Level reaches vase n by starting the host, going to the map, writing a save with the earlier
 * vases won, and restarting so that save loads. Most tests then clear the board and set pieces
 * with Put, so a move gives a known outcome. Move taps a piece and a target, waits and returns the
 * screen. PlainMove uses it to spend a turn without a line, which is how tree and mushroom spawn
 * counts are driven.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostPlay;

// Obstacles, each in its level of map 1, and tutorials, played with taps. A later level is opened by a save written by
// PlayerInfoManager's SaveLocalFile with the levels before it won; some boards get their zoonies put as BoardRulesTests does.
public class ObstacleAndTutorialTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder and no save
    /// reaches another test.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "obstacle-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read on each use, so it is the controller of whatever level is running.
    /// </summary>
    static LevelController Lc => LevelController.ins;

    // Vase n started from the map (its tutorial closed when asked); returns the screen.
    string Level(int n, bool closeTutorial = true)
    {
        Host.Start(folder);
        // Vase 1 is open on a fresh save; a later vase needs the earlier ones won, and the restart
        // loads that save.
        if (n > 1)
        {
            Host.Run(ToMap);
            WonBefore(n);
            Host.Start(folder);
        }
        // With closeTutorial, Play is run; without it, StartQuest and a wait are run and the
        // tutorial stays open.
        return OpenVase(n, "wait 3\n" + (closeTutorial ? Play : StartQuest + "wait 2\n") + "show\n");
    }

    /// <summary>
    /// Counts lines of the last screen that begin with the name (a regex) followed by " (", one per
    /// object.
    /// </summary>
    static int Count(string screen, string name) => Regex.Matches(Last(screen), $@"(?m)^{name} \(").Count;
    static string Move((int x, int y) from, (int x, int y) to, double wait = 4) => Host.Run(Tap(from) + Tap(to) + $"wait {wait}\nshow\n");
    /// <summary>
    /// Without dx and dy, the colours are put along a row.
    /// </summary>
    static void Put(string colours, int x, int y, int dx = 1, int dy = 0) => HostPlay.Put(Lc, colours, x, y, dx, dy);

    // A move of a free zoony one cell (inside the ring) that makes no line; the last such zoony first.
    static string PlainMove(string screen)
    {
        var b = Board(screen);
        // Only uppercase cells, the free zoonies, are tried, highest key first; the first one-step
        // move that forms no line is played.
        var m = OneStepMoves(b, b.Keys.OrderByDescending(k => k).Where(z => char.IsUpper(b[z]))).First(p => !Lines(b, p.z, p.e));
        return Move(m.z, m.e);
    }

    [Fact]
    public void AMatchBesideWallsCracksPlainBreaksCrackedButNotStone()
    {
        Level(4);
        Clear(Lc); Put("AA", 2, 5, 0, 1); Put("A", 5, 1);
        string s = Move((5, 1), (2, 7));                      // a column of A beside a plain and a cracked wall
        // (2, 4) was plain and now shows the cracked sprite, and the cracked wall at (2, 7) is
        // gone.
        Assert.Contains("sprite=wallHorCrack", At(s, (2, 4)));
        Assert.StartsWith("WallCrackHorizontal", At(s, (2, 4)));
        Assert.DoesNotContain("Wall", At(s, (2, 7)));

        Clear(Lc); Put("BB", 1, 5); Put("B", 3, 4);
        s = Move((3, 4), (3, 5));
        // The matched row is cleared: the stone wall at (1, 5) stays, the wall at (2, 4) breaks
        // and (4, 5) now shows cracked.
        Assert.Equal("", At(s, (2, 5)));
        Assert.Contains("WallStoneHorizontal", At(s, (1, 5)));
        Assert.DoesNotContain("Wall", At(s, (2, 4)));
        Assert.Matches("^WallCrackVertical .*sprite=wallVerCrack", At(s, (4, 5)));
    }

    [Fact]
    public void ATreeCannotBeWalkedOntoStaysAndOneGrowsEveryNineZoonies()
    {
        Level(5);
        // A zoony is put at (2, 4) only if the cell is empty, so the tap has a piece to select.
        if (Lc._model._map[2, 4] == null) Put("A", 2, 4);
        string s = Host.Run(Tap((2, 4)) + Tap((3, 4)) + "wait 1\nshow\n");
        // The piece stays selected instead of entering the tree at (3, 4); the level starts with
        // two trees.
        Assert.Contains("track0=select", At(s, (2, 4)));
        Assert.StartsWith("ImmovableTree", At(s, (3, 4)));
        Assert.Equal(2, Count(s, "ImmovableTree"));
        for (int i = 0; i < 10; i++) s = PlainMove(s);      // one zoony a move
        // The ten moves pass the nine-zoony mark once, so one tree is added at (4, 4).
        Assert.Equal(3, Count(s, "ImmovableTree"));
        Assert.StartsWith("ImmovableTree", At(s, (4, 4)));
    }

    [Fact]
    public void ACrystalBreaksAfterTwoHitsEachHitCountingASubCrystal()
    {
        string s = Level(6);
        // At the start the texts read 3 crystals and 4 sub-crystals.
        Assert.Equal("3", Text(s, "crystalCountText"));
        Assert.Equal("4", Text(s, "countOfSubCrystalText"));
        for (int hit = 1; hit <= 2; hit++)
        {
            Clear(Lc); Put("AA", 1, 2); Put("A", 3, 1);
            s = Move((3, 1), (3, 2));                          // a row under the crystal at (2, 3)
            // The crystal survives the first hit and is gone after the second; the crystal count
            // falls only then, while the sub-crystal count falls on every hit.
            Assert.Equal(hit == 1, At(s, (2, 3)).StartsWith("RemovableCrystal"));
            Assert.Equal(hit == 1 ? "3" : "2", Text(s, "crystalCountText"));
            Assert.Equal((4 - hit).ToString(), Text(s, "countOfSubCrystalText"));
        }
    }

    [Fact]
    public void AMushroomBreaksAtOnceBesideAMatchCannotBeWalkedOntoAndOneComesEverySixZoonies()
    {
        Level(7);
        Clear(Lc); Put("AA", 1, 3); Put("A", 3, 4);
        string s = Move((3, 4), (3, 3));
        // The mushroom at (2, 2) beside the line breaks at once, leaving two.
        Assert.Equal("", At(s, (2, 2)));
        Assert.Equal(2, Count(s, "Removable(BlueMushroom)?"));
        Put("B", 4, 5);
        s = Host.Run(Tap((4, 5)) + Tap((5, 5)) + "wait 1\nshow\n");
        Assert.Contains("track0=select", At(s, (4, 5)));
        Assert.StartsWith("RemovableBlueMushroom", At(s, (5, 5)));
        for (int i = 0; i < 3; i++) s = PlainMove(s);       // three zoonies a move
        // Nine new zoonies pass the every-six mark once, taking the count from two to three.
        Assert.Equal(3, Count(s, @"Removable\w*"));
    }

    [Fact]
    public void AGrowingMushroomTrapsAZoonyBesideItEveryTwoMovesAndOneComesEveryEightZoonies()
    {
        Level(8, false);
        Clear(Lc); Put("A", 2, 1); Put("BC", 5, 7);
        // Two plain moves, so the growing mushroom traps a zoony beside it.
        string s = PlainMove(PlainMove(Host.Run("show\n")));
        // Single fails unless exactly one of the two cells holds a trapped zoony.
        var trapped = new[] { (2, 1), (1, 2) }.Single(c => At(s, c).Contains("MushroomGrowing") && At(s, c).Contains("Zoony"));
        // The first empty cell, scanning x from 1 to 6 and, for each x, y from 1 to 8.
        var free = (from x in Enumerable.Range(1, 6) from y in Enumerable.Range(1, 8) where At(s, (x, y)) == "" select (x, y)).First();
        string tapped = Host.Run(Tap(trapped) + Tap(free) + "wait 1\nshow\n");
        // The trapped zoony takes no selection and does not move to the free cell.
        Assert.Matches("^(?=.*MushroomGrowing)(?=.*Zoony)(?!.*track0=select)", At(tapped, trapped));
        Assert.Equal("", At(tapped, free));
        Assert.Equal(3, Count(PlainMove(tapped), "MushroomGrowing"));
    }

    [Fact]
    public void ASleepingZoonyCannotBeMovedAnAwakeOneCan()
    {
        Level(10);
        Clear(Lc); Put("A", 1, 1);
        string s = Host.Run(Tap((2, 2)) + Tap((2, 3)) + "wait 1\nshow\n");
        // The sleeper at (2, 2) stays put and asleep, while the awake zoony at (1, 1) moves after
        // a one-second wait.
        Assert.Matches("^SleepingZoonyA .*track0=sleep", At(s, (2, 2)));
        Assert.Equal("", At(s, (2, 3)));
        Assert.StartsWith("ZoonyA", At(Move((1, 1), (1, 2), 1), (1, 2)));
    }

    [Fact]
    public void ABoardFilledUpLosesTheLevel()
    {
        Level(12, false);
        Clear(Lc);
        // Fills each empty cell of the 8 by 10 board except (0, 0) with colours cycling by (x +
        // 3y) mod 6, so no three neighbours in a row, column or diagonal share a colour; e.g. down
        // a column the colours only alternate between two.
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 10; y++)
                if ((x, y) != (0, 0) && Lc._model._map[x, y] == null) Put("ABCDEF"[(x + 3 * y) % 6].ToString(), x, y);
        string s = Move((1, 0), (0, 0), 5);
        Assert.True(Has(s, "boardFilled"));
        Assert.True(Has(s, "LosePanel"));
    }

    [Fact]
    public void ATutorialLevelShowsItsTutorialWithItsHooksUntilClosedALevelWithoutStartsAtOnce()
    {
        // The first board cell; while the tutorial is up, tapping it must not select it.
        var z = Board(Level(1, false)).First().Key;
        // The power button, the pause animator, a tap and both hook buttons are pressed while the
        // tutorial is open.
        string s = Host.Run("press LevelLauncher.PowerUIClicked\npress UI_Manager_script.EnableBoolAnimator PausePopup\n" + Tap(z) +
            "press TutorialEvents.BigHook\npress HookButtonTutorial.SmallHook\nshow\n");
        Assert.Contains("state=Tut_Match", Line(s, "contentAnimator"));
        Assert.True(Has(s, "bigHoohButton") && Has(s, "smallHookButton"));
        Assert.False(Has(s, "initialUI") || Has(s, "pauseMenu"));    // the quest and pause menus wait for the tutorial
        Assert.DoesNotContain("track0=select", At(s, z));
        // After the tutorial is closed, the same tap selects the piece.
        s = Host.Run("press TutorialManager.Tut_MakeInactive\nwait 4\n" + Tap(z) + "show\n");
        Assert.False(Has(s, "tutorialObject"));
        Assert.Contains("track0=select", At(s, z));

        // Level 8 has no tutorial, so a piece can be selected straight after the start.
        s = Level(8, false);
        Assert.False(Has(s, "tutorialObject"));
        z = Board(s).First(c => char.IsUpper(c.Value)).Key;
        Assert.Contains("track0=select", At(Host.Run(Tap(z) + "show\n"), z));
    }
}
