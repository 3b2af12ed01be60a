/*
 * Tests that drive the game through Host.Run command scripts and check the text screens it prints
 * back. They cover spending hearts and the refill timer, the rewarded heart video, the forced
 * video after several wins, and the zuper unlock and upgrade panel. Every Run call appends the
 * host's reply to output, so a test can search everything shown so far. Win plays a vase's level
 * by reading the board off each screen and tapping moves until a WinPanel line appears. Later
 * tests chain Win calls to reach the unlock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostPlay;
using Cell = (int x, int y);

// Hearts, the rewarded video, the every-N-levels video, the zuper unlock and upgrade panel;
// played from the game's start through the host's commands (wins by tapping moves read off the screen).
public class MapServicesHeartsTests
{
    /// <summary>
    /// Prefix of a press command on UIMapController; each use appends a method name and, for some,
    /// a true or false argument.
    /// </summary>
    const string U = "press UIMapController.";
    // Level 1 started (a heart spent) and left for the map.
    const string SpendAHeart = "tap 557 1192\nwait 3\n" + StartQuest + "press UI_Manager_script.BackToMap\npress UI_Manager_script.Confirm\nwait 5\n";

    /// <summary>
    /// The fixed seed makes the choice among moves in the same pool repeatable from run to run.
    /// </summary>
    readonly Random pick = new Random(1);
    string output = "";

    /// <summary>
    /// Because += yields the new total, this returns all output so far, not just this reply;
    /// callers use Last when they want only the latest screen.
    /// </summary>
    string Run(string commands) => output += Host.Run(commands);

    // Plays the vase's level to a win (moves making a line, else readying one), then back to the map.
    string Win(int vase)
    {
        // Opens the map, taps the vase at the spot TapVase reads from that map screen, and starts
        // play.
        string screen = Run(TapVase(Run("show Map\n"), vase) + "wait 3\n" + Play + "show\n");
        var bad = new HashSet<(Cell, Cell)>(); // moves that moved nothing (a wall in the way)
        // Gives up after 150 moves, and the assert after the loop then fails on the last screen.
        for (int i = 0; i < 150 && Line(screen, "WinPanel") == ""; i++)
        {
            var b = Board(screen);
            // Every (from, to) pair where from is a non-wall cell and to is a cell Reach finds
            // from it, minus moves already seen to change nothing.
            var moves = b.Keys.Where(z => b[z] != '#').SelectMany(z => Reach(b, z).Select(e => (z, e))).Where(m => !bad.Contains(m)).ToList();
            // Applies the move to a copy of the board and is true when some piece then has a
            // reachable cell that would make a line, so the move readies a line for the next turn.
            bool Ready((Cell z, Cell e) m)
            {
                // The copy keeps b unchanged: the piece's char leaves its cell and lands on the
                // target.
                var a = new Dictionary<Cell, char>(b); a.Remove(m.z); a[m.e] = b[m.z];
                return a.Keys.Any(z => a[z] != '#' && Reach(a, z).Any(e => Lines(a, z, e)));
            }
            // Moves that make a line now come first, then moves that ready one; DefaultIfEmpty
            // falls back to the first move so the pool has at least one entry.
            var pool = moves.Where(m => Lines(b, m.z, m.e)).ToList();
            if (pool.Count == 0) pool = moves.Where(Ready).DefaultIfEmpty(moves[0]).ToList();
            var move = pool[pick.Next(pool.Count)];
            screen = Run(Tap(move.z) + Tap(move.e) + "wait 4\nshow\n");
            // If the new board equals the old one cell by cell, in key order, the move is marked
            // bad and never picked again.
            if (Board(screen).OrderBy(p => p.Key).SequenceEqual(b.OrderBy(p => p.Key))) bad.Add(move);
        }
        Assert.Contains("WinPanel", Line(screen, "WinPanel"));
        // Closes the win screen and waits on the map; the reply includes any popup the win brings,
        // which callers check for panelPopupBeforeUpgrade.
        return Run("wait 2\npress LevelController.OnWinButton\nwait 4\nshow\n");
    }

    /// <summary>
    /// Opens the before-upgrade popup, unlocks the new zuper and presses upgrade, so the popup a
    /// win brings is cleared before play on the map goes on.
    /// </summary>
    const string Unlock = $"{U}OpenPopup_BeforeUpgrade false\nwait 1\n{U}UnLockedZuperButton\nwait 3\n{U}ClickedOnUpgradeButton false\nwait 3\n";

    [Fact]
    public void TheTimerRunsOutThePopupTopsHeartsUpAndARestartKeepsTheClock()
    {
        string folder = Host.StartFresh();
        string s = Last(Run(PastWelcomeLate + SpendAHeart + "show UpperUI\n"));
        Assert.Contains("text=\"4\"", Line(s, "heartText"));
        // Right after a heart is spent, the refill clock reads 0:29:5x; the digit pattern allows
        // for the seconds that passed.
        Assert.Matches("text=\"0:29:5\\d\"", Line(s, "timeText"));
        // After waiting out the timer, the full-heart popup shows and its button is pressed before
        // UpperUI is read again.
        s = Run($"wait 1805\nshow panelReceivedFullHeartPopUp\n{U}ClickedOnReceivedFullHeartPopUpButton false\nwait 2\nshow UpperUI\n");
        Assert.Contains("panelReceivedFullHeartPopUp (", s);
        System.Threading.Thread.Sleep(1100); // closed a second
        Host.Start(folder);
        // Host.Run is used directly, not Run, so only this restart's reply is read.
        s = Last(Host.Run("wait 4\nshow UpperUI\n"));
        Assert.Contains("text=\"5\"", Line(s, "heartText"));
        Assert.Matches("text=\"0:29:([0-4]\\d|5[0-8])\"", Line(s, "timeText")); // not a new period
    }

    [Fact]
    public void AVideoWatchedGivesAHeartClosedEarlyNoneAndAtFiveItIsNotOffered()
    {
        string folder = Host.StartFresh();
        Run(PastWelcomeLate + SpendAHeart);
        Environment.SetEnvironmentVariable("GAME_ADS_WATCHED", "0"); // closed early
        // With the video closed early, hearts stay at four.
        string s = Run($"{U}ClickOnRewardedVideoHeartButton true\n{U}ShowRewardedVideo\nwait 1.5\nshow\n");
        // Clearing the variable lets the next videos run without that setting.
        Environment.SetEnvironmentVariable("GAME_ADS_WATCHED", null);
        Assert.Contains("text=\"4\"", Line(s, "heartText"));
        s = Run($"{U}ClickOnRewardedVideoHeartButton true\nshow panelBeforeHeartRewardedPopup\n{U}ShowRewardedVideo\nshow\n");
        Assert.Contains("panelBeforeHeartRewardedPopup (", s);
        // Last(s) is the screen after the video: the before-popup is gone and the after-popup is
        // up.
        Assert.DoesNotContain("panelBeforeHeartRewardedPopup", Last(s));
        Assert.Contains("panelAfterHeartRewardedPopup", Last(s));
        // A second, watched video fills hearts to five, and the heart button then no longer opens
        // the before-video popup.
        s = Run($"{U}ClickOnAfterRewardedVideoHeart false\nwait 1.5\n{U}ClickOnRewardedVideoHeartButton true\nshow\n");
        Assert.Contains("text=\"5\"", Line(s, "heartText"));
        Assert.DoesNotContain("panelBeforeHeartRewardedPopup", Last(s));
        // The count also reaches PlayerPrefs.json in the data folder.
        Assert.Contains("\"heart\": 5", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
    }

    [Fact]
    public void TheFifthCompletedLevelShowsTheVideoAndALaterRewardedVideoStillPays()
    {
        Host.StartFresh();
        Run(PastWelcomeLate + SpendAHeart);
        // Before each win, the output must not yet hold the non-skippable video, so it can come
        // only with the fifth win.
        for (int vase = 1; vase <= 5; vase++)
        {
            Assert.DoesNotContain("non-skippable", output);
            // A win that brings the upgrade popup is cleared with Unlock before the next vase.
            if (Line(Win(vase), "panelPopupBeforeUpgrade") != "") Run(Unlock);
        }
        // Exactly one forced video appears across all five wins, counted in the whole accumulated
        // output.
        Assert.Single(Regex.Matches(output, @"\[Appodeal\] show non-skippable"));
        string s = Run($"{U}ClickOnRewardedVideoHeartButton true\n{U}ShowRewardedVideo\nshow panelAfterHeartRewardedPopup\n{U}ClickOnAfterRewardedVideoHeart false\nwait 1.5\nshow heartText\n");
        Assert.Contains("panelAfterHeartRewardedPopup (", s);
        Assert.Contains("text=\"5\"", Last(s));
    }

    [Fact]
    public void TheLevelThreeWinUnlocksTheRedZuperAndSwipesMoveBetweenSlots()
    {
        string folder = Host.StartFresh();
        Run(PastWelcomeLate);
        // Levels 1 and 2 are won only to reach the level 3 win that brings the popup.
        Win(1); Win(2);
        Assert.Contains("panelPopupBeforeUpgrade", Line(Win(3), "panelPopupBeforeUpgrade"));
        string s = Last(Run($"{U}OpenPopup_BeforeUpgrade false\nwait 1\nshow panelUpgrade\n"));
        Assert.Contains("text=\"???\"", Line(s, "zzIcon_1_0"));
        Assert.Contains("track0=Locked", Line(s, "redZuperUG"));
        s = Last(Run($"{U}UnLockedZuperButton\nwait 0.5\nshow\n"));
        Assert.Contains("track0=Unlock queue=[Idle02(loop)]", Line(s, "redZuperUG"));
        Assert.Contains("track0=Open", Line(s, "padLock_1"));
        Assert.Contains("text=\"Clears a row\"", Line(s, "zzIcon_1_0"));
        Assert.Contains("clip=newZuperMusic", Line(s, "musicSource"));
        Run($"{U}UnLockedZuperButton\n{U}ClickedOnUpgradeButton false\nwait 3\n");
        Host.Start(folder);
        // Reset so that s below holds only this session's replies.
        output = "";
        s = Run($"wait 4\nshow panelPopupBeforeUpgrade\n{U}ClickedOnUpgradeButton true\nshow panelUpgrade\ndrag 900 1200 300 1200\nshow panelUpgrade\ndrag 300 1200 900 1200\ndrag 300 1200 900 1200\nshow panelUpgrade\n");
        // Split at each echoed show: v[1] is the popup check, v[2] the panel as opened, v[3] after
        // a leftward drag, v[4] after two rightward drags.
        var v = s.Split("> show");
        Assert.Contains("(no active panelPopupBeforeUpgrade)", v[1]);
        Assert.EndsWith("triggers=[red]", Line(v[2], "zupersAnimator"));
        Assert.Contains("track0=Idle02(loop)", Line(v[2], "redZuperUG"));
        Assert.Contains("triggers=[red,green]", Line(v[3], "zupersAnimator"));
        Assert.Contains("track0=Locked", Line(v[3], "padLock_1"));
        Assert.Contains("triggers=[green,red,brown]", Line(v[4], "zupersAnimator"));
    }
}
