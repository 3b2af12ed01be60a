using System.Linq;
using System.Reflection;
using Xunit;
using static HostPlay;
using static MathTools;

// The board's rules through the game's own classes as LevelController calls them, on level 1 (8x10, a ring of
// nonWalkable cells, quest ByNumber 9) opened from the map's first vase and started as the player starts it.
public class BoardRulesTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Any).Invoke(o, args);
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Any).GetValue(o);

    // The level in play, its zoonies taken off; each case puts its zoonies and walls.
    static LevelController Board()
    {
        Host.StartFresh();
        OpenVase(1, "wait 2.5\n" + StartQuest);
        var lc = LevelController.ins;
        Clear(lc);
        return lc;
    }

    // CreatePath as the tap on a free cell calls it: the path found, or null when its no-path callback ran.
    static IntVector2[] Path(LevelController lc, int x1, int y1, int x2, int y2)
    {
        bool none = false;
        lc._model._selectedZoonyPositionOnMap = new IntVector2(x1, y1);
        bool found = (bool)Call(lc, "CreatePath", new IntVector2(x1, y1), new IntVector2(x2, y2), (System.Action)(() => none = true));
        Assert.Equal(none, !found);
        return none ? null : lc.shortPath;
    }

    // Match on the cell as StateMatching calls it.
    static MatchingAlgorythm Match(LevelController lc, int x, int y, bool expected)
    {
        lc._model._selectedZoonyPositionOnMap = new IntVector2(x, y);
        var m = Get<MatchingAlgorythm>(lc, "_matchingAlgorythm");
        Assert.Equal(expected, m.Match());
        return m;
    }

    [Fact]
    public void APathGoesAroundOccupiedCellsAndWallsAndThereIsNoneWhenBoxedIn()
    {
        var lc = Board();
        Put(lc, "A", 1, 1);
        Put(lc, "BCABC", 1, 3);
        var path = Path(lc, 1, 1, 1, 5);
        Assert.Equal(14, path.Length);   // round the only gap, (6,3)
        Assert.Equal((1, 5), (path[^1].x, path[^1].y));
        Assert.DoesNotContain(path, c => c.y == 3 && c.x != 6);
        Assert.All(path.Zip(path.Skip(1)), s => Assert.Equal(1, System.Math.Abs(s.First.x - s.Second.x) + System.Math.Abs(s.First.y - s.Second.y)));

        Clear(lc);
        Put(lc, "A", 2, 5);
        lc._pathWall[3, 5] = "WallVertical";   // between columns 2 and 3
        Assert.Equal(3, Path(lc, 2, 5, 3, 5).Length);

        Clear(lc);
        Put(lc, "ABC", 2, 3);
        Put(lc, "A", 3, 2);
        lc._pathWall[3, 3] = "WallStoneHorizontal";   // between rows 3 and 4
        Assert.Null(Path(lc, 3, 3, 5, 6));
    }

    [Theory]
    [InlineData(1, 0, 3, 0)]    // a row
    [InlineData(0, 1, 5, 1)]    // a column of five
    [InlineData(1, 1, 3, 2)]    // diagonal up to the right
    [InlineData(1, -1, 4, 3)]   // diagonal down to the right
    public void ALineOfThreeOrMoreIsOneMatchOfItsSize(int dx, int dy, int length, int type)
    {
        var lc = Board();
        int y = dy < 0 ? 7 : 2;
        Put(lc, "B" + new string('A', length) + "B", 2 - dx, y - dy, dx, dy);
        var m = Match(lc, 2 + length / 2 * dx, y + length / 2 * dy, true);
        Assert.Equal(type, m.typeOfMatch);
        Assert.Equal(Enumerable.Repeat("ZoonyA", length), m.allMatchedList.Select(z => z.name));
    }

    [Theory]
    [InlineData(1, 0, "WallVertical")]
    [InlineData(0, 1, "WallCrackHorizontal")]
    public void NoLineCrossesAWall(int dx, int dy, string wall)
    {
        var lc = Board();
        Put(lc, "AAAA", 2, 2, dx, dy);
        lc._pathWall[2 + 2 * dx, 2 + dy] = wall;   // between the second and third
        Match(lc, 2, 2, false);
        Match(lc, 2 + 3 * dx, 2 + 3 * dy, false);
    }

    [Fact]
    public void AMulticolourZoonyJoinsALineOfAnyColour()
    {
        var lc = Board();
        Put(lc, "AiA", 1, 2);
        Assert.Equal(new[] { "ZoonyA", "MulticolorZoonyi", "ZoonyA" }, Match(lc, 1, 2, true).allMatchedList.Select(z => z.name));
        Put(lc, "iBB", 1, 6);
        Assert.Equal(3, Match(lc, 1, 6, true).allMatchedList.Count);
    }

    // A match counted as LevelController's AddProgress counts it, then its CheckQuest.
    static bool Progress(LevelController lc, int x, int y)
    {
        Match(lc, x, y, true);
        Call(lc, "AddProgress");
        return (bool)Call(lc, "CheckQuest");
    }

    [Fact]
    public void TheQuestIsCompletedWhenItsCountIsReachedNotBefore()
    {
        var lc = Board();
        Put(lc, "AAAA", 1, 2);
        Put(lc, "CCCC", 1, 6);
        Put(lc, "BBBBB", 6, 4, 0, 1);
        QuestsManager.ins.Restart();
        Assert.False(Progress(lc, 1, 2));   // 4 of 9
        Assert.False(Progress(lc, 1, 6));   // 8
        QuestsManager.ins.Restart();
        Assert.False(Progress(lc, 1, 2));   // 4
        Assert.True(Progress(lc, 6, 4));    // 9
    }
}
