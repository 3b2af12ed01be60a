using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using static MathTools;

/// <summary>
/// Puts things on the board: the start layout read from the level prefab's WalkableObjLayer,
/// the zoonies of the level's colours, and the obstacles spawned during play. It also converts
/// between cells and world points. Cells are 1 wide and 0.9 tall, centred on the origin inside
/// an 8 by 10 area, with y growing upward.
/// </summary>
public class Map
{
    private LevelModel _model;
    private Dictionary<string, GameObject> _templates = new Dictionary<string, GameObject>();
    private List<char> _colors = new List<char>();
    private List<char> _nextColors = new List<char>();

    // Cells whose growing object or slime keeps spreading.
    public List<IntVector2> _growingObjectCreated = new List<IntVector2>();
    public List<IntVector2> _slimeCreated = new List<IntVector2>();

    /// <summary>
    /// The model must already hold the level and the scene templates.
    /// </summary>
    public Map(LevelModel model)
    {
        _model = model;
        GameObject[] templates = { _model._wallHorizontal, _model._wallVertical, _model._wallHorAndVer,
            _model._wallCrackHorizontal, _model._wallCrackVertical, _model._wallCrackHorAndVer,
            _model._wallStoneVertical, _model._wallStoneHorizontal, _model._wallStoneHorAndVer,
            _model._immovableTree, _model._removableMusRed, _model._removableMusBlue, _model._removablePrefab,
            _model._mushroomGrowing, _model._slime, _model._crystal };
        foreach (GameObject template in templates)
            _templates[template.name] = template;

        // Index i of zoonyColors is the colour letter 'A' + i.
        for (int i = 0; i < _model.level.zoonyColors.Length; i++)
            if (_model.level.zoonyColors[i])
                _colors.Add((char)('A' + i));
        for (int i = 0; i < 3; i++)
            _nextColors.Add(RandomColor());
    }

    public static IntVector2 CellInArray(Vector3 position, Vector3 offset)
    {
        // A cell reaches 0.5 left and right of its point, 0.25 below and 0.65 above it.
        return new IntVector2(Mathf.FloorToInt(position.x + 4f - offset.x),
            Mathf.FloorToInt((position.y + 0.25f) / 0.9f + 4.5f - offset.y));
    }

    public Vector3 CellToWorld(IntVector2 cell, Vector3 offset)
    {
        return new Vector3(cell.x + offset.x - 3.5f, (cell.y + offset.y - 4.5f) * 0.9f, 0f);
    }

    /// <summary>
    /// True when a wall stands between two side by side cells: a horizontal wall at (x, y) closes
    /// the edge between rows y and y + 1, a vertical wall at (x, y) the edge between columns x - 1
    /// and x.
    /// </summary>
    public static bool WallBetween(int x1, int y1, int x2, int y2)
    {
        string wall;
        if (x1 == x2)
        {
            wall = LevelController.ins._pathWall[x1, Mathf.Min(y1, y2)];
            return wall != null && (wall.Contains("Horizontal") || wall.Contains("Hor&Ver"));
        }
        wall = LevelController.ins._pathWall[Mathf.Max(x1, x2), y1];
        return wall != null && (wall.Contains("Vertical") || wall.Contains("Hor&Ver"));
    }

    /// <summary>
    /// Puts the prefab's start layout on the board, then zoonyCount zoonies of the level's colours
    /// on free cells, one a frame. With startPlay the level then starts.
    /// </summary>
    public IEnumerator FillTheField(int zoonyCount, bool startPlay)
    {
        // The layer runs column by column, levelHeight cells a column, from the bottom row up.
        for (int i = 0; i < _model._testObjectLayer.Length; i++)
            PutStartObject(_model._testObjectLayer[i], new IntVector2(i / _model.level.levelHeight, i % _model.level.levelHeight));

        for (int i = 0; i < zoonyCount; i++)
        {
            IntVector2 cell = RandomFreeCell();
            _model._map[cell.x, cell.y] = CreateZoonyDuringGame(CellToWorld(cell, _model.offset), RandomColor(), cell.y);
            yield return null;
        }

        if (startPlay)
            LevelController.ins.StartPlay();
    }

    /// <summary>
    /// Returns the colour to spawn now and draws a new one for the end of the three coming, then
    /// shows the three that spawn next, the returned one first, in the board's next-zoonies panel.
    /// </summary>
    public char NextThreeColor()
    {
        char color = _nextColors[0];
        _nextColors.RemoveAt(0);
        _nextColors.Add(RandomColor());
        Transform panel = LevelController.ins.nextZooniesPanel.transform;
        for (int i = 0; i < 3; i++)
        {
            SkeletonAnimation skeleton = panel.GetChild(i).GetComponent<SkeletonAnimation>();
            skeleton.initialSkinName = "Color_" + (i == 0 ? color : _nextColors[i - 1]);
            skeleton.Initialize(true);
        }
        return color;
    }

    /// <summary>
    /// A zoony of colour 'A'..'F', or 'i' for multicolour, cloned from the scene's zoony and sorted
    /// by its row: row 0 at the front.
    /// </summary>
    public GameObject CreateZoonyDuringGame(Vector3 position, char color, int row)
    {
        GameObject zoony = Object.Instantiate(_model._thisClone, position, _model._thisClone.transform.rotation);
        SkeletonAnimation skeleton = zoony.GetComponent<SkeletonAnimation>();
        skeleton.initialSkinName = color == 'i' ? "Color_Multi" : "Color_" + color;
        skeleton.Initialize(true);
        zoony.name = (color == 'i' ? "MulticolorZoony" : "Zoony") + color;
        zoony.tag = "Zoony";
        zoony.GetComponent<Renderer>().sortingOrder = 21 - 2 * row;
        zoony.SetActive(true);
        return zoony;
    }

    /// <summary>
    /// False when one of the eight cells around (x, y) holds a zoony of this colour.
    /// </summary>
    public bool CheckAdjacentZoony(int x, int y, char color)
    {
        for (int i = x - 1; i <= x + 1; i++)
        {
            for (int j = y - 1; j <= y + 1; j++)
            {
                if (!new IntVector2(i, j).CheckBounds(_model.level.levelWidth, _model.level.levelHeight))
                    continue;
                GameObject cell = _model._map[i, j];
                if (cell != null && cell.name.Contains("Zoony") && cell.name[cell.name.Length - 1] == color)
                    return false;
            }
        }
        return true;
    }

    public void CreateRandomImmovable()
    {
        IntVector2 cell = RandomFreeCell();
        _model._map[cell.x, cell.y] = Clone(_model._immovableTree, cell);
    }

    /// <summary>
    /// The cell is taken at once; the mushroom shows after its spawn effect.
    /// </summary>
    public IEnumerator CreateRandomRemovable()
    {
        IntVector2 cell = RandomFreeCell();
        GameObject[] kinds = { _model._removableMusRed, _model._removableMusBlue, _model._removablePrefab };
        GameObject kind = kinds[Random.Range(0, kinds.Length)];
        // The templates are hidden, so the clone stays hidden until it is shown below.
        GameObject removable = Object.Instantiate(kind, CellToWorld(cell, _model.offset), kind.transform.rotation);
        removable.name = kind.name;
        _model._map[cell.x, cell.y] = removable;
        Object.Destroy(Object.Instantiate(Resources.Load("Particals/PFX_Prefab_Spawn_ALK", typeof(GameObject)), removable.transform.position, removable.transform.rotation), 2.5f);
        yield return new WaitForSeconds(0.5f);
        removable.SetActive(true);
    }

    public void CreateRandomGrowingObject()
    {
        Cover(_model._mushroomGrowing, RandomFreeCell(), _model._mapOfGrowingObjects, _model._timerForGrowingObjects, _growingObjectCreated);
    }

    public void CreateRandomSlime()
    {
        Cover(_model._slime, RandomFreeCell(), _model._mapOfSlime, _model._timerForSlime, _slimeCreated);
    }

    /// <summary>
    /// Called once a move.
    /// </summary>
    public void IncreaseTimerOfGrowingObject()
    {
        foreach (IntVector2 cell in _growingObjectCreated)
            _model._timerForGrowingObjects[cell.x, cell.y]++;
    }

    public void IncreaseTimerOfSlime()
    {
        foreach (IntVector2 cell in _slimeCreated)
            _model._timerForSlime[cell.x, cell.y]++;
    }

    public IEnumerator ContinueOnGrowingObject()
    {
        Spread(_model._mushroomGrowing, _model._mapOfGrowingObjects, _model._timerForGrowingObjects, _growingObjectCreated);
        yield break;
    }

    public IEnumerator ContinueOnSlime()
    {
        Spread(_model._slime, _model._mapOfSlime, _model._timerForSlime, _slimeCreated);
        yield break;
    }

    private void PutStartObject(GameObject tile, IntVector2 cell)
    {
        string name = tile.name;
        if (name == "Walkable")
            return;
        if (name == "nonWalkable")
        {
            _model._map[cell.x, cell.y] = tile;
        }
        else if (name.StartsWith("Wall"))
        {
            LevelController.ins._pathWall[cell.x, cell.y] = name;
            LevelController.ins._pathWallObjects[cell.x, cell.y] = Clone(_templates[name], cell);
        }
        else if (name.Contains("Zoony"))
        {
            GameObject zoony = CreateZoonyDuringGame(CellToWorld(cell, _model.offset), name[name.Length - 1], cell.y);
            zoony.name = name;
            if (name.Contains("Sleeping"))
            {
                // The sleep effect must be the zoony's child 0; waking it destroys that child.
                zoony.tag = "SleepingZoony";
                GameObject sleepFX = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Spine_Z_SleepFXContainer", typeof(GameObject)));
                sleepFX.transform.parent = zoony.transform;
                sleepFX.transform.localPosition = new Vector3(0f, 0f, 0f);
                sleepFX.transform.localScale = new Vector3(7f, 7f, 7f);
            }
            _model._map[cell.x, cell.y] = zoony;
        }
        else if (name == "MushroomGrowing")
        {
            Cover(_model._mushroomGrowing, cell, _model._mapOfGrowingObjects, _model._timerForGrowingObjects, _growingObjectCreated);
        }
        else if (name == "SlimeGrowing")
        {
            Cover(_model._slime, cell, _model._mapOfSlime, _model._timerForSlime, _slimeCreated);
        }
        else
        {
            _model._map[cell.x, cell.y] = Clone(_templates[name], cell);
        }
    }

    /// <summary>
    /// Puts a growing object or slime on a free cell or over a zoony. The layer keeps the trapped
    /// zoony, or the object itself when it traps nothing.
    /// </summary>
    private void Cover(GameObject template, IntVector2 cell, GameObject[,] layer, int[,] timer, List<IntVector2> created)
    {
        GameObject cover = Clone(template, cell);
        layer[cell.x, cell.y] = _model._map[cell.x, cell.y] != null ? _model._map[cell.x, cell.y] : cover;
        _model._map[cell.x, cell.y] = cover;
        timer[cell.x, cell.y] = 0;
        created.Add(cell);
    }

    /// <summary>
    /// Every object that has stood two moves grows over a zoony beside it and starts counting again.
    /// Objects destroyed meanwhile are dropped from the list.
    /// </summary>
    private void Spread(GameObject template, GameObject[,] layer, int[,] timer, List<IntVector2> created)
    {
        created.RemoveAll(c => _model._map[c.x, c.y] == null || _model._map[c.x, c.y].name != template.name);
        foreach (IntVector2 cell in created.ToArray())
        {
            if (timer[cell.x, cell.y] < 2)
                continue;
            timer[cell.x, cell.y] = 0;
            List<IntVector2> targets = new List<IntVector2>();
            IntVector2[] sides = { new IntVector2(cell.x + 1, cell.y), new IntVector2(cell.x - 1, cell.y),
                new IntVector2(cell.x, cell.y + 1), new IntVector2(cell.x, cell.y - 1) };
            foreach (IntVector2 side in sides)
            {
                if (side.CheckBounds(_model.level.levelWidth, _model.level.levelHeight)
                    && _model._map[side.x, side.y] != null && _model._map[side.x, side.y].name.Contains("Zoony"))
                    targets.Add(side);
            }
            if (targets.Count > 0)
                Cover(template, targets[Random.Range(0, targets.Count)], layer, timer, created);
        }
    }

    private GameObject Clone(GameObject template, IntVector2 cell)
    {
        GameObject clone = Object.Instantiate(template, CellToWorld(cell, _model.offset), template.transform.rotation);
        clone.name = template.name;
        clone.SetActive(true);
        return clone;
    }

    /// <summary>
    /// The empty cells: those whose _map entry is null; nonWalkable cells, obstacles and zoonies
    /// all fill their cell.
    /// </summary>
    public List<IntVector2> FreeCells()
    {
        List<IntVector2> free = new List<IntVector2>();
        for (int x = 0; x < _model.level.levelWidth; x++)
            for (int y = 0; y < _model.level.levelHeight; y++)
                if (_model._map[x, y] == null)
                    free.Add(new IntVector2(x, y));
        return free;
    }

    private IntVector2 RandomFreeCell()
    {
        List<IntVector2> free = FreeCells();
        return free[Random.Range(0, free.Count)];
    }

    private char RandomColor()
    {
        return _colors[Random.Range(0, _colors.Count)];
    }
}
