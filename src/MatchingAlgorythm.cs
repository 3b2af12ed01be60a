using System.Collections.Generic;
using UnityEngine;
using static MathTools;

/// <summary>
/// Finds the lines of three or more zoonies of one colour through the cell in
/// LevelModel._selectedZoonyPositionOnMap: along the row, the column and both diagonals. A
/// multicolour zoony (name ending in 'i') counts as any colour. No line crosses a wall.
/// </summary>
public class MatchingAlgorythm
{
    private LevelModel _model;

    public List<GameObject> allMatchedList = new List<GameObject>();
    // Index for index with allMatchedList.
    public List<IntVector2> allMatchedPositions = new List<IntVector2>();
    public List<IntVector2> checkAllPositionsWalls = new List<IntVector2>();
    /// <summary>
    /// The direction of the first line found: 0 row, 1 column, 2 diagonal up to the right, 3
    /// diagonal down to the right.
    /// </summary>
    public int typeOfMatch;

    private static readonly int[] directionX = { 1, 0, 1, 1 };
    private static readonly int[] directionY = { 0, 1, 1, -1 };

    public MatchingAlgorythm(LevelModel model)
    {
        _model = model;
    }

    /// <summary>
    /// On a match the lists hold the matched zoonies, and the removables and walls next to them
    /// take their hit, as the zupers do for the cells they clear.
    /// </summary>
    public bool Match()
    {
        allMatchedList = new List<GameObject>();
        allMatchedPositions = new List<IntVector2>();
        checkAllPositionsWalls.Clear();

        IntVector2 start = _model._selectedZoonyPositionOnMap;
        char own = ColorAt(start.x, start.y);
        if (own == ' ')
            return false;

        for (int d = 0; d < 4; d++)
        {
            // A multicolour zoony takes whichever colour makes the longest line this way.
            List<IntVector2> best = new List<IntVector2>();
            foreach (char color in own == 'i' ? "ABCDEF" : own.ToString())
            {
                List<IntVector2> line = new List<IntVector2> { start };
                Walk(start, directionX[d], directionY[d], color, line);
                Walk(start, -directionX[d], -directionY[d], color, line);
                if (line.Count > best.Count)
                    best = line;
            }
            if (best.Count < 3)
                continue;
            if (allMatchedPositions.Count == 0)
                typeOfMatch = d;
            foreach (IntVector2 cell in best)
            {
                if (!allMatchedPositions.Contains(cell))
                {
                    allMatchedPositions.Add(cell);
                    allMatchedList.Add(_model._map[cell.x, cell.y]);
                }
            }
        }
        if (allMatchedPositions.Count == 0)
            return false;

        checkAllPositionsWalls.AddRange(allMatchedPositions);
        foreach (IntVector2 cell in allMatchedPositions)
            LevelController.ins.DestroyRemovableObjects(cell.x, cell.y);
        foreach (IntVector2 cell in checkAllPositionsWalls)
            LevelController.ins.DestroyRemovableWalls(cell);
        LevelController.ins.ResetArrayIsCrystlHited();
        return true;
    }

    private void Walk(IntVector2 from, int stepX, int stepY, char color, List<IntVector2> line)
    {
        IntVector2 cell = from;
        while (true)
        {
            IntVector2 next = new IntVector2(cell.x + stepX, cell.y + stepY);
            char nextColor = ColorAt(next.x, next.y);
            if ((nextColor != color && nextColor != 'i') || Blocked(cell, next))
                return;
            line.Add(next);
            cell = next;
        }
    }

    /// <summary>
    /// The last letter of the zoony on the cell, or ' ' for anything else.
    /// </summary>
    private char ColorAt(int x, int y)
    {
        if (!new IntVector2(x, y).CheckBounds(_model.level.levelWidth, _model.level.levelHeight))
            return ' ';
        GameObject cell = _model._map[x, y];
        if (cell == null || !cell.name.Contains("Zoony"))
            return ' ';
        return cell.name[cell.name.Length - 1];
    }

    /// <summary>
    /// A diagonal step is blocked only when walls close both ways round its corner.
    /// </summary>
    private bool Blocked(IntVector2 a, IntVector2 b)
    {
        if (a.x == b.x || a.y == b.y)
            return Map.WallBetween(a.x, a.y, b.x, b.y);
        return (Map.WallBetween(a.x, a.y, b.x, a.y) || Map.WallBetween(b.x, a.y, b.x, b.y))
            && (Map.WallBetween(a.x, a.y, a.x, b.y) || Map.WallBetween(a.x, b.y, b.x, b.y));
    }
}
