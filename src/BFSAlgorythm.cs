using System.Collections.Generic;
using static MathTools;

/// <summary>
/// Breadth-first search for the shortest walk between two cells, one side step at a time.
/// </summary>
public class BFSAlgorythm
{
    /// <summary>
    /// grid holds 10000 for a cell that can be walked and any other value for a blocked one; walls
    /// between cells also block. Returns the cells after start up to and including end, or an
    /// empty array when end cannot be reached.
    /// </summary>
    public IntVector2[] SearchPath(int[,] grid, IntVector2 start, IntVector2 end)
    {
        int width = grid.GetLength(0);
        int height = grid.GetLength(1);
        bool[,] seen = new bool[width, height];
        IntVector2[,] cameFrom = new IntVector2[width, height];
        int[] stepX = { 1, -1, 0, 0 };
        int[] stepY = { 0, 0, 1, -1 };

        Queue<IntVector2> queue = new Queue<IntVector2>();
        queue.Enqueue(start);
        seen[start.x, start.y] = true;
        while (queue.Count > 0)
        {
            IntVector2 cell = queue.Dequeue();
            if (cell.x == end.x && cell.y == end.y)
            {
                List<IntVector2> path = new List<IntVector2>();
                for (IntVector2 c = end; c.x != start.x || c.y != start.y; c = cameFrom[c.x, c.y])
                    path.Add(c);
                path.Reverse();
                return path.ToArray();
            }
            for (int i = 0; i < 4; i++)
            {
                IntVector2 next = new IntVector2(cell.x + stepX[i], cell.y + stepY[i]);
                if (!next.CheckBounds(width, height) || seen[next.x, next.y] || grid[next.x, next.y] != 10000
                    || Map.WallBetween(cell.x, cell.y, next.x, next.y))
                    continue;
                seen[next.x, next.y] = true;
                cameFrom[next.x, next.y] = cell;
                queue.Enqueue(next);
            }
        }
        return new IntVector2[0];
    }
}
