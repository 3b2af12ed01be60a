using System;

/// <summary>
/// The rules of one level. LevelSO stores it as an asset; the board layout itself is the
/// WalkableObjLayer of the level's Tiled2Unity prefab. Colour indices of zoonyColors: 0 green (A),
/// 1 red (B), 2 purple (C), 3 blue (D), 4 white (E), 5 brown (F).
/// </summary>
[Serializable]
public class Level
{
    /// <summary>
    /// 1-based map number and the level id listed in MapController.mapsAndLevelsId.
    /// </summary>
    public int mapID;
    public int levelID;

    public int levelWidth;
    public int levelHeight;

    /// <summary>
    /// The board's cells, levelWidth by levelHeight. A 2-D array is not serialized, so LevelModel
    /// sizes it when the level is loaded.
    /// </summary>
    [NonSerialized]
    public int[,] grid;

    /// <summary>
    /// The colours that spawn in this level; a zuper whose colour is off here is shown as unused.
    /// </summary>
    public bool[] zoonyColors = new bool[6];

    /// <summary>
    /// Zoonies put on the board at the start, spawned after a move without a match, and spawned
    /// after a match when spawnZoonyWhenMatch is set.
    /// </summary>
    public int zoonyCount;
    public int zoonyCountSpawn;
    public bool spawnZoonyWhenMatch;
    public int zoonyCountSpawnAfterMatch;

    /// <summary>
    /// A new zoony is not put next to one of its own colour (up to 10 tries).
    /// </summary>
    public bool nonAdjacentSpawn;

    /// <summary>
    /// Cells a second. 5 to 8 also pick LevelController's walk speed.
    /// </summary>
    public int speedOfZoony = 5;

    public int timesToDestroyCrystal = 2;

    /// <summary>
    /// With the check on, one obstacle of the kind is put on the board every N spawned zoonies.
    /// </summary>
    public bool checkForImmovable;
    public int numberForImmovableForSpawn;
    public bool checkForRemovable;
    public int numberForRemovableForSpawn;
    public bool checkForGrowingObj;
    public int numberForGrowingObjForSpawn;
    public bool checkForSlime;
    public int numberForSlimeForSpawn;
}
