/*
 * Sets up and runs one level of a grid board game as a Unity MonoBehaviour that publishes itself
 * through the static ins field. Awake finds scene objects by name, stores them in a new LevelModel
 * and hides them. It builds a Map from that model, allocates per-cell grids, loads the level
 * prefab from Resources, and picks a camera size from which border cells of the loaded layer are
 * named nonWalkable. Update waits for _model.levelInited, routes input by _state and then
 * refreshes the pointer. OnDrawGizmos outlines cells with the same Map and cell size.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using static MathTools;

public partial class LevelController : MonoBehaviour {
    #region PublicMembers
    /// <summary>
    /// Assigned to this in Awake, so it stays null until a LevelController wakes, and it points at
    /// whichever instance woke last.
    /// </summary>
    public static LevelController ins;
    public bool draw;
    public bool drawPosition;
    /// <summary>
    /// Start replaces a value of zero or below with 2.3 seconds, so leaving it unset in the
    /// inspector still yields a delay.
    /// </summary>
    public float timeToShowWinScreen;
    public PlayerInfo playerInfo;
    #endregion

    #region PrivateMembers
    /// <summary>
    /// Holds 1 to 4 after Awake. It is passed to the main camera Animator as CameraSize and selects
    /// the foreground camera's orthographic size.
    /// </summary>
    private int sizeOfCamera;
    private GameObject cameraObj;
    private GameObject cameraObjForeground;
    private GameObject backGround;

    //Variables for empty-widle mana transform
    public int indexOfNewTransformForManaMovemen;
    //Variables for empty-widle mana transform

    private GameObject newTransformForManaMovement;

    public GameObject winPanel;
    public GameObject loosePanel;
    [Header("Object when using zz")]
    public GameObject pauseButton;
    public GameObject scorePanel;
    public GameObject powerPanel;
    public GameObject nextZooniesPanel;
    private GameObject currentZuperZoony;
    private Spine.Unity.SkeletonAnimation currentZuperZoonySA;

    //Amount of "Meter" for each zoony
    [Header("Amount of Meters")]
    public int greenMeterPoint;
    /// <summary>
    /// Meter amounts per color. Awake turns each one into a per-point share stored in the matching
    /// meterPoint field.
    /// </summary>
    public int redMeterPoint;
    public int purpleMeterPoint;
    public int blueMeterPoint;
    public int whiteMeterPoint;
    public int brownMeterPoint;
    //Amount of "Meter" for each zoony

    //Ring Meters
    [Header("Ring Meter")]
    public Image redMeter;
    public Image blueMeter;
    public Image greenMeter;
    public Image whiteMeter;
    public Image brownMeter;
    public Image purpleMeter;
    //Ring Meters

    //GrayZoony Game Objects
    [Header("Gray Zuper Game Objects")]
    public GameObject grayGreenZuper;
    public GameObject grayRedZuper;
    public GameObject grayPurpleZuper;
    public GameObject grayBlueZuper;
    public GameObject grayWhiteZuper;
    public GameObject grayBrownZuper;
    //GrayZoony Game Objects

    //Zoony Game Objects
    [Header("Zuper Game Objects")]
    public GameObject greenZuper;
    public GameObject redZuper;
    public GameObject purpleZuper;
    public GameObject blueZuper;
    public GameObject whiteZuper;
    public GameObject brownZuper;
    //Zoony Game Objects

    //Zoony Buttons
    [Header("Zuper Button")]
    public Button greenZuperButton;
    public Button redZuperButton;
    public Button purpleZuperButton;
    public Button blueZuperButton;
    public Button whiteZuperButton;
    public Button brownZuperButton;
    //Zoony Buttons

    [Header("Zuper Container")]
    //Zoony Container
    public GameObject zuperContainerGreen;
    public GameObject zuperContainerRed;
    public GameObject zuperContainerPurple;
    public GameObject zuperContainerBlue;
    public GameObject zuperContainerWhite;
    public GameObject zuperContainerBrown;
    //Zoony Container

    [Header("Hilight Zuper Button")]
    //Background Highlighen on the Zoony Button
    public GameObject hilightGreen;
    public GameObject hilightRed;
    public GameObject hilightPurple;
    public GameObject hilightBlue;
    public GameObject hilightWhite;
    public GameObject hilightBrown;
    //Background Highlighen on the Zoony Button

    //Combo "popups"
    public GameObject comboObj;
    public GameObject TextContainerObj;
    //Combo "popups"

    //Crack Walls
    public Sprite wallVerCrack;
    public Sprite wallHorCrack;
    //Crack Walls

    bool oneTabForEarth = false;


    [HideInInspector]
    public bool startPlay;

    public bool isMenuPopUp;
    #endregion

    /// <summary>
    /// The six meterPoint fields are written only in Awake. They are hidden from the inspector, so
    /// any serialized value is replaced there.
    /// </summary>
    [HideInInspector]
    public float meterPointGreen;
    [HideInInspector]
    public float meterPointRed;
    [HideInInspector]
    public float meterPointPurple;
    [HideInInspector]
    public float meterPointBlue;
    [HideInInspector]
    public float meterPointWhite;
    [HideInInspector]
    public float meterPointBrown;

    /// <summary>
    /// Created fresh in Awake and handed to the Map built there. It holds the level data, the
    /// hidden template objects and the per-cell grids.
    /// </summary>
    public LevelModel _model;
    private Map _map;
    private MatchingAlgorythm _matchingAlgorythm;
    //Wall
    public String[,] _pathWall;
    /// <summary>
    /// Both wall grids are allocated in Awake with the same levelWidth by levelHeight shape as the
    /// model grids and are indexed [x, y].
    /// </summary>
    public GameObject[,] _pathWallObjects;
    //Wall
    private Action _onWinAction;

    public bool[,] allCheckedWallPositions;

    /// <summary>
    /// Never initialised, so a level starts in Chosing, the first member, whose value is 0.
    /// </summary>
    private State _state;
    /// <summary>
    /// Starts at 0, which reads as NoAction and equally as Matching.
    /// </summary>
    private ActionState _actionState;

    [HideInInspector]
    public int countOfSubCrystal;
    [HideInInspector]
    public int countOfUseSM;
    private GameObject comboMultiplierAnimation;//LowMulti-x2Multi-x3Multi-x4
    private GameObject PFX_P_BonusScoreFX_00;
    private GameObject LongMatchBonus;//z1,...,z10
    //on LongMatchBonus one object for matching z1

    //--Effects--
    public GameObject canvasFXBlack;
    public GameObject canvasFXWhite;
    //--Effects--

    private GameObject canvasUpperUi;
    private GameObject canvasUIGamePlay;

    /// <summary>
    /// Read-only access to the current zuper object; only this class can assign it.
    /// </summary>
    public GameObject CurrentZuperZoonyPro {
        get{ 
            return currentZuperZoony;
        }
    }

    /// <summary>
    /// Read-only handle to the upper canvas found by name in Awake. It is null when no object with
    /// that name exists.
    /// </summary>
    public GameObject CanvasUpperUi {
        get{ 
            return canvasUpperUi;
        }
    }

    /// <summary>
    /// Phases of a turn. Update handles input only in Chosing, Moving and Putting; in the other
    /// states it only refreshes the pointer.
    /// </summary>
    public enum State
    {
        Chosing,
        Moving,
        Putting,
        Matching,
        MatchingOnStart,
        Win,
        Loose
    }

    /// <summary>
    /// The idle state is written as Matching and read as NoAction, so both are 0. The powers 1..6
    /// are the zuper button numbers that SetActionState casts.
    /// </summary>
    public enum ActionState
    {
        NoAction = 0,
        /// <summary>
        /// Because Matching shares the value 0 with NoAction, a comparison against either name
        /// matches the idle value, and ToString on 0 may return either name.
        /// </summary>
        Matching = 0,
        RemoveRow = 1,
        RemoveColumn = 2,
        RemoveDiagonal = 3,
        Multicolor = 4,
        EarthQuake = 5,
        WakeUpSleeping = 6,
        StarPowerRx = 7,
        /// <summary>
        /// All has no explicit value, so it follows StarPowerRx as 8, and the members after it
        /// count up to Line = 15.
        /// </summary>
        All,
        Switch,
        Shuffle,
        Explosion,
        Immomortal,
        Growing,
        Potion,
        Line
    }

    /// <summary>
    /// One-cell offsets built in Awake from _model._cellSize (1, 0.9): up and down move 0.9 in y,
    /// left and right move 1 in x.
    /// </summary>
    private Vector3 up;
    private Vector3 down;
    private Vector3 left;
    private Vector3 right;

    /// <summary>
    /// Cell point outlined by OnDrawGizmos when drawPosition is set.
    /// </summary>
    private Vector3 positionSelected;

    private IntVector2 startPosition;
    private IntVector2 endPosition;

    //Setting Zoony for moving
    private bool isZoonySelected;
    private bool isMoveByDragging;

    //Activate to move zoony only by dragging
    private bool testSelectByDrag;
    private bool selectingZoonyWhenMoving;
    private IntVector2 cellPositionWhileMoving;
    //Activate to move zoony only by dragging

    //Position for not selected Zoony while putting
    private bool selectingWhilePutting;
    private IntVector2 cellPositionWhilePutting;
    //Position for not selected Zoony while putting

    //Variables for AnimatingZoony
    private int fromWaypointIndex;
    public float percentBetweenWaypoints;
    public int indexLayer;
    private Vector3 velocity;
    private float moveSpeedAnimation;
    public List<IntVector2> allPositionsSelected = new List<IntVector2>();
    public List<IntVector2> allPositionsAvailable = new List<IntVector2>();
    public IntVector2[] shortPath;//Path 
    //Variables for AnimatingZoony

    //Variables for Power
    private int powerName;
    private int currentPowerName;
    //Variables for Power

    //For Immovable/Removable objects
    private int counterForImmo = -1;
    /// <summary>
    /// These spawn counters start at -1 and are replaced in Awake by the level's spawn numbers.
    /// </summary>
    private int counterForRemo = -1;
    //For Immovable/Removable objects

    //For growing objects
    private int counterForGrowingObj = -1;
    //For growing objects
    //For slime btn
    private int counterForSlime = -1;
    //For slime btn
    //For test level
    [HideInInspector]
    public int countOfMoves = -1;

    private int countOfCurrentSleepingZoonies;
    private GameObject[] currentSleepingObjects;

    private int points;

    private int currentMana;
    private int currentCrystalCount;
    //For information panel
    private int currentCombo;

    /// <summary>
    /// Set once in Awake to the Resources path of the level prefab.
    /// </summary>
    private string url = string.Empty;

    /// <summary>
    /// Public, so it is serialized, but Awake always overwrites it with
    /// level.timesToDestroyCrystal, so neither the initializer nor an inspector value survives
    /// Awake.
    /// </summary>
    public int timesForDestroyCrystal = 2;//one more - for testing 

    private List<IntVector2> multicolorPos = new List<IntVector2>();
    private List<IntVector2> sleepingPos = new List<IntVector2>();

    public GameObject GMMana;
    private Animator GMManaAnimator;
    private bool isGMManaAnimationPlayed;

    //--Colors--
    private bool isGreenFilled;
    private bool isRedFilled;
    private bool isPurpleFilled;
    private bool isBlueFilled;
    private bool isWhiteFilled;
    private bool isBrownFilled;
    //--Colors--

    [SerializeField]
    private Text currentManaText;
    [SerializeField]
    private Text totalManaText;

    public float speedFor5 = 1.92f;
    public float speedFor6 = 2.25f;
    public float speedFor7 = 2.9f;
    public float speedFor8 = 3f;

    //Finishing the game
    public bool isLevelFinish;
    //Finishing the game

    private string zuperColor = string.Empty;

    private List<GameObject> allParticals = new List<GameObject>();

    public float timeToDestroyManaPos = 5f;//every 5 seconds I destroy all pointerDestruction
    public float timeToDestroyManaParticle = 3f;//every 3 seconds I destroy all particles

    public List<MathTools.IntVector2> allTilePositions = new List<IntVector2>();
    public float timeForCanvaeFadeOut = 2f;

    private List<IntVector2> newZooniesPosition = new List<IntVector2>();

    #region Awake
    /// <summary>
    /// Order matters here. GameObject.Find skips inactive objects, so each template is found before
    /// it is hidden, and after that the model reference is the only way back to it. The foreground
    /// camera is found before the upper canvas that needs it. The main camera and background are
    /// found before the size logic moves them.
    /// </summary>
    private void Awake()
    {
        ins = this;

        GameObject soundManager = GameObject.Find("SoundManager");
        // Music and icon updates run only when a GameObject named SoundManager is in the scene;
        // otherwise the level starts without them.
        if (soundManager != null) {
            SoundManager.ins.PlayGameBoardMusic();
            UI_Manager_script.ins.MusicIcon(SoundManager.ins.GetMusic);
            UI_Manager_script.ins.SoundIcon(SoundManager.ins.GetSound);
        }

        cameraObjForeground = GameObject.Find("Main Camera For CanvasUI");
     
        //So far is not tested - it should works but not shore
        canvasUpperUi = GameObject.Find("Canvas Upper UI");
        if (canvasUpperUi != null) {
            // Hides the canvas's first child and makes the canvas render through the foreground
            // camera found just above.
            canvasUpperUi.transform.GetChild(0).gameObject.SetActive(false);
            canvasUpperUi.GetComponent<Canvas>().worldCamera = cameraObjForeground.GetComponent<Camera>();
        }
        //So far is not tested - it should works but not shore

        canvasUIGamePlay = GameObject.Find("Canvas");
        #region PlayerInfo
        //PlayerInfo
        // This is an explicit cast. A missing asset gives null, and an asset of another type
        // throws.
        playerInfo = (PlayerInfo)Resources.Load("PlayerInfo/PlayerInfo");
        #endregion
        #region LevelModel
        //LevelModel
        _model = new LevelModel();

        _model._highlightedPathDragged = new List<GameObject>();
        _model._pathDraggedPostions = new List<IntVector2>();
        _model._pathSelected = new List<Vector3>();

        // Cells are 1 wide and 0.9 tall. The direction vectors and the gizmo outlines are derived
        // from this value.
        _model._cellSize = new Vector3(1, 0.9f, 0);

        //--Zuper Helper--
        _model._zzHelperZoony = GameObject.Find("ZZ_Helper_Zoony");
        _model._zzHelperZoony.SetActive(false);
        //--Zuper Helper--

        _model._playerInfo = GameObject.Find("PlayerInfo");

        //DefinePositions
        up = new Vector3(0, _model._cellSize.y, 0);
        down = new Vector3(0, -_model._cellSize.y, 0);
        right = new Vector3(_model._cellSize.x, 0, 0);
        left = new Vector3(-_model._cellSize.x, 0, 0);
        //DefinePositions

        //Camera
        cameraObj = GameObject.Find("Main Camera");
        //BackGround
        backGround = GameObject.Find("BG");
        //CombotMultiplier
        comboMultiplierAnimation = GameObject.Find("ComboMultiplierFX");
        //BonusScore
        PFX_P_BonusScoreFX_00 = GameObject.Find("PFX_P_BonusScoreFX_00_Root");
        LongMatchBonus = GameObject.Find("LongMatchBonus");//z1,...,z10
        //Empty-widle mana transform
        indexOfNewTransformForManaMovemen = 0;
        newTransformForManaMovement = GameObject.Find("WP1");
        newTransformForManaMovement.SetActive(false);
        //Empty-widle mana transform
        _model._pointer = GameObject.Find("Pointer");
        _model._pointerSelected = GameObject.Find("PointerSelected");
        _model._pointerSelected.SetActive(false);
        _model._pointer.SetActive(false);
        _model._multicolorFX = GameObject.Find("MulticolorFX");
        _model._multicolorFX.SetActive(false);
        _model._selectedTile = GameObject.Find("SelectedTile");
        _model._selectedTile.SetActive(false);
        _model._highLightTile = GameObject.Find("HighLigtedTiled");
        _model._highLightTile.SetActive(false);
        // The scene object carrying ZoonyMovementAnimation is kept as a hidden clone, and its
        // position at this moment is stored as _startPosition.
        _model._thisClone = FindObjectOfType<ZoonyMovementAnimation>().gameObject;
        _model._thisClone.SetActive(false);
        _model._startPosition = _model._thisClone.transform.position;
        _model._animatingTransforms = new List<Transform>();
        //Find Walls  
        _model._wallHorizontal = GameObject.Find("WallHorizontal");
        _model._wallHorizontal.SetActive(false);
        _model._wallVertical = GameObject.Find("WallVertical");
        _model._wallVertical.SetActive(false);
        _model._wallHorAndVer = GameObject.Find("WallHor&Ver");
        _model._wallHorAndVer.SetActive(false);
        _model._wallCrackHorizontal = GameObject.Find("WallCrackHorizontal");
        _model._wallCrackHorizontal.SetActive(false);
        _model._wallCrackVertical = GameObject.Find("WallCrackVertical");
        _model._wallCrackVertical.SetActive(false);
        _model._wallCrackHorAndVer = GameObject.Find("WallCrackHor&Ver");
        _model._wallCrackHorAndVer.SetActive(false);
        //Find StoneWallPrefabs
        _model._wallStoneVertical = GameObject.Find("WallStoneVertical");
        _model._wallStoneVertical.SetActive(false);
        _model._wallStoneHorizontal = GameObject.Find("WallStoneHorizontal");
        _model._wallStoneHorizontal.SetActive(false);
        _model._wallStoneHorAndVer = GameObject.Find("WallStoneHor&Ver");
        _model._wallStoneHorAndVer.SetActive(false);
        //Find StoneWallPrefabs
        _model._immovableTree = GameObject.Find("ImmovableTree");
        _model._immovableTree.SetActive(false);
        _model._removableMusRed = GameObject.Find("RemovableRedMushroom");
        _model._removableMusRed.SetActive(false);
        _model._removableMusBlue = GameObject.Find("RemovableBlueMushroom");
        _model._removableMusBlue.SetActive(false);
        _model._removablePrefab = GameObject.Find("Removable");
        _model._removablePrefab.SetActive(false);
        _model._mushroomGrowing = GameObject.Find("MushroomGrowing");
        _model._mushroomGrowing.SetActive(false);
        //For slime
        _model._slime = GameObject.Find("SlimeGrowing");
        _model._slime.SetActive(false);
        //Find Multy Color
        _model._crystal = GameObject.Find("RemovableCrystal");
        _model._crystal.SetActive(false);

        // The Map receives the model before the grids below are allocated on it.
        _map = new Map(_model);

        // Every per-cell grid here and below is sized [levelWidth, levelHeight] from the model's
        // level, so indexes run x first, then y.
        _model._map = new GameObject[_model.level.levelWidth, _model.level.levelHeight];
        _model._mapOfGrowingObjects = new GameObject[_model.level.levelWidth, _model.level.levelHeight];
        _model._timerForGrowingObjects = new int[_model.level.levelWidth, _model.level.levelHeight];
        //For Slime
        _model._mapOfSlime = new GameObject[_model.level.levelWidth, _model.level.levelHeight];
        _model._timerForSlime = new int[_model.level.levelWidth, _model.level.levelHeight];
        //For Slime
        _model._hitCrystal = new int[_model.level.levelWidth, _model.level.levelHeight];
        _model._crystalAnimation = new int[_model.level.levelWidth, _model.level.levelHeight];
        _model._isCrystlHited = new bool[_model.level.levelWidth, _model.level.levelHeight];

        timesForDestroyCrystal = _model.level.timesToDestroyCrystal;

        // Builds the prefab path from the map and level numbers: mapID 2 and levelID 5 give
        // Tiled2Unity/Prefabs/Level2-5.
        url = "Tiled2Unity/Prefabs/Level" + _model.level.mapID + "-" + _model.level.levelID;
        //-----Create Level-----\\
       
        GameObject obj = Instantiate(Resources.Load(url, typeof(GameObject))) as GameObject;
        // The layer is searched after the level prefab is instantiated, and its children are
        // copied in sibling order, so index i is the i-th child. The border checks below depend on
        // that order.
        _model._testObjectLayer = new GameObject[GameObject.Find("WalkableObjLayer").transform.childCount];

        for (int i = 0; i < _model._testObjectLayer.Length; i++) {
            _model._testObjectLayer[i] = GameObject.Find("WalkableObjLayer").transform.GetChild(i).gameObject;
        }
        UnityEngine.Debug.Log(_model._testObjectLayer.Length);
        // Default size. It stays 1 when the child count is neither 80 nor 70, and in that case the
        // prefab also keeps its own position and scale.
        sizeOfCamera = 1;
        // With 80 children the indexes tested are the outer ring of a 10 by 8 layout: 0-9 the
        // first row, 70-79 the last, 10 to 60 the left column and 19 to 69 the right.
        // checkChildren stays true only if every ring child is named nonWalkable; the loop stops
        // at the first that is not.
        if (_model._testObjectLayer.Length == 80) {
            UnityEngine.Debug.Log("Length = 80");
            obj.transform.localPosition = new Vector3(-4.94f, 4.19f, 0);
            obj.transform.localScale = new Vector3(0.0112283f, 0.0112283f, 0);
            bool checkChildren = true;
            for (int i = 0; i < _model._testObjectLayer.Length; i++) {

                if (i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 5 || i == 6 || i == 7 ||
                    i == 8 || i == 9 || i == 19 || i == 29 || i == 39 || i == 49 || i == 59 || i == 69 || i == 10 ||
                   i == 20 || i == 30 || i == 40 || i == 50 || i == 60 || i == 70 || i == 71 || i == 72 || i == 73 ||
                   i == 74 || i == 75 || i == 76 || i == 77 || i == 78 || i == 79) {
                    if (_model._testObjectLayer[i].name != "nonWalkable") {
                        checkChildren = false;
                        break;
                    }
                }
            }
            // Closed ring: size 1 on a 1125 by 2436 screen, otherwise size 2 with the main camera
            // and background both lowered by 0.35. Open ring: size 4 on that screen, otherwise
            // size 1.
            if (checkChildren) {
                if (UnityEngine.Screen.width == 1125 && UnityEngine.Screen.height == 2436) {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (1)");
                    sizeOfCamera = 1;
                }
                else {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (2)");
                    sizeOfCamera = 2;
                    cameraObj.transform.localPosition = new Vector3(cameraObj.transform.localPosition.x
                                                                                                     , cameraObj.transform.localPosition.y - 0.35f
                                                                                                     , cameraObj.transform.localPosition.z);
                    backGround.transform.localPosition = new Vector3(backGround.transform.localPosition.x
                                                                 , backGround.transform.localPosition.y - 0.35f
                                                                 , backGround.transform.localPosition.z);
                }
            }
            else {
                if (UnityEngine.Screen.width == 1125 && UnityEngine.Screen.height == 2436) {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (4)");
                    sizeOfCamera = 4;
                }
                else {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (1)");
                    sizeOfCamera = 1;
                }
            }
        }
        else if (_model._testObjectLayer.Length == 70) {
            UnityEngine.Debug.Log("Length = 70");
            bool checkChildrenVertical = true;
            bool checkChildrenHorizontal = true;
            obj.transform.localPosition = new Vector3(-4.43f, 4.19f, 0);
            obj.transform.localScale = new Vector3(0.0112283f, 0.0112283f, 0);
            for (int i = 0; i < _model._testObjectLayer.Length; i++) {
                if (i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 5 || i == 6 || i == 7 || i == 8 || i == 9 ||
                              i == 60 || i == 61 || i == 62 || i == 63 || i == 64 || i == 65 || i == 66 || i == 67 || i == 68 || i == 69) {
                    if (_model._testObjectLayer[i].name != "nonWalkable") {
                        checkChildrenVertical = false;
                        break;
                    }
                }
            }

            for (int i = 0; i < _model._testObjectLayer.Length; i++) {
                if (i == 0 || i == 9 || i == 19 || i == 29 || i == 39 || i == 49 || i == 59 || i == 10 || i == 20 ||
                               i == 30 || i == 40 || i == 50 || i == 60 || i == 69) {
                    if (_model._testObjectLayer[i].name != "nonWalkable") {
                        checkChildrenHorizontal = false;
                        break;
                    }
                }
            }
            // Both tests true gives size 3 and a 0.55 shift down. Only the columns closed gives
            // size 1 on a 1125 by 2436 screen, else size 2 with the same shift. Every other case,
            // including closed rows with open columns, gives 4 on that screen and 1 elsewhere.
            if (checkChildrenVertical && checkChildrenHorizontal) {
                UnityEngine.Debug.Log("horizontalIsNull " + checkChildrenHorizontal + "  vericalIsNull " + checkChildrenVertical);
                UnityEngine.Debug.Log("changeSizeOfCamera to (3)");
                sizeOfCamera = 3;
                cameraObj.transform.localPosition = new Vector3(cameraObj.transform.localPosition.x
                                                                                                , cameraObj.transform.localPosition.y - 0.55f
                                                                                                , cameraObj.transform.localPosition.z);
                backGround.transform.localPosition = new Vector3(backGround.transform.localPosition.x
                                                                        , backGround.transform.localPosition.y - 0.55f
                                                                        , backGround.transform.localPosition.z);
            }
            else if (checkChildrenHorizontal) {
                UnityEngine.Debug.Log("horizontalIsNull " + checkChildrenHorizontal + "  vericalIsNull " + checkChildrenVertical);
                if (UnityEngine.Screen.width == 1125 && UnityEngine.Screen.height == 2436) {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (1)");
                    sizeOfCamera = 1;
                }
                else {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (2)");
                    sizeOfCamera = 2;
                    cameraObj.transform.localPosition = new Vector3(cameraObj.transform.localPosition.x
                                                                    , cameraObj.transform.localPosition.y - 0.55f
                                                                    , cameraObj.transform.localPosition.z);
                    backGround.transform.localPosition = new Vector3(backGround.transform.localPosition.x
                                                                    , backGround.transform.localPosition.y - 0.55f
                                                                    , backGround.transform.localPosition.z);
                }
            }
            else {
                UnityEngine.Debug.Log("horizontalIsNull " + checkChildrenHorizontal + "  vericalIsNull " + checkChildrenVertical);
                if (UnityEngine.Screen.width == 1125 && UnityEngine.Screen.height == 2436) {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (4)");
                    sizeOfCamera = 4;
                }
                else {
                    UnityEngine.Debug.Log("changeSizeOfCamera to (1)");
                    sizeOfCamera = 1;
                }
            }
        }

        //BackGrounds
        cameraObj.GetComponent<Animator>().enabled = true;
        // The same size then picks the foreground camera's orthographic size: 1 to 7.2, 2 to 6.5,
        // 3 to 5.57, 4 to 9.
        cameraObj.GetComponent<Animator>().SetInteger("CameraSize", sizeOfCamera);
        if (sizeOfCamera == 1) {
            cameraObjForeground.GetComponent<Camera>().orthographicSize = 7.2f;
        }
        else if (sizeOfCamera == 2) {
            cameraObjForeground.GetComponent<Camera>().orthographicSize = 6.5f;
        }
        else if (sizeOfCamera == 3) {
            cameraObjForeground.GetComponent<Camera>().orthographicSize = 5.57f;
        }
        else if (sizeOfCamera == 4) {
            cameraObjForeground.GetComponent<Camera>().orthographicSize = 9f;
        }
        // Copies the main camera's x and y after any shift above, so doing this earlier would
        // leave the foreground camera 0.35 or 0.55 higher. Its z is forced to 0.
        cameraObjForeground.transform.localPosition = new Vector3(cameraObj.transform.localPosition.x
                                                                , cameraObj.transform.localPosition.y
                                                                , 0);

        // Spawn counters and zoony speed are read directly from the level data.
        counterForImmo = _model.level.numberForImmovableForSpawn;
        counterForRemo = _model.level.numberForRemovableForSpawn;

        counterForGrowingObj = _model.level.numberForGrowingObjForSpawn;

        counterForSlime = _model.level.numberForSlimeForSpawn;

        _model._moveSpeed = _model.level.speedOfZoony;

        // Each share is the reciprocal of its amount: greenMeterPoint = 20 gives 0.05. An amount
        // of 0 gives float infinity rather than an exception, because the int is promoted to float
        // before dividing.
        meterPointGreen = 1f / (greenMeterPoint);
        meterPointRed = 1f / (redMeterPoint);
        meterPointPurple = 1f / (purpleMeterPoint);
        meterPointBlue = 1f / (blueMeterPoint);
        meterPointWhite = 1f / (whiteMeterPoint);
        meterPointBrown = 1f / (brownMeterPoint);

        //Wall
        _pathWall = new string[_model.level.levelWidth, _model.level.levelHeight];
        _pathWallObjects = new GameObject[_model.level.levelWidth, _model.level.levelHeight];
        //Wall
        //Wall help
        allCheckedWallPositions = new bool[_model.level.levelWidth, _model.level.levelHeight];
        //Wall help
        #endregion
    }
    #endregion

    // Use this for initialization
    #region Start
    private void Start() {

        // Falls back to 2.3 seconds when the inspector value is zero or negative. Start runs
        // before this object's first Update, so the default is in place by then.
        if (timeToShowWinScreen <= 0) {
            timeToShowWinScreen = 2.3f;
        }
    }
    #endregion

    #region onDraw_Gizmos
    /// <summary>
    /// Called by the editor for drawing. The grid part reads _model and _map, which exist only
    /// after Awake.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Each set of four lines outlines a rectangle around a point p. Halving the sums gives x
        // from p.x-0.5 to p.x+0.5 and y from p.y-0.25 to p.y+0.65: a 1 by 0.9 cell raised 0.2 by
        // the 0.4 offset.
        float multiX = 0.5f;
        float multiY = 0.5f;
        if (drawPosition)
        {
            Gizmos.DrawLine((positionSelected + down + new Vector3(0, 0.4f, 0) + (positionSelected + left)) * multiY, (positionSelected + up + new Vector3(0, 0.4f, 0) + (positionSelected + left)) * multiY);
            Gizmos.DrawLine((positionSelected + down + new Vector3(0, 0.4f, 0) + (positionSelected + right)) * multiY, (positionSelected + up + new Vector3(0, 0.4f, 0) + (positionSelected + right)) * multiY);
            Gizmos.DrawLine((positionSelected + left + (positionSelected + down + new Vector3(0, 0.4f, 0))) * multiX, (positionSelected + right + (positionSelected + down + new Vector3(0, 0.4f, 0))) * multiX);
            Gizmos.DrawLine((positionSelected + left + (positionSelected + up + new Vector3(0, 0.4f, 0))) * multiX, (positionSelected + right + (positionSelected + up + new Vector3(0, 0.4f, 0))) * multiX);
        }

        // draw gates only the whole grid, while drawPosition gates only the single cell above, so
        // either can be on alone.
        if (!draw)
            return;

        for (int i = 0; i < _model.level.levelWidth; i++)
        {
            for (int j = 0; j < _model.level.levelHeight; j++)
            {
                // Cell centres come from Map.CellToWorld with the model offset, so the outlines
                // follow the same cell-to-world mapping as the board.
                Vector3 positionCell = _map.CellToWorld(new IntVector2(i, j), _model.offset);

                Gizmos.DrawLine((positionCell + down + new Vector3(0, 0.4f, 0) + (positionCell + left)) * multiY, (positionCell + up + new Vector3(0, 0.4f, 0) + (positionCell + left)) * multiY);
                Gizmos.DrawLine((positionCell + down + new Vector3(0, 0.4f, 0) + (positionCell + right)) * multiY, (positionCell + up + new Vector3(0, 0.4f, 0) + (positionCell + right)) * multiY);
                Gizmos.DrawLine((positionCell + left + (positionCell + down + new Vector3(0, 0.4f, 0))) * multiX, (positionCell + right + (positionCell + down + new Vector3(0, 0.4f, 0))) * multiX);
                Gizmos.DrawLine((positionCell + left + (positionCell + up + new Vector3(0, 0.4f, 0))) * multiX, (positionCell + right + (positionCell + up + new Vector3(0, 0.4f, 0))) * multiX);
            }
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Nothing runs until _model.levelInited is true, neither input handling nor the pointer
    /// update.
    /// </summary>
    private void Update()
    {
        #region Controllers
        if (_model.levelInited == false)
            return;
        switch (_state)
        {
            case State.Chosing:
                UpdateControls();
                break;

            case State.Moving:
                // Moving order: the velocity is computed first, the sorting layer is smoothed from
                // the row of the zoony's current cell, and the animation is chosen from that
                // velocity. Only then is the transform moved and the drag input checked.
                velocity = CalculateZoonyMovement();
                //Sortuanj main function
                SmothSortingLayerWhenMoving(Map.CellInArray(_model._selectedZoony.transform.position, _model.offset).y);
                SetAnimation(_model._selectedZoonyScript, velocity);
                // Translate without a space argument moves along the transform's local axes by the
                // full velocity each frame.
                _model._selectedZoonyTransform.Translate(velocity);
                UpdateControlsWhenMoving();

                break;

            case State.Putting:
                UpdateControlsWhenPuttings();

                break;
        }
        #endregion
        #region PointerHelper
        // Runs after the switch in every state once the level is initialised, including Matching,
        // Win and Loose.
        UpdatePointer();
        #endregion

    }
    #endregion
}
