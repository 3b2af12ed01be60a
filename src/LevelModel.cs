using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using static MathTools;

/// <summary>
/// The state of the board while a level is played. Creating it loads the level chosen on the
/// map (MapController.mapNumber and levelNumber) from Resources/Levels/Level{map}-{level}.
/// </summary>
public class LevelModel
{
    public Level level;
    public int mapNumber;
    public int levelNumber;

    public Vector3 offset;
    public bool levelInited;
    public char nextColor;

    //Score
    public int Energy;
    public int points;
    public int _combo;
    public int _sets;
    public int _countOfManaInEachSet;
    public int _sumOfComboMultiplier;

    /// <summary>
    /// The set mana multiplier of the current combo tier: x1.5, x2, x3, x4.
    /// </summary>
    public float ComboMultiplier
    {
        get
        {
            switch (_combo)
            {
                case 1: return 1.5f;
                case 2: return 2f;
                case 3: return 3f;
                case 4: return 4f;
            }
            return 1f;
        }
    }

    public float _moveSpeed;
    public Vector3 _cellSize;

    //Board: the object on each cell, the zoony under a growing object or slime, their timers
    public GameObject[,] _map;
    public GameObject[,] _mapOfGrowingObjects;
    public GameObject[,] _mapOfSlime;
    public int[,] _timerForGrowingObjects;
    public int[,] _timerForSlime;
    public int[,] _hitCrystal;
    public int[,] _crystalAnimation;
    public bool[,] _isCrystlHited;
    public GameObject[] _testObjectLayer;

    //Selection and moving
    public GameObject _selectedZoony;
    public GameObject _selectedZoonyWhileMoving;
    public Renderer _selectedZoonyRenderer;
    public SkeletonAnimation _selectedZonnySkeletonAnimation;
    public Transform _selectedZoonyTransform;
    public ZoonyMovementAnimation _selectedZoonyScript;
    public IntVector2 _selectedZoonyPositionOnMap;
    public IntVector2 _selectedZoonyPositionOnMapWhileMoving;
    public Vector3 _nextPosition;
    public Vector3 _startPosition;
    public bool _specialZoony;
    public List<Vector3> _pathSelected;
    public List<IntVector2> _pathDraggedPostions;
    public List<GameObject> _highlightedPathDragged;
    public List<Transform> _animatingTransforms;

    //Scene objects and templates
    public GameObject _pointer;
    public GameObject _pointerSelected;
    public GameObject _multicolorFX;
    public GameObject _selectedTile;
    public GameObject _highLightTile;
    public GameObject _thisClone;
    public GameObject _zzHelperZoony;
    public GameObject _playerInfo;
    public GameObject _wallHorizontal;
    public GameObject _wallVertical;
    public GameObject _wallHorAndVer;
    public GameObject _wallCrackHorizontal;
    public GameObject _wallCrackVertical;
    public GameObject _wallCrackHorAndVer;
    public GameObject _wallStoneVertical;
    public GameObject _wallStoneHorizontal;
    public GameObject _wallStoneHorAndVer;
    public GameObject _immovableTree;
    public GameObject _removableMusRed;
    public GameObject _removableMusBlue;
    public GameObject _removablePrefab;
    public GameObject _mushroomGrowing;
    public GameObject _slime;
    public GameObject _crystal;

    public LevelModel()
    {
        mapNumber = MapController.mapNumber;
        levelNumber = MapController.levelNumber;
        level = ((LevelSO)Resources.Load("Levels/Level" + mapNumber + "-" + levelNumber)).level;
        level.grid = new int[level.levelWidth, level.levelHeight];
    }
}
