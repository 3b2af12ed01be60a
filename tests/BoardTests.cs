/*
 * Drives the whole game through Host with text command scripts (taps, presses, waits, sets) and
 * asserts on the text dump that a trailing show prints. Each test boots on its own data folder, so
 * a second Boot in the same test reads back what the first run saved; stars, mana, hearts and mute
 * settings are checked that way. Moves are chosen from the dumped board: Move takes the first step
 * that does or does not make a line, and PlayOut repeats that until a result panel shows. Some
 * tests reach into LevelController.ins to clear the board and place zoonies before tapping them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostPlay;

// The Gameboard, played as a player plays it: boot, the map, a vase tap, then the board's buttons and taps.
public class BoardTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own fresh folder and its
    /// saved prefs never reach another test.
    /// </summary>
    string folder = Path.Combine(Path.GetTempPath(), "board-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// With an empty command string this only dumps the current state, which is how the helpers
    /// read the board between moves.
    /// </summary>
    static string Show(string commands) => Host.Run(commands + "show\n");

    // Boots the game (again) on this test's data folder and shows the map.
    string Boot() { Host.Start(folder); return Show(ToMap); }

    // Vase n tapped on the map screen and the Gameboard loaded.
    string Vase(string mapScreen, int n) => Show(TapVase(mapScreen, n) + "wait 3\n");

    // A zoony moved one free cell (inside the ring of the 8 x 10 board) that makes a line (match) or not.
    static string Move(Dictionary<(int x, int y), char> b, bool match) =>
        OneStepMoves(b, b.Keys).Where(p => Lines(b, p.z, p.e) == match)
            .Select(p => Tap(p.z) + Tap(p.e) + "wait 4\n").FirstOrDefault();

    // Moves until the win or the lose panel shows: matching moves first, or plain ones (a line only when nothing else is left).
    string PlayOut(bool match)
    {
        // The first dump lets the loop see a win or lose panel that is already showing before any
        // move is made.
        string screen = Show("");
        // The cap of 60 rounds bounds the run; a level that neither wins nor loses by then returns
        // its last screen. Each round reads the board from the latest dump, tries the wanted kind
        // of move, then the other, and waits a second when Move finds neither.
        for (int i = 0; i < 60 && !Has(screen, "WinPanel") && !Has(screen, "LosePanel"); i++)
            screen = Show(Move(Board(screen), match) ?? Move(Board(screen), !match) ?? "wait 1\n");
        return screen;
    }

    /// <summary>
    /// Needs level 1's quest (9 zoonies) to be reachable with matching moves; the final wait lets
    /// the win panel settle before it is read.
    /// </summary>
    string WinLevel1() { Vase(Boot(), 1); Show(Play); PlayOut(true); return Show("wait 2\n"); }

    [Fact]
    public void TheVaseTappedIsTheLevelLoaded()
    {
        string screen = Vase(Boot(), 1);
        Assert.True(Has(screen, "Level1-1(Clone)"));
        Assert.Equal("Match 9 zoonies", Text(screen, "coreQuest_0_0_0_0"));
        Assert.Equal("1", Text(screen, "levelNumberText"));
    }

    [Fact]
    public void AWinShowsTheResultsThenTheMapKeepsTheStarsTheNextVaseManaAndHearts()
    {
        string win = WinLevel1();
        // The results count the 9 zoonies that level 1's quest asks for.
        Assert.Equal("9", Text(win, "zoonyObjPL_0"));
        string mana = Text(win, "manaGainObjectPL_0");
        Assert.Equal(mana, Text(win, "manaText"));
        // Back at 5 hearts, one more than the 4 that the start test sees right after Start.
        Assert.Equal("5", Text(win, "heartText"));
        // The map is checked twice: once after the win button in the same run, and once after a
        // reboot that can only know the stars, mana and hearts from the saved prefs.
        foreach (string map in new[] { Show("press LevelController.OnWinButton\nwait 4\n"), Boot() })
        {
            Assert.Contains("Star3", VaseLines(map, 1));
            Assert.Contains("box | ", VaseLines(map, 2));
            Assert.Equal(mana, Text(map, "manaText"));
            Assert.Equal("5", Text(map, "heartText"));
        }
        // Vase 2 opening with its own quest shows that the win unlocked the next level.
        Assert.Equal("Gather 300 mana", Text(Vase(Boot(), 2), "coreQuest_1_0_0_0"));
    }

    [Fact]
    public void StartSpendsAHeartAndFillsTheBoardAndWithNoHeartOffersAVideo()
    {
        // The board stays empty until the player starts.
        Assert.Empty(Board(Vase(Boot(), 1)));
        string play = Show(Play + "press LevelLauncher.PowerUIClicked\n");
        Assert.Equal(10, Board(play).Count);
        Assert.Equal("4", Text(play, "heartAmountText"));

        // Save writes each key as "name": value, which is the form this pattern rewrites; the
        // following Boot then starts with 0 hearts.
        string prefs = Path.Combine(folder, "PlayerPrefs.json");
        File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"heart\": \\d+", "\"heart\": 0"));
        // With no heart left, StartQuest shows the rewarded-video popup instead of filling the
        // board.
        string none = Vase(Boot(), 1) + Show("press LevelLauncher.StartQuest\nwait 2\n");
        Assert.True(Has(none, "panelBeforeHeartRewardedPopup"));
        Assert.Empty(Board(none));
        // Watching the video and taking its heart lets Play fill the board as usual.
        string video = Show("press LevelLauncher.ShowRewardedVideo\nwait 1\nshow initialUI\npress LevelLauncher.ClickOnAfterRewardedVideoHeart false\n" + Play);
        Assert.Contains("panelAfterHeartRewardedPopup", video);
        Assert.Equal(10, Board(video).Count);
    }

    // An empty cell shut in on four sides and a zoony not beside it: no path between them.
    static (int x, int y)[] NoPath(Dictionary<(int x, int y), char> b) =>
        (from x in Enumerable.Range(1, 6) from y in Enumerable.Range(1, 8) let e = (x, y)
         where !b.ContainsKey(e) && Steps.All(s => x + s.x is 0 or 7 || y + s.y is 0 or 9 || b.ContainsKey((x + s.x, y + s.y)))
         from z in b.Keys where Math.Abs(z.x - x) + Math.Abs(z.y - y) > 1 select new[] { z, e }).FirstOrDefault();

    [Fact]
    public void TapsSelectMoveAndMatchZooniesSpawnOthersAndTheQuestPanelCounts()
    {
        Vase(Boot(), 1);
        string screen = Show(Play);
        // Min over (x, y) tuples takes the lowest x, then the lowest y, so the same zoony is
        // picked for the same board.
        var z = Board(screen).Keys.Min();
        screen = Show(Tap(z) + "tap 562 2400\nwait 0.5\n");
        Assert.Matches("track0=select.*lastOneShot=selectZoonySound", At(screen, z));
        int before = Board(screen).Count;
        screen = Show(Move(Board(screen), false));
        Assert.True(Board(screen).Count > before, "new zoonies come when a move makes no match");
        // Plain moves are repeated, at most ten, until some empty cell is boxed in; if none
        // appears, NoPath gives null and the indexing below fails the test.
        for (int i = 0; i < 10 && NoPath(Board(screen)) == null; i++) screen = Show(Move(Board(screen), false));
        // NoPath gives the zoony first and the shut-in cell second. For example, a free (1,1) with
        // zoonies on (2,1) and (1,2) qualifies, because its other two sides are the ring at x 0
        // and y 0.
        var (from, to) = (NoPath(Board(screen))[0], NoPath(Board(screen))[1]);
        string cant = Show(Tap(from) + Tap(to));
        Assert.Matches("track0=no_path.*lastOneShot=zoonyCanNotMoveSound", At(cant, from));
        // The failed tap must not move the selection to the target cell.
        var kept = LevelController.ins._model._selectedZoonyPositionOnMap;
        Assert.Equal(from, (kept.x, kept.y));   // the zoony that could not move keeps its cell
        // The quest's remaining count, read before a line is made.
        int left = int.Parse(Text(cant, "zoonyCountPowerUiText"));
        // Waits and plain moves, at most ten, until a move that makes a line exists on the board.
        for (int i = 0; i < 10 && Move(Board(screen), true) == null; i++) screen = Show("wait 1\n" + Move(Board(screen), false));
        screen = Show(Move(Board(screen), true));
        Assert.True(int.Parse(Text(screen, "zoonyCountPowerUiText")) <= left - 3, "a line of three counts for the quest");
    }

    [Fact]
    public void LinesInARowRaiseTheComboAndTheChainsEndPaysItsTier()
    {
        Boot();
        // Marks the earlier levels as won so that the reboot below opens the map with vase 2
        // available.
        WonBefore(2);
        Vase(Boot(), 2);   // Gather 300 mana: the mana left shows what is paid
        Show(Play);
        var lc = LevelController.ins;
        Clear(lc);
        var combo = new List<string>();
        // The rows at y 2, 4 and 6 are kept apart so that no two lines touch. For colour A,
        // zoonies sit on (1,2) and (2,2), and the third steps from (3,1) to (3,2) to finish the
        // row.
        foreach (var (c, y) in new[] { ("A", 2), ("B", 4), ("C", 6) })
        {
            Put(lc, c + c, 1, y);
            Put(lc, c, 3, y - 1);
            string line = Show(Tap((3, y - 1)) + Tap((3, y)) + "wait 4\n");
            // Each line's combo multiplier and its bonus text are recorded, so the chain's growth
            // can be checked step by step.
            combo.Add(Text(line, "TextContainerObj_0") + " " + Text(line, "TextContainerObj_2"));
        }
        Assert.Equal(new[] { "x1 0", "x2 30", "x3 90" }, combo);   // the bonus over the chain's mana: x1.5 of 60, x2 of 90
        // The D zoony has no partner, so its move makes no line.
        Put(lc, "D", 6, 8);
        Assert.Equal("120", Text(Show(Tap((6, 8)) + Tap((6, 7)) + "wait 4\n"), "manaCountText"));   // 300 less 3 x 30 and the x2 bonus, 90
    }

    [Fact]
    public void OutOfMovesShowsTheLosePanelRetryReplaysAndBackGoesToTheMap()
    {
        // Level 1 is won first, so that vase 2 can be opened from the map the win button returns
        // to.
        WinLevel1();
        string screen = Vase(Show("press LevelController.OnWinButton\nwait 4\n"), 2);
        for (int play = 0; play < 2; play++)
        {
            // Each play, including the replay after a retry, starts with the full 20 moves.
            Assert.Equal("20", Text(Show(Play), "countOfMoveText"));
            // The twentieth move, making no line.
            screen = Show("set LevelController.countOfMoves 1\n" + Move(Board(Show("")), false));
            Assert.True(Has(screen, "LosePanel"));
            Assert.Equal("20/20", Text(screen, "specialRuleRL_1_1"));
            if (play == 1) break;
            // A retry from the lose panel replays the level, and the second pass of the loop
            // checks the replay.
            screen = Show("press UI_Manager_script.RetryFail\nwait 1\n");
            Assert.Contains("text=\"In 20 Moves\"", screen);
            Assert.False(Has(screen, "LosePanel"));
        }
        string map = Show("press UI_Manager_script.BackToMapGameOver\nwait 3\n");
        // Leaving after a loss keeps the stars won before and unloads the board.
        Assert.Contains("Star3", VaseLines(map, 1));
        Assert.False(Has(map, "LevelController"));
    }

    /// <summary>
    /// Opens the pause popup through its animator flag and waits for it to show.
    /// </summary>
    const string Pause = "press UI_Manager_script.EnableBoolAnimator PausePopup\nwait 1\n";

    [Fact]
    public void PauseHoldsTheBoardShowsTheQuestAndConfirmsRetryAndLeaving()
    {
        Vase(Boot(), 1);
        string screen = Show(Play + "press UI_Manager_script.PauseButtonAnimation\n" + Pause);
        var z = Board(screen).Keys.Min();
        Assert.Contains("IsDisplayed=True", Line(screen, "PausePopup"));
        Assert.Contains("blur=1", Line(screen, "Main Camera"));
        // While paused, a tap does not select a zoony.
        Assert.DoesNotContain("track0=select", At(Show(Tap(z)), z));
        screen = Show("press LevelLauncher.ShowQuestsFromPauseMenuButtonClicked\nwait 1\n");
        Assert.Equal("Match 9 zoonies", Text(screen, "coreQuest_0_0_0_0"));
        // Retry only asks for confirmation, and the pause popup stays up behind the message.
        screen = Show("press LevelLauncher.CloseQuest\nwait 1\npress UI_Manager_script.Retry\nwait 0.5\n");
        Assert.Contains("retry this level", Line(screen, "popUpMessage"));
        Assert.Contains("IsDisplayed=True", Line(screen, "PausePopup"));
        // Cancelling and closing the pause restores taps, so the same zoony can now be selected.
        screen = Show("press UI_Manager_script.UnConfirm\nwait 1\npress UI_Manager_script.DisableBoolAnimator PausePopup\nwait 1\n" + Tap(z) + "wait 0.5\n");
        Assert.False(Has(screen, "pauseMenu"));
        Assert.Contains("track0=select", At(screen, z));
        screen = Show(Pause + "press UI_Manager_script.BackToMap\n");
        // Leaving mid-level warns that the heart is lost, and Confirm then returns to the map.
        Assert.Contains("lose the heart", Line(screen, "popUpMessage"));
        string map = Show("press UI_Manager_script.Confirm\nwait 3\n");
        Assert.True(Has(map, "Vase1-1"));
        Assert.False(Has(map, "LevelController"));
    }

    [Fact]
    public void MusicAndSoundButtonsOnTheBoardMuteShowTheirIconsAndAreKept()
    {
        Vase(Boot(), 1);
        // Each button press mutes its source and shows its icon.
        string screen = Show(Play + Pause + "press UI_Manager_script.MusicButton\npress UI_Manager_script.SoundButton\n");
        Assert.True(Has(screen, "musicIcon"));
        Assert.True(Has(screen, "soundIcon"));
        Assert.EndsWith(" mute", Line(screen, "soundEffectSource"));
        // A second press unmutes sound and hides its icon.
        screen = Show("press UI_Manager_script.SoundButton\n");
        Assert.False(Has(screen, "soundIcon"));
        Assert.DoesNotContain("mute", Line(screen, "soundEffectSource"));
        // After the reboot, music is still muted and sound is not, so each setting is saved on its
        // own.
        Vase(Boot(), 1);
        screen = Show(Play + Pause);
        Assert.True(Has(screen, "musicIcon"));
        Assert.False(Has(screen, "soundIcon"));
        Assert.Contains(" mute", Line(screen, "musicSource"));
    }

    [Fact]
    public void AManaGoalReachedByTheComboBonusAtTheChainsEndWinsTheLevel()
    {
        Boot();
        WonBefore(2);
        Vase(Boot(), 2);
        Show(Play);
        var lc = LevelController.ins;
        Clear(lc);
        // Two lines of seven in a row (120 mana each, 240 of 300), then a move that makes none pays the x1.5 bonus (120).
        Put(lc, "AAAAAA", 1, 1, 0, 1); Put(lc, "A", 2, 7);
        // Each column of six plus the zoony beside its top end makes a line of seven once that
        // zoony steps over.
        Put(lc, "BBBBBB", 4, 1, 0, 1); Put(lc, "B", 5, 7);
        // The C zoony has no partner, so its move ends the chain without a line.
        Put(lc, "C", 6, 1);
        // After both lines, 240 of the 300 mana is gathered, leaving 60 to go.
        Assert.Equal("60", Text(Show(Tap((2, 7)) + Tap((1, 7)) + "wait 4\n" + Tap((5, 7)) + Tap((4, 7)) + "wait 4\n"), "manaCountText"));
        string screen = Show(Tap((6, 1)) + Tap((6, 3)) + "wait 6\n");
        Assert.True(Has(screen, "WinPanel"));
        // The 240 from the lines plus the 120 bonus give 360, which passes the 300 goal.
        Assert.Equal("360", Text(screen, "manaGainObjectPL_0"));
    }

    [Fact]
    public void TheNextZooniesPanelShowsTheThreeColoursThatSpawnNextInTheirOrder()
    {
        Vase(Boot(), 1);
        string screen = Show(Play);
        // Takes the Color_ letter of each nextZooniesPanel entry in the order the dump lists them.
        string coming = string.Concat(Regex.Matches(Last(screen), @"nextZooniesPanel_\d .*skin=Color_(\w)").Select(m => m.Groups[1].Value));
        Assert.Equal(3, coming.Length);
        // A plain move makes no line, so new zoonies spawn. The check below compares their letters
        // with the panel's, taking the last three Zoony lines of the dump in order.
        screen = Show(Move(Board(screen), false));
        // The spawned zoonies are the last three made, in the order they spawned.
        Assert.Equal(coming, string.Concat(Regex.Matches(Last(screen), @"(?m)^Zoony([A-F]) ").TakeLast(3).Select(m => m.Groups[1].Value)));
    }

    [Fact]
    public void AWalkingZoonyPlaysRightAndLeftFootstepsUntilTheSoundIsMuted()
    {
        Vase(Boot(), 1);
        Show(Play);
        // The n-th zoony (by cell) and the free cell it can walk to that lies furthest from it.
        string Walk(int n)
        {
            var b = Board(Show(""));
            var z = b.Keys.OrderBy(c => c).ElementAt(n);
            return Tap(z) + Tap(Reach(b, z).MaxBy(e => Math.Abs(e.x - z.x) + Math.Abs(e.y - z.y)));
        }
        // The last sound that the walking zoony played, read every frame of the walk ("-" before its first).
        string Sounds(string walk) => string.Join(" ", Enumerable.Range(0, 45).Select(i => Regex.Match(Last(Show(i == 0 ? walk : "wait 0.03\n")), @"(?m)^Zoony.*walk_.*?(?:lastOneShot=(\w+)|$)"))
            .Where(m => m.Success).Select(m => m.Groups[1].Success ? m.Groups[1].Value : "-").Distinct());
        // Sounds keeps each distinct sound in the order it was first seen, so the walk must end on
        // a right step and then a left step.
        Assert.EndsWith("rightFootMove leftFootMove", Sounds(Walk(0)));
        // Walk(1) reads the board before the pause commands run, and the pause does not change it.
        // With sound muted, the walking zoony never records a sound, so only "-" is seen.
        Assert.Equal("-", Sounds(Pause + "press UI_Manager_script.SoundButton\npress UI_Manager_script.DisableBoolAnimator PausePopup\nwait 1\n" + Walk(1)));
    }
}
