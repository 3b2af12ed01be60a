using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using static MathTools;

// What the tests share to drive the game through the host's commands and read its screens (`using static HostPlay;`).
public static class HostPlay
{
    // The map's welcome popup (it comes 3 s after the map loads) closed, taps allowed again.
    public const string PastWelcome = "wait 5\npress UIMapController.OpenPopUpGnoodi false\nwait 1.5\n";
    // The same, closed half a second later (wait 5.5), as the map and hearts tests have always played it.
    public const string PastWelcomeLate = "wait 5.5\npress UIMapController.OpenPopUpGnoodi false\nwait 1.5\n";
    // A tap that stops the map's camera gliding to the open vase.
    public const string StopCamera = "tap 100 2000\nwait 0.5\n";
    // Past the welcome popup, the camera stopped.
    public const string ToMap = PastWelcome + StopCamera;
    // The level's quest started (a heart spent), then the same with its tutorial closed.
    public const string StartQuest = "press LevelLauncher.StartQuest\nwait 3\n";
    public const string Play = StartQuest + "press TutorialManager.Tut_MakeInactive\nwait 2\n";

    // The output from the last `show` on (a text holding none, a piece of output split at them, is read whole).
    public static string Last(string output) => output.Substring(Math.Max(0, output.LastIndexOf("> show")));
    // The line of the object name on the last screen shown.
    public static string Line(string screen, string name) => Regex.Match(Last(screen), "(?m)^ *" + Regex.Escape(name) + " .*$").Value;
    public static bool Has(string screen, string name) => Line(screen, name) != "";
    public static string Text(string screen, string name) => Regex.Match(Line(screen, name), "text=\"(.*?)\"").Groups[1].Value;

    // The tap on vase n of the last map screen shown, at the position the screen shows it.
    public static string TapVase(string map, int n)
    {
        var v = Regex.Match(Last(map), $@"Vase1-{n} \((-?\d+), (-?\d+)\)").Groups;
        return $"tap {v[1]} {v[2]}\n";
    }

    // Vase n's lines on the last map screen shown: its own line (an open one has an enabled box) and its children's.
    public static string VaseLines(string map, int n) => Regex.Match(Last(map), $@"Vase1-{n} \((.|\n)*?(?=Vase1-|$)").Value;

    // On the game just started: the map (past its welcome popup), vase n tapped, then commands; what they printed.
    public static string OpenVase(int n, string commands) => Host.Run(TapVase(Host.Run(ToMap + "show Map"), n) + commands);

    // Vases 1 to n - 1 won with three stars and each next one opened, saved by the game's own save code (map 1 has 12 vases).
    public static void WonBefore(int n)
    {
        for (int i = 1; i < n; i++)
        {
            PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(1, i, 3);
            if (i < 12) PlayerInfoManager.ins.AddNewOpenLevel(1, i + 1);
        }
        PlayerInfoManager.ins.SaveLocalFile();
    }

    // The board's own Map (LevelController's private _map).
    public static Map BoardMap(LevelController lc) =>
        (Map)typeof(LevelController).GetField("_map", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lc);

    // The board's awake zoonies taken off (sleeping ones, obstacles and walls stay); Put puts others.
    public static void Clear(LevelController lc)
    {
        var map = lc._model._map;
        for (int x = 0; x < map.GetLength(0); x++)
            for (int y = 0; y < map.GetLength(1); y++)
                if (map[x, y] != null && map[x, y].name.Contains("Zoony") && !map[x, y].name.StartsWith("Sleeping"))
                {
                    UnityEngine.Object.Destroy(map[x, y]);
                    map[x, y] = null;
                }
    }

    // Zoonies made by the board's Map, one colour letter a cell, from (x, y) a step (dx, dy) apart.
    public static void Put(LevelController lc, string colours, int x, int y, int dx = 1, int dy = 0)
    {
        var map = BoardMap(lc);
        for (int i = 0; i < colours.Length; i++, x += dx, y += dy)
            lc._model._map[x, y] = map.CreateZoonyDuringGame(map.CellToWorld(new IntVector2(x, y), lc._model.offset), colours[i], y);
    }

    // Board cells and screen pixels on the 1125 x 2436 screen: cells are 1 x 0.9 world units about the centre; the camera is 7.2 high (W wide).
    public const double W = 7.2 * 1125 / 2436;
    public static (int x, int y) CellAt(int px, int py) => ((int)Math.Round((px / 562.5 - 1) * W + 3.5), (int)Math.Round((py / 1218.0 - 1) * 8 + 4.5));
    public static string Pixel((int x, int y) c) => $"{Math.Round(((c.x - 3.5) / W + 1) * 562.5)} {Math.Round(((c.y - 4.5) / 8 + 1) * 1218)}";

    public static string Tap((int x, int y) c) => $"tap {Pixel(c)}\nwait 0.3\n";

    // The board on the last screen shown: cell -> the lines of its zoonies, obstacles and (unless left out) walls, " / " between.
    public static Dictionary<(int x, int y), string> Cells(string screen, bool walls = true) =>
        Regex.Matches(Last(screen), $@"(?m)^((Sleeping|Multicolor)?Zoony\w|ImmovableTree|Removable\w*|\w+Growing{(walls ? @"|Wall\S*" : "")}) \((-?\d+), (-?\d+)\).*$")
            .GroupBy(m => CellAt(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value)), m => m.Value)
            .ToDictionary(g => g.Key, g => string.Join(" / ", g));
    public static string At(string screen, (int x, int y) c) => Cells(screen).GetValueOrDefault(c) ?? "";

    // The board as letters, walls left out: a zoony's colour A..F (a..f asleep, i multicolour), # an obstacle or a zoony in one.
    public static Dictionary<(int x, int y), char> Board(string screen) => Cells(screen, false).ToDictionary(c => c.Key, c =>
        c.Value.Split(' ')[0] is var name && name.Contains("Zoony") && !c.Value.Contains(" / ") ? (name.StartsWith("Sleeping") ? char.ToLower(name[^1]) : name[^1]) : '#');

    public static readonly (int x, int y)[] Steps = { (1, 0), (-1, 0), (0, 1), (0, -1) };

    // The free cells inside the ring of the 8 x 10 board that the zoony at z can walk to.
    public static IEnumerable<(int x, int y)> Reach(Dictionary<(int x, int y), char> b, (int x, int y) z)
    {
        var seen = new HashSet<(int x, int y)> { z };
        for (var todo = new Stack<(int x, int y)>(seen); todo.TryPop(out var c);)
            foreach ((int x, int y) e in Steps.Select(s => (c.x + s.x, c.y + s.y)))
                if (e.x is >= 1 and <= 6 && e.y is >= 1 and <= 8 && !b.ContainsKey(e) && seen.Add(e)) todo.Push(e);
        return seen.Where(e => e != z);
    }

    // Whether the zoony at from (a board cell -> colour), put at e, makes a line of three: across, up or diagonal.
    public static bool Lines(Dictionary<(int x, int y), char> b, (int x, int y) from, (int x, int y) e)
    {
        int Reach(int dx, int dy) { int k = 1; while ((e.x + k * dx, e.y + k * dy) != from && b.GetValueOrDefault((e.x + k * dx, e.y + k * dy)) == b[from]) k++; return k - 1; }
        return new[] { (1, 0), (0, 1), (1, 1), (1, -1) }.Any(d => Reach(d.Item1, d.Item2) + Reach(-d.Item1, -d.Item2) >= 2);
    }

    // The moves of the zoonies at zs one step to a free cell inside the ring of the 8 x 10 board, zoony by zoony.
    public static IEnumerable<((int x, int y) z, (int x, int y) e)> OneStepMoves(Dictionary<(int x, int y), char> b, IEnumerable<(int x, int y)> zs) =>
        zs.SelectMany(z => Steps.Select(s => (z, e: (x: z.x + s.x, y: z.y + s.y))))
            .Where(p => p.e.x is >= 1 and <= 6 && p.e.y is >= 1 and <= 8 && !b.ContainsKey(p.e));
}
