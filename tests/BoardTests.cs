using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The Gameboard jobs, played as a player does: boot, the map, a vase tap, then the board's buttons and taps.
public class BoardTests
{
    // Past the map's welcome popup, the camera stopped; then vase n tapped and the Gameboard loaded.
    const string ToMap = "wait 5\npress UIMapController.OpenPopUpGnoodi false\nwait 1.5\ntap 100 2000\nwait 0.5\n";
    const string Play = "press LevelLauncher.StartQuest\nwait 3\npress TutorialManager.Tut_MakeInactive\nwait 2\n";

    string folder = Path.Combine(Path.GetTempPath(), "board-test-" + Guid.NewGuid().ToString("N"));

    string Run(string commands) => Host.Run(commands);

    // Boots the game (again) on this test's data folder and shows the map.
    string Boot(string commands = "") { Host.Start(folder); return Run(ToMap + commands + "show Map\n"); }

    string Vase(string mapScreen, int n)
    {
        var m = Regex.Match(mapScreen, $@"Vase1-{n} \((-?\d+), (-?\d+)\)");
        return Run($"tap {m.Groups[1]} {m.Groups[2]}\nwait 3\nshow\n");
    }

    static string Line(string screen, string name) => Regex.Match(screen, "(?m)^ *" + Regex.Escape(name) + " .*$").Value;
    static string Last(string output) => output.Substring(output.LastIndexOf("> show"));

    // The board from the screen: cell -> colour letter. Cells are 1 x 0.9 world units around the centre; the camera is 7.2 high.
    static Dictionary<(int x, int y), char> Board(string screen) => Regex.Matches(Last(screen), @"(?m)^Zoony([A-F]) \((-?\d+), (-?\d+)\)")
        .ToDictionary(m => ((int)Math.Round((int.Parse(m.Groups[2].Value) / 1125.0 * 2 - 1) * 7.2 * 1125 / 2436 + 3.5),
            (int)Math.Round((int.Parse(m.Groups[3].Value) / 2436.0 * 2 - 1) * 8 + 4.5)), m => m.Groups[1].Value[0]);

    static string Tap((int x, int y) c) =>
        $"tap {Math.Round(((c.x - 3.5) / (7.2 * 1125 / 2436) + 1) / 2 * 1125)} {Math.Round(((c.y - 4.5) / 8 + 1) / 2 * 2436)}\n";

    static readonly (int x, int y)[] Steps = { (1, 0), (-1, 0), (0, 1), (0, -1) };

    // Whether colour c put at e (the zoony at from gone) makes a line of three, across, up or diagonal.
    static bool Lines(Dictionary<(int x, int y), char> b, (int x, int y) from, (int x, int y) e)
    {
        char c = b[from];
        bool Same(int x, int y) => (x, y) != from && b.TryGetValue((x, y), out char o) && o == c;
        foreach (var (dx, dy) in new[] { (1, 0), (0, 1), (1, 1), (1, -1) })
        {
            int n = 1;
            for (int k = 1; Same(e.x + k * dx, e.y + k * dy); k++) n++;
            for (int k = 1; Same(e.x - k * dx, e.y - k * dy); k++) n++;
            if (n >= 3) return true;
        }
        return false;
    }

    // A zoony moved one free cell (inside the ring of the 8 x 10 board) that makes a line (match) or not.
    static string Move(Dictionary<(int x, int y), char> b, bool match) =>
        b.Keys.SelectMany(z => Steps.Select(s => (z, e: (x: z.x + s.x, y: z.y + s.y))))
            .Where(p => p.e.x is >= 1 and <= 6 && p.e.y is >= 1 and <= 8 && !b.ContainsKey(p.e) && Lines(b, p.z, p.e) == match)
            .Select(p => Tap(p.z) + "wait 0.3\n" + Tap(p.e) + "wait 4\n").FirstOrDefault();

    // Moves until a panel (WinPanel / LosePanel) shows: matching moves first (win) or plain ones only (lose).
    string PlayUntil(string panel, bool match)
    {
        string screen = Run("show\n");
        for (int i = 0; i < 60 && !Line(Last(screen), panel).Contains(panel); i++)
            screen = Run(((match ? Move(Board(screen), true) : null) ?? Move(Board(screen), false) ?? "wait 1\n") + "show\n");
        return screen;
    }

    string WinLevel1() { Vase(Boot(), 1); Run(Play); return PlayUntil("WinPanel", true); }

    [Fact]
    public void TheVaseTappedIsTheLevelLoaded()
    {
        string screen = Vase(Boot(), 1);
        Assert.Contains("Level1-1(Clone)", screen);
        Assert.Contains("text=\"Match 9 zoonies\"", screen);
        Assert.Contains("text=\"1\"", Line(screen, "levelNumberText"));
    }

    static string VaseLines(string map, int n) => Regex.Match(Last(map), $@"Vase1-{n} \((.|\n)*?(?=Vase1-|$)").Value;

    [Fact]
    public void AWinShowsTheResultsThenTheMapKeepsTheStarsTheNextVaseManaAndHearts()
    {
        string win = Last(WinLevel1());
        Assert.Contains("text=\"9\"", Line(win, "zoonyObjPL_0"));
        string mana = Regex.Match(Line(win, "manaGainObjectPL_0"), "text=\"(\\d+)\"").Groups[1].Value;
        Assert.Contains($"text=\"{mana}\"", Line(win, "manaText"));
        Assert.Contains("text=\"5\"", Line(win, "heartText"));
        foreach (string map in new[] { Run("press LevelController.OnWinButton\nwait 4\nshow Map\n"), Boot() })
        {
            Assert.Contains("Star3", VaseLines(map, 1));
            Assert.Contains("box | ", VaseLines(map, 2));
            Assert.Contains($"text=\"{mana}\"", Line(Last(map), "manaText"));
            Assert.Contains("text=\"5\"", Line(Last(map), "heartText"));
        }
        Assert.Contains("text=\"Gather 300 mana\"", Vase(Boot(), 2));
    }
}
