/*
 * Zuper tests: each starts a fresh folder, sets every bool field of the save's zzLevelData to
 * true, writes the earlier vases as won and restarts into the chosen vase. A test then clears the
 * board, puts zoonies and fills meters with Fill or real matches. It arms a zuper with Arm, taps
 * or drags on the board and reads the result off the last screen. As these tests use them, Arm
 * numbers 1 to 6 are red, blue, green, white, brown and purple.
 */
using System;
using System.Linq;
using Xunit;
using static HostPlay;

// The zuper powers, played from the host's commands on a save the game's own save code wrote (the vases before
// this one won, the six zupers unlocked). The level is opened from its vase and started; where a case needs a
// known board, its zoonies are set by the board's own Map as in BoardRulesTests, then the screen is read.
public class ZuperTests
{
    static LevelController Level(int vase)
    {
        string folder = Host.StartFresh();
        Host.Run(ToMap);
        // Uses reflection on the live save object, before WonBefore and the restart.
        foreach (var f in typeof(ZZLevelData).GetFields().Where(f => f.FieldType == typeof(bool))) f.SetValue(PlayerInfoManager.ins.playerInfo.info.zzLevelData, true);
        WonBefore(vase);
        Host.Start(folder);
        OpenVase(vase, "wait 3\n" + Play);
        return LevelController.ins;
    }

    // A meter filled as twenty matched zoonies of the colour of the one at (x, y) fill it.
    static void Fill(LevelController lc, int x, int y) => lc.AddMeter(Enumerable.Repeat(lc._model._map[x, y], 20).ToList());

    /// <summary>
    /// Returns only the last screen, taken by a show after the commands.
    /// </summary>
    static string Show(string commands) => Last(Host.Run(commands + "show\n"));

    /// <summary>
    /// Presses SetActionState with n and waits a second; pressing it again on an armed zuper
    /// cancels it.
    /// </summary>
    static string Arm(int n) => $"press LevelController.SetActionState {n}\nwait 1\n";

    [Fact]
    public void MatchesFillTheirMeterAFullOneReadiesItsZuperThatArmsAndASecondPressOrATapOutsideCancels()
    {
        var lc = Level(4);
        Clear(lc);
        Array.Clear(lc._pathWall);   // no wall between the zoonies put
        // Four rows of five B at odd y, each with a B at (6, y + 1) that moves into (6, y) to make
        // a line of six.
        for (int y = 1; y <= 7; y += 2) { Put(lc, "BBBBB", 1, y); Put(lc, "B", 6, y + 1); }
        Put(lc, "A", 3, 8);
        string s = "";
        for (int y = 1; y <= 7; y += 2)
        {
            // Before the fourth line the meter holds 0.9, not full, so arming red brings no clone.
            if (y == 7) Assert.False(Has(Show(Arm(1)), "ZZ_Red(Clone)"), "a meter at 0.9 arms nothing");
            s = Show(Tap((6, y + 1)) + Tap((6, y)) + "wait 4\n");   // a line of six
            // After lines one to three, fill is 0.3 times (y / 2 + 1), e.g. y 3 gives 0.6; after
            // the fourth, no fill=0 text may appear, as the meter is full.
            Assert.Matches(y == 7 ? "^(?!.*fill=0)" : $"fill={0.3 * (y / 2 + 1):0.#}$", Line(s, "redMeter"));   // 6 of 20 a line
        }
        Assert.EndsWith("fill=0", Line(s, "greenMeter"));   // only red matched
        Assert.EndsWith("| button", Line(s, "redZuperButton"));
        Assert.True(Has(s, "redZuperButton_1") && !Has(s, "redZuperButton_4"));
        Assert.Contains("value=True", Line(s, "zuperContainerRed"));

        // Arming brings the helper zoony, slides in the red clone, scales the power panel out and
        // highlights red.
        s = Show(Arm(1));
        Assert.Contains("track0=remove_row_idle", Line(s, "ZZ_Helper_Zoony"));
        Assert.Contains("lastOneShot=zuperSlideIn", Line(s, "ZZ_Red(Clone)"));
        Assert.Contains("state=LevelUI_Scale_Out", Line(s, "powerPanel"));
        Assert.True(Has(s, "hilightRed"));
        // Both ways to cancel are tried: pressing the armed zuper again, and a tap outside the
        // board.
        foreach (string cancel in new[] { Arm(1), "tap 562 2400\nwait 1\n" })
        {
            s = Show(cancel);
            Assert.False(Has(s, "ZZ_Red(Clone)") || Has(s, "ZZ_Helper_Zoony") || Has(s, "hilightRed"));
            Assert.Contains("state=LevelUI_Scale_In", Line(s, "powerPanel"));
            Assert.Contains("track0=select", Line(Show(Tap((3, 8))), "ZoonyA"));   // pieces are picked again
            s = Show(Tap((3, 8)) + Arm(1));
            Assert.True(Has(s, "ZZ_Red(Clone)"), "the meter stays full: the zuper arms again");
        }
    }

    [Fact]
    public void RedBlueAndGreenClearTheDraggedRowColumnAndDiagonalUpToTheZupersLevel()
    {
        var lc = Level(12);
        Clear(lc);
        Put(lc, "ABCDE", 1, 2);
        Put(lc, "ABCDE", 6, 4, 0, 1);
        Put(lc, "CBADE", 1, 4, 1, 1);
        // Three meters are filled, each from the colour of one piece that was put.
        Fill(lc, 1, 2); Fill(lc, 2, 2); Fill(lc, 4, 2);
        var before = Board(Show("wait 0.1\n"));
        Assert.Equal(before, Board(Show(Arm(1) + Tap((1, 2)) + "wait 1\n")));   // a tap is no drag
        // Each entry holds the zuper, the start cell and the step for the row, column and
        // diagonal; every drag spans four steps from the start.
        var lines = new[] { (1, (1, 2), (1, 0)), (2, (6, 4), (0, 1)), (3, (1, 4), (1, 1)) };
        foreach (var (zuper, (x, y), (dx, dy)) in lines)
        {
            // Red is still armed from the tap above, so only blue and green are armed here.
            string s = Show((zuper == 1 ? "" : Arm(zuper)) + $"drag {Pixel((x, y))} {Pixel((x + 4 * dx, y + 4 * dy))}\nwait 5\n");
            // The cut is the first three cells along the drag; e.g. red from (1, 2) clears (1, 2)
            // to (3, 2) and leaves (4, 2) and (5, 2).
            var cut = Enumerable.Range(0, 3).Select(k => (x + k * dx, y + k * dy));
            Assert.Equal(before.Keys.Except(cut).OrderBy(c => c), Board(s).Keys.OrderBy(c => c));   // three of the five: level 3
            before = Board(s);
            Assert.False(Has(s, "ZZ_Helper_Zoony"));
        }
        string end = Show("");
        Assert.EndsWith("fill=0.15", Line(end, "redMeter"));   // emptied by its use, then a red zoony in each cut line
        Assert.EndsWith("fill=0", Line(end, "blueMeter"));
        // Blue's button is disabled once its meter is spent.
        Assert.Contains("interactable=false", Line(end, "blueZuperButton"));
        // (4, 2) was past red's cut, so its piece is still there and can be selected.
        Assert.Contains("track0=select", Line(Show(Tap((4, 2))), "ZoonyD"));
    }

    [Fact]
    public void WhiteTurnsThePickedZooniesMulticolourAndBrownSwitchedToFromRedShufflesTheBoardAndMatches()
    {
        var lc = Level(12);
        Clear(lc);
        Put(lc, "A", 1, 1); Put(lc, "B", 4, 4); Put(lc, "C", 6, 7); Put(lc, "E", 2, 7); Put(lc, "F", 6, 2);
        Fill(lc, 2, 7);
        // With white armed, the picks are the empty (3, 3), (1, 1) twice, and (4, 4).
        string s = Show(Arm(4) + Tap((3, 3)) + Tap((1, 1)) + Tap((1, 1)) + Tap((4, 4)));
        Assert.Equal(2, s.Split("PFX_P_Match_v1_white(Clone)").Length - 1);   // an empty cell and a second tap pick nothing
        // A third pick at (6, 7) completes the use: the three picked cells read 'i', while (2, 7)
        // and (6, 2) keep their colours.
        s = Show(Tap((6, 7)) + "wait 4\n");
        Assert.Equal("iEiiF", string.Concat(new[] { (1, 1), (2, 7), (4, 4), (6, 7), (6, 2) }.Select(c => Board(s)[c])));
        Assert.Contains("fill=0", Line(s, "whiteMeter"));

        Clear(lc);
        for (int x = 0; x < 8; x++) Put(lc, "AAAAAAA", x, 0, 0, 1);
        Put(lc, "B", 0, 9); Put(lc, "F", 1, 9);
        // Filling the meters of B's and F's colours lets red be armed and then switched to brown.
        Fill(lc, 0, 9); Fill(lc, 1, 9);
        var before = Board(Show("wait 0.1\n"));
        s = Show(Arm(1) + Arm(5) + Tap((3, 8)) + "wait 1.1\n");   // shuffled at 1.3 s, matched at 1.8 s
        Assert.Contains("lastOneShot=brownZuper", Line(s, "ZZ_Brown(Clone)"));
        var shaken = Board(s);
        // The same colours sit in different cells: the multiset of values is unchanged while the
        // occupied keys differ.
        Assert.Equal(before.Values.OrderBy(c => c), shaken.Values.OrderBy(c => c));
        Assert.NotEqual(before.Keys.OrderBy(c => c), shaken.Keys.OrderBy(c => c));
        s = Show("wait 4\n");
        Assert.True(Board(s).Count < before.Count, "lines the shuffle made are matched");
        Assert.True(Has(s, "WinPanel"), "and count for the quest, 20 zoonies");
    }

    [Fact]
    public void PurpleWakesThePickedSleepersAndTheQuestsRuleCountsTheUseOnTheWinScreen()
    {
        var lc = Level(10);
        string s = Show("");
        // Lowercase cells are sleepers, and level 10 starts with three.
        var sleepers = Board(s).Where(c => char.IsLower(c.Value)).Select(c => c.Key).ToArray();
        Assert.Equal(3, sleepers.Length);
        Assert.Contains("text=\"1\"", Line(s, "countOfSpecialMoveText"));
        // A C piece, awake or asleep, gives the colour whose meter Fill fills for purple.
        var purple = Board(s).First(c => char.ToUpper(c.Value) == 'C').Key;
        Fill(lc, purple.x, purple.y);
        var awake = Board(s).First(c => char.IsUpper(c.Value)).Key;
        // Picks an awake piece, a sleeper twice, then all three sleepers; the check is only that
        // every sleeper ends uppercase, i.e. awake.
        s = Show(Arm(6) + Tap(awake) + Tap(sleepers[0]) + Tap(sleepers[0]) + Tap(sleepers[1]) + Tap(sleepers[2]) + "wait 4\n");
        Assert.All(sleepers, c => Assert.True(char.IsUpper(Board(s)[c])));
        // The special-move counter, which read 1, is gone after the zuper use, and Hook11 appears.
        Assert.False(Has(s, "countOfSpecialMoveText"));
        Assert.True(Has(s, "Hook11"));

        Clear(lc);
        // Two rows of five plus one piece to move into each make two lines of six.
        Put(lc, "CCCCC", 1, 2); Put(lc, "C", 6, 3); Put(lc, "BBBBB", 1, 6); Put(lc, "B", 6, 7);
        s = Show("wait 2\n" + Tap((6, 3)) + Tap((6, 2)) + "wait 4\n" + Tap((6, 7)) + Tap((6, 6)) + "wait 6\n");
        Assert.True(Has(s, "WinPanel"));
        // The win screen reports the rule met as 1/1.
        Assert.Contains("text=\"1/1\"", Line(s, "specialRulePL_2_0"));
    }

    [Fact]
    public void WhereTheQuestForbidsZupersUsingOneLosesTheLevel()
    {
        var lc = Level(11);
        // The first empty cell at y 8, for x from 1 to 5, gets a B whose meter is filled.
        int x = Enumerable.Range(1, 5).First(i => lc._model._map[i, 8] == null);
        Put(lc, "B", x, 8);
        Fill(lc, x, 8);
        string s = Show("wait 1\n" + Arm(1) + "wait 1\n");
        // On this level arming red brings no clone; the level is lost, with the lose music
        // playing.
        Assert.False(Has(s, "ZZ_Red(Clone)"));
        Assert.True(Has(s, "LosePanel"));
        Assert.True(Has(s, "specialRuleRL_0_2"), "the rule shows as broken");
        Assert.Contains("clip=loseMusic", Line(s, "musicSource"));
    }
}
