/*
 * Drives the pre-level quest screen and the in-game quest panel for one board level. On Start it
 * has QuestsManager load the quest for the current map and level. It then builds the pre-level
 * screen through ShowQuest, which calls ShowSR and the layout helpers, and builds the compact
 * in-game panel through PowerUI. StartQuest spends a heart, hides the screen, starts
 * LevelController and turns the screen's counters into progress text such as "0/12". During play,
 * other code reports progress through the Update* methods: they show remaining amounts on the
 * in-game panel and done amounts on the quest screen, and switch on an object from hookPowerUI
 * when a goal is reached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CotcSdk;

/// <summary>
/// Scene component that owns every quest-related UI reference in the Inspector. Its fields fall
/// into three groups: state for the pre-level screen, state for the in-game panel, and the colour
/// sprites. Other scripts reach it through the static ins, so it assumes one instance per scene.
/// </summary>
public class LevelLauncher : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start onward; if a second instance ever
    /// awoke, the later one would replace it.
    /// </summary>
    public static LevelLauncher ins;

    /// <summary>
    /// Set by PowerUIClicked so that CloseQuest knows the quest screen was opened from the in-game
    /// panel and not from the pause menu.
    /// </summary>
    bool powerUIClicked;
    /// <summary>
    /// Found in Start; StartQuest, ShowQuest and the layout checks read level data and counters
    /// from it, so Start must run before any of them.
    /// </summary>
    LevelController _levelController;

    [SerializeField]
    GameObject blackPanel;
    /// <summary>
    /// Objects whose active state is always the opposite of blackPanel and initialUI, as MenuMode
    /// sets them.
    /// </summary>
    public GameObject[] _menuGO;
    [SerializeField]
    private GameObject initialUI;
    [SerializeField]
    private Text questObjectiveText;

    [Header("PreLevelScreen")]
    public GameObject coreQuest;
    public GridLayoutGroup srGrid;
    public GameObject moveSR;
    public GameObject useZuperSR;
    public GameObject dontUseZuperSR;
    public GameObject subCrystalSR;
    public GameObject rootOfSR;
    public Text levelNumberText;

    public GameObject panelTopButtons;
    public GameObject panelBottomButtons;
    public GameObject heartAnimator;

    public GameObject panelBeforeHeartRewardedPopup;
    public GameObject panelAfterHeartRewardedPopup;
    
    public GameObject specificColors;
    public GameObject orderColors;
    public GameObject extreme;
    /// <summary>
    /// Collected amount shown on the quest screen as "collected/target"; it only rises, through
    /// UpdateZoonyCountText. zoonyCountInPowerUI holds the matching remaining amount.
    /// </summary>
    public int zoonyCountInQuestUI;
    public Text zoonyCountQuestUIText;
    public int manaCountInQuestUI;
    public Text manaCountQuestUIText;
    public int crystalCountInQuestUI;
    public Text crystalCountQuestUIText;
    /// <summary>
    /// For each colour, *CountQuestUI is the amount collected so far and *CountMustCollectQuestUI
    /// is the target read from QuestsManager in ShowQuest. UpdateColorsCountText raises the first
    /// until it equals the second, and StartQuest prints both as "a/b".
    /// </summary>
    int greenCountQuestUI;
    int greenCountMustCollectQuestUI;
    int redCountQuestUI;
    int redCountMustCollectQuestUI;
    int purpleCountQuestUI;
    int purpleCountMustCollectQuestUI;
    int blueCountQuestUI;
    int blueCountMustCollectQuestUI;
    int whiteCountQuestUI;
    int whiteCountMustCollectQuestUI;
    int brownCountQuestUI;
    int brownCountMustCollectQuestUI;
    public Text moveCountQuestUIText;
    public Text zuperCountQuestUIText;
    public Text subCrystalQuestUIText;

    public Text heartAmountText;

    [Header("Power UI")]
    public GameObject[] hookPowerUI;
    public GameObject blackFullImage;
    public GameObject coreQuestPowerUI;
    public GameObject specialRulePowerUI;
    public LayoutElement powerLayout;
    public RectTransform powerRectTransform;
    public RectTransform coreRectTransform;
    public RectTransform srRectTransform;

    [Header("Core Quest")]
    public GameObject clearBoardQuest;
    public GameObject manaQuest;
    public GameObject crystalQuest;
    public GameObject anyZoonyQuest;
    public GameObject orderQuest;
    public GameObject colorsQuest;

    [Header("Colors")]
    public GameObject greenZoony;
    public GameObject redZoony;
    public GameObject purpleZoony;
    public GameObject blueZoony;
    public GameObject whiteZoony;
    public GameObject brownZoony;

    [Header("Text")]
    int zoonyCountInPowerUI;
    public Text zoonyCountPowerUiText;
    int manaCountInPowerUI;
    public Text manaCountText;
    int crystalCountInPowerUI;
    public Text crystalCountText;
    [HideInInspector]
    public char[] _specificColor;
    [HideInInspector]
    public int greenCount;
    [HideInInspector]
    public int redCount;
    [HideInInspector]
    public int purpleCount;
    [HideInInspector]
    public int blueCount;
    [HideInInspector]
    public int whiteCount;
    [HideInInspector]
    public int brownCount;
    public Text greenCountText;
    public Text redCountText;
    public Text purpleCountText;
    public Text blueCountText;
    public Text whiteCountText;
    public Text brownCountText;
    /// <summary>
    /// Colour sequence for a "ByOrder" quest, copied from QuestsManager in PowerUI.
    /// UpdateColorOrders indexes into it, so PowerUI must have run before that method is called.
    /// </summary>
    char[] _colors;
    public Image currenColorOrder;
    public Text countOfOrdersText;
    public Sprite greenSprite;
    public Sprite redSprite;
    public Sprite purpleSprite;
    public Sprite blueSprite;
    public Sprite whiteSprite;
    public Sprite brownSprite;

    string _questName;
    /// <summary>
    /// Snapshot of the special-rule targets taken in PowerUI. A negative _countOfSpecialMove
    /// selects the "don't use" rule; a positive one selects "use N".
    /// </summary>
    int _countOfMove;
    int _countOfSpecialMove;
    int _countOfSubCrystal;

    public Text countOfMoveText;
    public Text countOfSpecialMoveText;
    public Text countOfSubCrystalText;
    /// <summary>
    /// Set when the quest screen is opened from the pause menu, so that CloseQuest brings the pause
    /// popup back; CloseQuest clears it.
    /// </summary>
    public bool showQuestFromPauseMenu;
    public GameObject popUpPauseMenu;

    /// <summary>
    /// ShowQuest sets exactly one of these for a quest: big when a colour or order quest has more
    /// than four colours, small otherwise. ShowPreQuest reads them to pick an animator layout.
    /// </summary>
    bool isBigQuest;
    bool isSmallQuest;
    /// <summary>
    /// Both counters go up together in ShowSR, once for each special-rule panel it switches on.
    /// They are never reset here, so ShowSR is expected to run only once per level load.
    /// </summary>
    int countOfSubQuest;
    int countOfSR;

    public Animator preLevelAnimator;

    /// <summary>
    /// Registers the singleton before any Start runs, so other components can use LevelLauncher.ins
    /// in their own Start.
    /// </summary>
    private void Awake()
    {
        ins = this;
    }
    /// <summary>
    /// The order matters. QuestsManager.SetCurrentQuest has to fill its fields before ShowQuest and
    /// PowerUI read them, and _levelController has to be found first because ShowQuest reads
    /// zoonyCountSpawn from its level data. MenuMode(true) shows the pre-level screen over the
    /// board.
    /// </summary>
    void Start()
    {
        GAManager.ins.CurrentScreenLog("Gameboard Scene, Map " + MapController.mapNumber + " Level " + MapController.levelNumberVase);
        _levelController = FindObjectOfType<LevelController>();
        QuestsManager.ins.SetCurrentQuest(_levelController._model.level.mapID, _levelController._model.level.levelID);
        MenuMode(true);

        ShowQuest();

        PowerUI();

        // The save happens only when a player-info object is present on the model; without it the
        // level is shown, but the last-played level is not recorded.
        if (_levelController._model._playerInfo != null)
        {
            PlayerInfoManager.ins.UpdateLastLevelPlayed(_levelController._model.mapNumber, _levelController._model.levelNumber);
            _levelController._model._playerInfo.GetComponent<PlayerInfoManager>().SaveLocalFile();
        }
    }

    /// <summary>
    /// Called when the player confirms starting the level. With no hearts left it opens the
    /// heart-for-video popup and returns before anything is spent or started.
    /// </summary>
    public void StartQuest()
    {
        Debug.Log("StartQuest");
        SoundManager.ins.PlayCloseUI();
        GAManager.ins.LevelStart(MapController.mapNumber, MapController.levelNumberVase);
        // A value of 0 or less blocks the start; for example, with 0 hearts the level stays on the
        // pre-level screen with the popup on top.
        if (_levelController.playerInfo.info.hearts < 1)
        {
            Debug.LogError("No heart to play");

            ClickOnBeforeRewardedVideoHeart(true);

            return;
        }
        // Hides the menu and starts the board. The callback passed to Init turns the menu back on,
        // so the pre-level screen comes back whenever LevelController calls it.
        MenuMode(false);
        _levelController.Init(() => MenuMode(true));
        if (_levelController._model._playerInfo != null)
        {
            // A heart is spent only after Init has been called, and only when player info exists.
            // The header text and the local save are then updated to the new count.
            PlayerInfoManager.ins.UpdateHeart(-1, "Start Game");
            UIData.ins.SetHeartText(_levelController.playerInfo.info.hearts);
            _levelController._model._playerInfo.GetComponent<PlayerInfoManager>().SaveLocalFile();
        }

        int playTutorialIndex = -1;
        // Cleared before the tutorial check. The tutorial shown next, if there is one, can hold
        // play until it sets the flag again.
        _levelController.startPlay = false;

        if (TutorialManager.ins.CheckTutorial(MapController.mapNumber, MapController.levelNumberVase, out playTutorialIndex))
        {
            Debug.Log("Tutorial Checked");
            TutorialManager.ins.ShowCurrentTutorial(playTutorialIndex);
        }

        // From here the quest screen switches from showing plain targets to "done/target" text. At
        // this point the done counts are still their starting values, normally 0, which gives text
        // such as "0/15".
        zoonyCountQuestUIText.text = zoonyCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfZoonies.ToString();
        manaCountQuestUIText.text = manaCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfMana.ToString();
        crystalCountQuestUIText.text = crystalCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfCrystal.ToString();

        // Each of the six colour rows is rewritten by child index (0 green to 5 brown), including
        // rows that ShowQuest left hidden. A hidden row then reads "0/0".
        specificColors.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text 
            = greenCountQuestUI.ToString() + "/" + greenCountMustCollectQuestUI.ToString();
        specificColors.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text 
            = redCountQuestUI.ToString() + "/" + redCountMustCollectQuestUI.ToString();
        specificColors.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text
            = purpleCountQuestUI.ToString() + "/" + purpleCountMustCollectQuestUI.ToString();
        specificColors.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text
            = blueCountQuestUI.ToString() + "/" + blueCountMustCollectQuestUI.ToString();
        specificColors.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text
            = whiteCountQuestUI.ToString() + "/" + whiteCountMustCollectQuestUI.ToString();
        specificColors.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text
            = brownCountQuestUI.ToString() + "/" + brownCountMustCollectQuestUI.ToString();


        // The move, zuper and sub-crystal counters start at a fixed "00/" with totals taken from
        // LevelController. UpdateMoveText, UpdateSpecialMove and UpdateSubCrystalText replace this
        // text as play goes on.
        moveCountQuestUIText.text = "00/" + _levelController.countOfMoves.ToString();
        zuperCountQuestUIText.text = "00/" + _levelController.countOfUseSM.ToString();
        subCrystalQuestUIText.text = "00/" + _levelController.countOfSubCrystal.ToString();

    }

    /// <summary>
    /// Both branches set blackPanel and initialUI to show and every non-null entry of _menuGO to
    /// the opposite, so true brings up the quest screen and false reveals the game objects. Null
    /// entries in _menuGO are skipped.
    /// </summary>
    void MenuMode(bool show = false)
    {
        if (show)
        {
            blackPanel.SetActive(show);
            initialUI.SetActive(show);
            foreach (var item in _menuGO)
            {
                if (item != null)
                    item.SetActive(!show);
            }
        }
        else
        {
            blackPanel.SetActive(show);
            initialUI.SetActive(show);
            foreach (var item in _menuGO)
            {
                if (item != null)
                    item.SetActive(!show);
            }
        }
    }
    /// <summary>
    /// Closes the quest screen that was reopened during play. The flag that is set decides how:
    /// from the in-game panel it only restores the buttons, and from the pause menu it also reopens
    /// the pause popup. If neither flag is set, only the sound plays.
    /// </summary>
    public void CloseQuest()
    {
        SoundManager.ins.PlayCloseUI();

        if (powerUIClicked)
        {
            powerUIClicked = false;
            initialUI.SetActive(false);
            // Reverses PowerUIClicked: bottom buttons 0 to 2 and top button 1 come back, and top
            // button 2, the one that closes this view, goes away. These child indices must match
            // the order in the scene.
            panelBottomButtons.transform.GetChild(0).gameObject.SetActive(true);
            panelBottomButtons.transform.GetChild(1).gameObject.SetActive(true);
            panelBottomButtons.transform.GetChild(2).gameObject.SetActive(true);
            panelTopButtons.transform.GetChild(1).gameObject.SetActive(true);
            panelTopButtons.transform.GetChild(2).gameObject.SetActive(false);
        }
        else if (showQuestFromPauseMenu)
        {
            initialUI.SetActive(false);
            showQuestFromPauseMenu = false;
            panelBottomButtons.transform.GetChild(0).gameObject.SetActive(true);
            panelBottomButtons.transform.GetChild(1).gameObject.SetActive(true);
            panelBottomButtons.transform.GetChild(2).gameObject.SetActive(true);
            panelTopButtons.transform.GetChild(1).gameObject.SetActive(true);
            panelTopButtons.transform.GetChild(2).gameObject.SetActive(false);
            // Runs only on this path: hands the pause popup animator back to UI_Manager_script so
            // that the pause menu shows again under the closing quest screen.
            UI_Manager_script.ins.EnableBoolAnimator(popUpPauseMenu.GetComponent<Animator>());
        }
    }

    /// <summary>
    /// Opens the quest screen over the board from the in-game panel. It does nothing while a
    /// tutorial is playing, so a tutorial cannot be interrupted by this view.
    /// </summary>
    public void PowerUIClicked()
    {
        if (TutorialManager.ins.isTutorialPlaying == true)
            return;
            
        // The heart count is refreshed on every open because StartQuest or a rewarded video may
        // have changed it since the screen was first built.
        heartAmountText.text = PlayerInfoManager.ins.playerInfo.info.hearts.ToString();
        SoundManager.ins.PlayOpenUI();
        powerUIClicked = true;
        // The blur is switched on for this path; ShowQuestsFromPauseMenu switches it off, because
        // it opens the same screen from the pause popup.
        initialUI.GetComponent<EnableCoolGaussianBlur>().enabled = true;
        initialUI.SetActive(true);
        panelBottomButtons.transform.GetChild(0).gameObject.SetActive(false);
        panelBottomButtons.transform.GetChild(1).gameObject.SetActive(false);
        panelBottomButtons.transform.GetChild(2).gameObject.SetActive(false);
        panelTopButtons.transform.GetChild(1).gameObject.SetActive(false);
        panelTopButtons.transform.GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// First step of opening the quest screen from the pause menu. It closes the pause popup
    /// through its animator, with disableFromQuest set, and opens the quest screen 0.4 s later.
    /// </summary>
    public void ShowQuestsFromPauseMenuButtonClicked()
    {
        heartAmountText.text = PlayerInfoManager.ins.playerInfo.info.hearts.ToString();
        SoundManager.ins.PlayOpenUI();
        UI_Manager_script.ins.disableFromQuest = true;
        UI_Manager_script.ins.DisableBoolAnimator(popUpPauseMenu.GetComponent<Animator>());

        // Invoke finds the method by its string name, so renaming ShowQuestsFromPauseMenu breaks
        // this call without a compile error. The 0.4 s delay gives the pause popup time to close
        // first.
        Invoke("ShowQuestsFromPauseMenu", .4f);
    }

    /// <summary>
    /// Second step of the pause-menu path. It marks showQuestFromPauseMenu so that CloseQuest
    /// reopens the pause popup, and hides the same buttons that PowerUIClicked hides.
    /// </summary>
    public void ShowQuestsFromPauseMenu()
    {
        heartAmountText.text = PlayerInfoManager.ins.playerInfo.info.hearts.ToString();
        initialUI.GetComponent<EnableCoolGaussianBlur>().enabled = false;
        showQuestFromPauseMenu = true;
        initialUI.SetActive(true);
        panelBottomButtons.transform.GetChild(0).gameObject.SetActive(false);
        panelBottomButtons.transform.GetChild(1).gameObject.SetActive(false);
        panelBottomButtons.transform.GetChild(2).gameObject.SetActive(false);
        panelTopButtons.transform.GetChild(1).gameObject.SetActive(false);
        panelTopButtons.transform.GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the pre-level screen for the current quest type. It switches on one coreQuest child
    /// (0 number, 1 mana, 2 clear board, 3 colour, 4 order, 5 crystal) and fills its targets. For
    /// every type it then calls ShowSR, and then one of the layout helpers. A quest name outside
    /// these six cases leaves the screen unfilled.
    /// </summary>
    public void ShowQuest()
    {
        levelNumberText.text = MapController.levelNumberVase.ToString();

        switch (QuestsManager.ins._questName)
        {
            case "ByNumber":
                isSmallQuest = true;
                coreQuest.transform.GetChild(0).gameObject.SetActive(true);
                coreQuest.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins.name;

                zoonyCountQuestUIText.text = QuestsManager.ins._countOfZoonies.ToString();

                // Every case passes the same three special-rule targets. The last argument turns
                // on the "extreme" rule when the level spawns four or more zoony types; for
                // example, zoonyCountSpawn 5 gives true.
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);
                CorrectPositionQuestUI();
                break;
            case "ByMana":
                isSmallQuest = true;
                coreQuest.transform.GetChild(1).gameObject.SetActive(true);
                coreQuest.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins.name;

                manaCountQuestUIText.text = QuestsManager.ins._countOfMana.ToString();
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);
                CorrectPositionQuestUI();
                break;
            case "ByCrystal":
                isSmallQuest = true;
                coreQuest.transform.GetChild(5).gameObject.SetActive(true);
                coreQuest.transform.GetChild(5).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins.name;

                crystalCountQuestUIText.text = QuestsManager.ins._countOfCrystal.ToString();
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);
                CorrectPositionQuestUI();
                break;
            case "ByClearBoard":
                isSmallQuest = true;
                coreQuest.transform.GetChild(2).gameObject.SetActive(true);
                coreQuest.transform.GetChild(2).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins.name;
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper,QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);
                CorrectPositionQuestUI();
                break;
            case "ByColor":
                // Four colours or fewer count as a small quest. Five or six make it big, which
                // moves on to a taller animator layout in ShowPreQuest and uses
                // CorrectPositionQuestUI_2.
                if(QuestsManager.ins._specificColor.Length <= 4)
                    isSmallQuest = true;
                else
                    isBigQuest = true;

                coreQuest.transform.GetChild(3).gameObject.SetActive(true);
                // The minimum height is 223 for one colour and grows by 40 for each extra colour:
                // 3 colours give 223 + 2 × 40 = 303. Any length outside 1 to 6 leaves the height
                // as it was in the scene.
                switch (QuestsManager.ins._specificColor.Length)
                {
                    case 6:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 423;
                        break;
                    case 5:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 383;
                        break;
                    case 4:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 343;
                        break;
                    case 3:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 303;
                        break;
                    case 2:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 263;
                        break;
                    case 1:
                        coreQuest.transform.GetChild(3).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 223;
                        break;
                }
                // Colour rows are fixed per colour, not per position: 'A' always uses row 0 and
                // 'F' row 5. The target at the same index in _countOfSpecificColor is stored as
                // that colour's goal, and the row shows text such as "12 Green".
                for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                {
                    switch (QuestsManager.ins._specificColor[i])
                    {
                        case 'A':
                            specificColors.transform.GetChild(0).gameObject.SetActive(true);
                            greenCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text 
                                = greenCountMustCollectQuestUI.ToString() + " Green";
                            break;
                        case 'B':
                            specificColors.transform.GetChild(1).gameObject.SetActive(true);
                            redCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text
                                = redCountMustCollectQuestUI.ToString() + " Red";
                            break;
                        case 'C':
                            specificColors.transform.GetChild(2).gameObject.SetActive(true);
                            purpleCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text
                                = purpleCountMustCollectQuestUI.ToString() + " Purple";
                            break;
                        case 'D':
                            specificColors.transform.GetChild(3).gameObject.SetActive(true);
                            blueCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text
                                = blueCountMustCollectQuestUI.ToString() + " Blue";
                            break;
                        case 'E':
                            specificColors.transform.GetChild(4).gameObject.SetActive(true);
                            whiteCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text
                                = whiteCountMustCollectQuestUI.ToString() + " White";
                            break;
                        case 'F':
                            specificColors.transform.GetChild(5).gameObject.SetActive(true);
                            brownCountMustCollectQuestUI = QuestsManager.ins._countOfSpecificColor[i];
                            specificColors.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text
                                = brownCountMustCollectQuestUI.ToString() + " Brown";
                            break;
                    }
                }
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);
                if (QuestsManager.ins._specificColor.Length <= 4)
                    CorrectPositionQuestUI();
                else
                    CorrectPositionQuestUI_2();
                break;
            case "ByOrder":
                // Order quests use the same small/big split as colour quests, counting the length
                // of the colour sequence: up to four is small.
                if (QuestsManager.ins._colors.Length <= 4)
                    isSmallQuest = true;
                else
                    isBigQuest = true;

                coreQuest.transform.GetChild(4).gameObject.SetActive(true);
                // Same height formula as the colour quest, 223 + 40 × (length − 1), extended to 8
                // entries: 8 colours give 503. Other lengths keep the scene height.
                switch (QuestsManager.ins._colors.Length)
                {
                    case 8:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 503;
                        break;
                    case 7:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 463;
                        break;
                    case 6:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 423;
                        break;
                    case 5:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 383;
                        break;
                    case 4:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 343;
                        break;
                    case 3:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 303;
                        break;
                    case 2:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 263;
                        break;
                    case 1:
                        coreQuest.transform.GetChild(4).transform.GetChild(0).GetComponent<LayoutElement>().minHeight = 223;
                        break;
                }
                // Unlike the colour quest, each slot here is a position in the sequence: slot i
                // shows the colour needed i-th. orderColors therefore needs at least as many
                // children as the sequence is long; a repeated colour fills several slots.
                for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                {
                    switch (QuestsManager.ins._colors[i])
                    {
                        case 'A':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = greenSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "Green";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(60, 180, 75, 255);
                            break;
                        case 'B':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = redSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "Red";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(238, 44, 44, 255);
                            break;
                        case 'C':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = purpleSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "Purple";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(204, 71, 190, 255);
                            break;
                        case 'D':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = blueSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "Blue";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(76, 133, 210, 255);
                            break;
                        case 'E':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = whiteSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "White";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(197, 253, 253, 255);
                            break;
                        case 'F':
                            orderColors.transform.GetChild(i).gameObject.SetActive(true);
                            orderColors.transform.GetChild(i).GetComponent<Image>().sprite = brownSprite;
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "Brown";
                            orderColors.transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().color = new Color32(171, 112, 50, 255);
                            break;
                    }
                }
                ShowSR(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._countOfSubCrystal,
                    _levelController._model.level.zoonyCountSpawn >= 4);

                if (QuestsManager.ins._colors.Length <= 4)
                    CorrectPositionQuestUI();
                else
                    CorrectPositionQuestUI_2();
                break;
        }
    }

    /// <summary>
    /// Switches on one pre-level panel for each special rule and counts it in both countOfSubQuest
    /// and countOfSR, then picks the animator layout. Zero for a count means there is no such rule.
    /// </summary>
    public void ShowSR(int moveCount, int zuperCount, int subCrystalCount, bool spawnZonnyRate = false)
    {
        if (moveCount > 0)
        {
            countOfSubQuest++;
            countOfSR++;
            moveSR.SetActive(true);
            // Only the wording changes with the count: 1 gives "In 1 Move", 5 gives "In 5 Moves".
            // The bare count also goes into the quest-screen counter until StartQuest rewrites it.
            if (moveCount == 1)
            {
                moveSR.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "In " + moveCount + " Move";
            }
            else
            {
                moveSR.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "In " + moveCount + " Moves";
            }
            moveCountQuestUIText.text = moveCount.ToString();
        }
            
        // The sign of zuperCount chooses the rule: below zero means the "don't use" panel and no
        // count is shown, above zero means "Use N Zuper(s)", and zero adds nothing.
        if (zuperCount < 0)
        {
            countOfSubQuest++;
            countOfSR++;
            dontUseZuperSR.SetActive(true);
        }
        else if (zuperCount > 0)
        {
            countOfSubQuest++;
            countOfSR++;
            useZuperSR.SetActive(true);
            if (zuperCount == 1)
            {
                useZuperSR.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "Use " + zuperCount + " Zuper";
            }
            else
            {
                useZuperSR.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "Use " + zuperCount + " Zupers";
            }
            zuperCountQuestUIText.text = zuperCount.ToString();
        }
        if (spawnZonnyRate)
        {
            countOfSubQuest++;
            countOfSR++;
            extreme.SetActive(true);
        }
            
        if (subCrystalCount > 0)
        {
            countOfSubQuest++;
            countOfSR++;
            subCrystalSR.SetActive(true);
            subCrystalQuestUIText.text = subCrystalCount.ToString();
        }

        // Runs after all the counting so that the layout sees the final number of rules; ShowQuest
        // calls the position helpers only after this returns.
        ShowPreQuest();
    }

    /// <summary>
    /// Chooses a pre-level layout from the quest size and the number of sub-rules. A small quest
    /// with 0 to 2 rules, or a big one with none, uses layout 1. Small with 3 or 4, or big with 1
    /// or 2, uses layout 2. Big with 3 or more uses layout 3. For example, a small quest with
    /// moves, zuper and extreme (3) triggers "QuestLayout_2". A small quest with more than four
    /// rules triggers nothing.
    /// </summary>
    public void ShowPreQuest()
    {
        if ((isBigQuest && countOfSubQuest == 0)
            || (isSmallQuest && countOfSubQuest <= 2))
        {
            preLevelAnimator.SetTrigger("QuestLayout_1");
        }
        else if ((isBigQuest && countOfSubQuest <= 2)
            || (isSmallQuest && countOfSubQuest >= 3 && countOfSubQuest <= 4))
        {
            preLevelAnimator.SetTrigger("QuestLayout_2");
        }
        else if (isBigQuest && countOfSubQuest >= 3)
        {
            preLevelAnimator.SetTrigger("QuestLayout_3");
        }

    }

    /// <summary>
    /// Adjusts the rule grid for small quests. Only the case of three rules changes anything: the
    /// grid becomes three columns and the code scans for extra children to switch on. Two or four
    /// rules keep the scene layout.
    /// </summary>
    public void CorrectPositionQuestUI()
    {
        switch (countOfSR)
        {
            case 2:
                break;
            case 3:
                srGrid.constraintCount = 3;
                srGrid.spacing = new Vector2(50, 110);
                int[] siblingIndices = new int[2];

                int j = 0;

                // The scan runs from the last child backwards and records, for each of the first
                // two active children it meets, the index of the child just before it; those two
                // are then activated. For example, with active children at 5 and 3 it switches on
                // children 4 and 2.
                for (int i = rootOfSR.transform.childCount-1; i >= 0; i--)
                {
                    Debug.Log(i);
                    if (rootOfSR.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        siblingIndices[j] = i-1;
                        j++;
                        if (j == 2)
                            break;
                    }
                }
                rootOfSR.transform.GetChild(siblingIndices[0]).gameObject.SetActive(true);
                rootOfSR.transform.GetChild(siblingIndices[1]).gameObject.SetActive(true);
                break;   
            case 4:
                break;
        }
    }

    /// <summary>
    /// Same as CorrectPositionQuestUI but for big quests: it uses vertical spacing of 90 instead of
    /// 110, and has no separate case for two rules, so every count except three is left as it is.
    /// </summary>
    public void CorrectPositionQuestUI_2()
    {
        switch (countOfSR)
        {
            case 3:
                srGrid.constraintCount = 3;
                srGrid.spacing = new Vector2(50, 90);
                int[] siblingIndices = new int[2];

                int j = 0;

                for (int i = rootOfSR.transform.childCount - 1; i >= 0; i--)
                {
                    Debug.Log(i);
                    if (rootOfSR.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        siblingIndices[j] = i - 1;
                        j++;
                        if (j == 2)
                            break;
                    }
                }
                rootOfSR.transform.GetChild(siblingIndices[0]).gameObject.SetActive(true);
                rootOfSR.transform.GetChild(siblingIndices[1]).gameObject.SetActive(true);
                break;
            case 4:
                break;
        }
    }

    /// <summary>
    /// Builds the compact quest panel shown during play. It first copies the special-rule targets,
    /// then takes one of two branches. With no special rules, only the core goal is shown, centred,
    /// on a full dark background. With rules, the rule panel is added and positions and heights
    /// depend on how many rules there are.
    /// </summary>
    public void PowerUI()
    {
        _questName = QuestsManager.ins._questName;
        _countOfMove = QuestsManager.ins._countOfMove;
        _countOfSpecialMove = QuestsManager.ins._countOfSpecialZuper;
        _countOfSubCrystal = QuestsManager.ins._countOfSubCrystal;
        // All three targets at zero means there are no special rules. A negative zuper count still
        // counts as a rule here because it is not zero.
        if(_countOfSpecialMove == 0 && _countOfMove == 0 && _countOfSubCrystal == 0)
        {
            specialRulePowerUI.SetActive(false);
            blackFullImage.SetActive(true);
            coreQuestPowerUI.GetComponent<Image>().enabled = false;
            // The core block is centred vertically (y = 0) because there is no rule row under it
            // in this branch.
            coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 0, coreRectTransform.transform.localPosition.z);
            switch (_questName)
            {
                case "ByNumber":
                    anyZoonyQuest.SetActive(true);
                    powerLayout.minHeight = 80;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    zoonyCountInPowerUI = QuestsManager.ins._countOfZoonies;
                    zoonyCountPowerUiText.text = zoonyCountInPowerUI.ToString();
                    break;
                case "ByMana":
                    manaQuest.SetActive(true);
                    powerLayout.minHeight = 80;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    manaCountInPowerUI = QuestsManager.ins._countOfMana;
                    manaCountText.text = manaCountInPowerUI.ToString();
                    break;
                case "ByCrystal":
                    crystalQuest.SetActive(true);
                    powerLayout.minHeight = 80;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    crystalCountInPowerUI = QuestsManager.ins._countOfCrystal;
                    crystalCountText.text = crystalCountInPowerUI.ToString();
                    break;
                case "ByClearBoard":
                    clearBoardQuest.SetActive(true);
                    powerLayout.minHeight = 80;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    break;
                case "ByOrder":
                    orderQuest.SetActive(true);
                    powerLayout.minHeight = 80;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    // Copies the sequence so later progress calls index this object's own array;
                    // UpdateColorOrders(0) then shows the first colour needed.
                    _colors = new char[QuestsManager.ins._colors.Length];
                    for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                    {
                        _colors[i] = QuestsManager.ins._colors[i];
                    }
                    UpdateColorOrders(0);
                    break;
                case "ByColor":
                    colorsQuest.SetActive(true);
                    // The colour quest sizes its core block by aspect ratio in this branch: wider
                    // (5) for up to two colours, then 3, then 2 for five or six, with taller panel
                    // heights (80, 100, 120) as rows are added.
                    coreQuestPowerUI.GetComponent<AspectRatioFitter>().enabled = true;
                    _specificColor = new char[QuestsManager.ins._specificColor.Length];
                    for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                    {
                        _specificColor[i] = QuestsManager.ins._specificColor[i];
                    }
                    if(_specificColor.Length > 4)
                    {
                        // The position moves relative to where it is now, so calling PowerUI a
                        // second time on the same objects would move the panel again. The same
                        // applies to every relative shift below.
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y-20, powerRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 120;
                        coreQuestPowerUI.GetComponent<AspectRatioFitter>().aspectRatio = 2f;
                    }
                    else if(_specificColor.Length > 2 && _specificColor.Length < 5)
                    {
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 8.5f, powerRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 100;
                        coreQuestPowerUI.GetComponent<AspectRatioFitter>().aspectRatio = 3f;
                    }
                    else if(_specificColor.Length < 3)
                    {
                        powerLayout.minHeight = 80;
                        coreQuestPowerUI.GetComponent<AspectRatioFitter>().aspectRatio = 5f;
                    }
                    // Sets the target count on each colour's own icon and text; as in ShowQuest,
                    // the target is the entry at the same index in _countOfSpecificColor.
                    for (int i = 0; i < _specificColor.Length; i++)
                    {
                        switch (_specificColor[i])
                        {
                            case 'A':
                                greenZoony.SetActive(true);
                                greenCount = QuestsManager.ins._countOfSpecificColor[i];
                                greenCountText.text = greenCount.ToString();
                                break;
                            case 'B':
                                redZoony.SetActive(true);
                                redCount = QuestsManager.ins._countOfSpecificColor[i];
                                redCountText.text = redCount.ToString();
                                break;
                            case 'C':
                                purpleZoony.SetActive(true);
                                purpleCount = QuestsManager.ins._countOfSpecificColor[i];
                                purpleCountText.text = purpleCount.ToString();
                                break;
                            case 'D':
                                blueZoony.SetActive(true);
                                blueCount = QuestsManager.ins._countOfSpecificColor[i];
                                blueCountText.text = blueCount.ToString();
                                break;
                            case 'E':
                                whiteZoony.SetActive(true);
                                whiteCount = QuestsManager.ins._countOfSpecificColor[i];
                                whiteCountText.text = whiteCount.ToString();
                                break;
                            case 'F':
                                brownZoony.SetActive(true);
                                brownCount = QuestsManager.ins._countOfSpecificColor[i];
                                brownCountText.text = brownCount.ToString();
                                break;
                        }
                    }
                    break;

            }
        }
        else
        {
            // Counts the rule rows that are shown, using the same sign rule as ShowSR for zuper:
            // child 0 is "don't use", child 1 is "use N", child 2 is moves and child 3 is
            // sub-crystals. The "extreme" rule is not counted in this branch.
            int countOfQuestRule = 0;
            specialRulePowerUI.SetActive(true);
            if(_countOfSpecialMove < 0)
            {
                specialRulePowerUI.transform.GetChild(0).gameObject.SetActive(true);
                countOfQuestRule++;
            }
            else if(_countOfSpecialMove > 0)
            {
                specialRulePowerUI.transform.GetChild(1).gameObject.SetActive(true);
                countOfSpecialMoveText.text = _countOfSpecialMove.ToString();
                countOfQuestRule++;
            }
            if(_countOfMove > 0)
            {
                specialRulePowerUI.transform.GetChild(2).gameObject.SetActive(true);
                countOfMoveText.text = _countOfMove.ToString();
                countOfQuestRule++;
            }
            if(_countOfSubCrystal >0)
            {
                specialRulePowerUI.transform.GetChild(3).gameObject.SetActive(true);
                countOfSubCrystalText.text = _countOfSubCrystal.ToString();
                countOfQuestRule++;
            }
            blackFullImage.SetActive(false);
            coreQuestPowerUI.GetComponent<Image>().enabled = true;
            // With up to two rule rows, the panel moves down by 29 and the core block sits at y =
            // 25. The quest cases below then either keep that or override it when there are three
            // or more rows.
            if(countOfQuestRule <= 2)
            {
                powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 29, powerRectTransform.transform.localPosition.z);
                coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 25, coreRectTransform.transform.localPosition.z);
            }
                
            switch (_questName)
            {
                case "ByNumber":
                    // With three or more rules, the core block goes up to 55 and the rule block
                    // down to -35, the panel grows to 200 and moves down a further 57. With fewer
                    // rules only the height is set, to 140. The mana, crystal, clear-board and
                    // order cases repeat this pattern.
                    if(countOfQuestRule > 2)
                    {
                        coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 55, coreRectTransform.transform.localPosition.z);
                        srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -35, srRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 200;
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57, powerRectTransform.transform.localPosition.z);
                    }   
                    else
                        powerLayout.minHeight = 140;
                    anyZoonyQuest.SetActive(true);
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    zoonyCountInPowerUI = QuestsManager.ins._countOfZoonies;
                    zoonyCountPowerUiText.text = zoonyCountInPowerUI.ToString();
                    break;
                case "ByMana":
                    if (countOfQuestRule > 2)
                    {
                        coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 55, coreRectTransform.transform.localPosition.z);
                        srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -35, srRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 200;
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57, powerRectTransform.transform.localPosition.z);
                    }
                    else
                        powerLayout.minHeight = 140;
                    manaQuest.SetActive(true);
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    manaCountInPowerUI = QuestsManager.ins._countOfMana;
                    manaCountText.text = manaCountInPowerUI.ToString();
                    break;
                case "ByCrystal":
                    if (countOfQuestRule > 2)
                    {
                        coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 55, coreRectTransform.transform.localPosition.z);
                        srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -35, srRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 200;
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57, powerRectTransform.transform.localPosition.z);
                    }
                    else
                        powerLayout.minHeight = 140;
                    crystalQuest.SetActive(true);
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    crystalCountInPowerUI = QuestsManager.ins._countOfCrystal;
                    crystalCountText.text = crystalCountInPowerUI.ToString();
                    break;
                case "ByClearBoard":
                    clearBoardQuest.SetActive(true);
                    if (countOfQuestRule > 2)
                    {
                        coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 55, coreRectTransform.transform.localPosition.z);
                        srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -35, srRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 200;
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57, powerRectTransform.transform.localPosition.z);
                    }
                    else
                        powerLayout.minHeight = 140;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    break;
                case "ByOrder":
                    orderQuest.SetActive(true);
                    if (countOfQuestRule > 2)
                    {
                        coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 55, coreRectTransform.transform.localPosition.z);
                        srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -35, srRectTransform.transform.localPosition.z);
                        powerLayout.minHeight = 200;
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57, powerRectTransform.transform.localPosition.z);
                    }
                    else
                        powerLayout.minHeight = 140;
                    coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                    _colors = new char[QuestsManager.ins._colors.Length];
                    for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                    {
                        _colors[i] = QuestsManager.ins._colors[i];
                    }
                    UpdateColorOrders(0);
                    break;
                case "ByColor":
                    colorsQuest.SetActive(true);
                    // In the rule branch, the colour block uses a fixed minimum height instead of
                    // the aspect ratio: 87.5 for five or six colours, 60 for three or four, and 40
                    // for one or two.
                    coreQuestPowerUI.GetComponent<AspectRatioFitter>().enabled = false;
                    _specificColor = new char[QuestsManager.ins._specificColor.Length];
                    for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                    {
                        _specificColor[i] = QuestsManager.ins._specificColor[i];
                    }
                    if (_specificColor.Length > 4)
                    {
                        coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 87.5f;
                        if (countOfQuestRule <= 2)
                        {
                            powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 20, powerRectTransform.transform.localPosition.z);
                            coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 32, coreRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 180;
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -71, srRectTransform.transform.localPosition.z);
                        }
                        else
                        {
                            powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 77.5f, powerRectTransform.transform.localPosition.z);
                            coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 54, coreRectTransform.transform.localPosition.z);
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -45, srRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 220;
                        }
                    }
                    else if (_specificColor.Length > 2 && _specificColor.Length < 5)
                    {
                        coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 60;
                        if (countOfQuestRule <= 2)
                        {
                            // The rule block's y is set twice in a row, so only the second value,
                            // -60, lasts.
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -45, srRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 140;
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -60, srRectTransform.transform.localPosition.z);
                        }
                        else 
                        {
                            powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 57.5f, powerRectTransform.transform.localPosition.z);
                            coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 54, coreRectTransform.transform.localPosition.z);
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -32, srRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 200;
                        }
                    }
                    else if (_specificColor.Length < 3)
                    {
                        // For one or two colours the panel first moves up 11. In the
                        // three-or-more-rules case it then moves down 47.5, a net shift of -36.5.
                        powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y + 11, powerRectTransform.transform.localPosition.z);
                        coreQuestPowerUI.GetComponent<LayoutElement>().minHeight = 40;
                        if (countOfQuestRule <= 2)
                        {
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -45, srRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 115;
                        }
                        else 
                        {
                            powerRectTransform.transform.localPosition = new Vector3(powerRectTransform.transform.localPosition.x, powerRectTransform.transform.localPosition.y - 47.5f, powerRectTransform.transform.localPosition.z);
                            coreRectTransform.transform.localPosition = new Vector3(coreRectTransform.transform.localPosition.x, 46, coreRectTransform.transform.localPosition.z);
                            powerLayout.minHeight = 160;
                            srRectTransform.transform.localPosition = new Vector3(srRectTransform.transform.localPosition.x, -23, srRectTransform.transform.localPosition.z);
                        }
                            
                    }
                        
                    for (int i = 0; i < _specificColor.Length; i++)
                    {
                        switch (_specificColor[i])
                        {
                            case 'A':
                                greenZoony.SetActive(true);
                                greenCount = QuestsManager.ins._countOfSpecificColor[i];
                                greenCountText.text = greenCount.ToString();
                                break;
                            case 'B':
                                redZoony.SetActive(true);
                                redCount = QuestsManager.ins._countOfSpecificColor[i];
                                redCountText.text = redCount.ToString();
                                break;
                            case 'C':
                                purpleZoony.SetActive(true);
                                purpleCount = QuestsManager.ins._countOfSpecificColor[i];
                                purpleCountText.text = purpleCount.ToString();
                                break;
                            case 'D':
                                blueZoony.SetActive(true);
                                blueCount = QuestsManager.ins._countOfSpecificColor[i];
                                blueCountText.text = blueCount.ToString();
                                break;
                            case 'E':
                                whiteZoony.SetActive(true);
                                whiteCount = QuestsManager.ins._countOfSpecificColor[i];
                                whiteCountText.text = whiteCount.ToString();
                                break;
                            case 'F':
                                brownZoony.SetActive(true);
                                brownCount = QuestsManager.ins._countOfSpecificColor[i];
                                brownCountText.text = brownCount.ToString();
                                break;
                        }
                    }
                    break;

            }
        }
    }
    /// <summary>
    /// Called with the number of zoonies just collected. Each one lowers the remaining count,
    /// stopping at 0, and raises the collected count without limit. For example, with 2 remaining
    /// and count 3 the panel shows 0, and the quest screen rises by 3, say from 8 to "11/12".
    /// </summary>
    public void UpdateZoonyCountText(int count)
    {
        for (int i = 1; i <= count; i++)
        {
            if (zoonyCountInPowerUI != 0)
                zoonyCountInPowerUI--;
            zoonyCountInQuestUI++;

        }
        zoonyCountPowerUiText.text = zoonyCountInPowerUI.ToString();
        zoonyCountQuestUIText.text = zoonyCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfZoonies.ToString();
        // Once nothing remains, the number is hidden and hookPowerUI[0] is shown. This runs again
        // on every later call, which only re-applies the same state.
        if(zoonyCountInPowerUI == 0)
        {
            hookPowerUI[0].SetActive(true);
            zoonyCountPowerUiText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Mana counterpart of UpdateZoonyCountText with the same clamping, using hookPowerUI[1] when
    /// the remaining mana reaches zero.
    /// </summary>
    public void UpdateManaCountText(int count)
    {
        for (int i = 1; i <= count; i++)
        {
            if (manaCountInPowerUI != 0)
                manaCountInPowerUI--;
            manaCountInQuestUI++;
        }
        manaCountText.text = manaCountInPowerUI.ToString();
        manaCountQuestUIText.text = manaCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfMana.ToString();
        if (manaCountInPowerUI == 0)
        {
            hookPowerUI[1].SetActive(true);
            manaCountText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Unlike the zoony and mana versions, count is taken as the running total collected, not a
    /// step. The panel shows target minus total: with a target of 10 and count 7 it shows 3, and
    /// the quest screen shows "7/10". At 10 or more, hookPowerUI[14] appears.
    /// </summary>
    public void UpdateCrystalCountText(int count)
    {
        crystalCountInQuestUI = count;
        crystalCountText.text = (crystalCountInPowerUI - count).ToString();

        crystalCountQuestUIText.text = crystalCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfCrystal.ToString();
        if ((crystalCountInPowerUI - count) <= 0)
        {
            hookPowerUI[14].SetActive(true);
            crystalCountText.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Called with the zoonies just cleared. Each one's colour code is read from the last character
    /// of its GameObject name, so every name must be non-empty and end in 'A' to 'F'; any other
    /// letter is ignored. For each zoony, the panel count of that colour drops (stopping at 0) and
    /// the quest-screen count rises up to its target.
    /// </summary>
    public void UpdateColorsCountText(List<GameObject> zoonies)
    {
        for (int i = 0; i < zoonies.Count; i++)
        {
            char color = char.Parse(zoonies[i].name.Substring(zoonies[i].name.Length - 1));
            switch (color)
            {
                case 'A':
                    if (greenCount != 0)
                    {
                        greenCount--;
                        greenCountText.text = greenCount.ToString();
                    }
                    if (greenCountQuestUI < greenCountMustCollectQuestUI)
                    {
                        greenCountQuestUI++;
                        specificColors.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text =
                            greenCountQuestUI.ToString() + "/" + greenCountMustCollectQuestUI.ToString();
                        // When the collected count reaches the target, two more children of that
                        // colour's row, indices 1 and 2, are turned on. Because of the < guard
                        // before it, this happens only on the call that reaches the target.
                        if(greenCountQuestUI == greenCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    // The panel marker is tied to the remaining count, not to the quest-screen
                    // target. Each colour has its own hookPowerUI slot, 4 to 9 for green to brown.
                    if (greenCount == 0)
                    {
                        hookPowerUI[4].SetActive(true);
                        greenCountText.gameObject.SetActive(false);
                    }
                    break;
                case 'B':
                    if(redCount != 0)
                    {
                        redCount--;
                        redCountText.text = redCount.ToString();
                    }
                    if(redCountQuestUI < redCountMustCollectQuestUI)
                    {
                        redCountQuestUI++;
                        specificColors.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text
                            = redCountQuestUI.ToString() + "/" + redCountMustCollectQuestUI.ToString();
                        if (redCountQuestUI == redCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    if (redCount == 0)
                    {
                        hookPowerUI[5].SetActive(true);
                        redCountText.gameObject.SetActive(false);
                    }          
                    break;
                case 'C':
                    if (purpleCount != 0)
                    {
                        purpleCount--;
                        purpleCountText.text = purpleCount.ToString();
                    }
                    if(purpleCountQuestUI < purpleCountMustCollectQuestUI)
                    {
                        purpleCountQuestUI++;
                        specificColors.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text
                            = purpleCountQuestUI.ToString() + "/" + purpleCountMustCollectQuestUI.ToString();
                        if (purpleCountQuestUI == purpleCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(2).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(2).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    if (purpleCount == 0)
                    {
                        hookPowerUI[6].SetActive(true);
                        purpleCountText.gameObject.SetActive(false);
                    }
                    break;
                case 'D':
                    if (blueCount != 0)
                    {
                        blueCount--;
                        blueCountText.text = blueCount.ToString();
                    }
                    if (blueCountQuestUI < blueCountMustCollectQuestUI)
                    {
                        blueCountQuestUI++;
                        specificColors.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text
                            = blueCountQuestUI.ToString() + "/" + blueCountMustCollectQuestUI.ToString();
                        if (blueCountQuestUI == blueCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(3).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(3).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    if (blueCount == 0)
                    {
                        hookPowerUI[7].SetActive(true);
                        blueCountText.gameObject.SetActive(false);
                    }
                    break;
                case 'E':
                    if (whiteCount != 0)
                    {
                        whiteCount--;
                        whiteCountText.text = whiteCount.ToString();
                    }
                    if (whiteCountQuestUI < whiteCountMustCollectQuestUI)
                    {
                        whiteCountQuestUI++;
                        specificColors.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text
                            = whiteCountQuestUI.ToString() + "/" + whiteCountMustCollectQuestUI.ToString();
                        if (whiteCountQuestUI == whiteCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(4).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(4).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    if (whiteCount == 0)
                    {
                        hookPowerUI[8].SetActive(true);
                        whiteCountText.gameObject.SetActive(false);
                    }
                    break;
                case 'F':
                    if (brownCount != 0)
                    {
                        brownCount--;
                        brownCountText.text = brownCount.ToString();
                    }
                    if (brownCountQuestUI < brownCountMustCollectQuestUI)
                    {
                        brownCountQuestUI++;
                        specificColors.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text
                            = brownCountQuestUI.ToString() + "/" + brownCountMustCollectQuestUI.ToString();
                        if (brownCountQuestUI == brownCountMustCollectQuestUI)
                        {
                            specificColors.transform.GetChild(5).transform.GetChild(1).gameObject.SetActive(true);
                            specificColors.transform.GetChild(5).transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }

                    if (brownCount == 0)
                    {
                        hookPowerUI[9].SetActive(true);
                        brownCountText.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// indexOrder is the position of the next colour needed. When it is in range, that colour's
    /// sprite becomes the current one and every slot before it is marked done through its child 1.
    /// For example, with sequence "BAD" and indexOrder 1 the icon turns green and slot 0 is marked.
    /// </summary>
    public void UpdateColorOrders(int indexOrder)
    {
        if (indexOrder < _colors.Length)
        {
            switch (_colors[indexOrder])
            {
                case 'A':
                    currenColorOrder.sprite = greenSprite;
                    break;
                case 'B':
                    currenColorOrder.sprite = redSprite;
                    break;
                case 'C':
                    currenColorOrder.sprite = purpleSprite;
                    break;
                case 'D':
                    currenColorOrder.sprite = blueSprite;
                    break;
                case 'E':
                    currenColorOrder.sprite = whiteSprite;
                    break;
                case 'F':
                    currenColorOrder.sprite = brownSprite;
                    break;
            }
            for (int i = 0; i < _colors.Length; i++)
            {
                if(i < indexOrder)
                {
                    orderColors.transform.GetChild(i).transform.GetChild(1).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            orderQuest.transform.GetChild(1).gameObject.SetActive(false);
            orderQuest.transform.GetChild(2).gameObject.SetActive(false);
            hookPowerUI[3].SetActive(true);
        }
    }
    /// <summary>
    /// countOfMoves is the number of moves left; the quest screen shows moves used over total. For
    /// example, 5 left of 20 gives "15/20". From 5 down to 3 the warning child is shown, at 2 its
    /// animator gets "MoveWarning_1", and at 0 both the warning and the number are hidden.
    /// </summary>
    public void UpdateMoveText(int countOfMoves, int total)
    {
        countOfMoveText.text = countOfMoves.ToString();
        moveCountQuestUIText.text = (total-countOfMoves).ToString() + "/" + total.ToString();

        if (countOfMoves <= 5 && countOfMoves > 2)
        {
            specialRulePowerUI.transform.GetChild(2).transform.GetChild(1).gameObject.SetActive(true);
        }
        if (countOfMoves == 2)
        {
            specialRulePowerUI.transform.GetChild(2).transform.GetChild(1).GetComponent<Animator>().SetTrigger("MoveWarning_1");
        }
        if (countOfMoves == 0)
        {
            specialRulePowerUI.transform.GetChild(2).transform.GetChild(1).gameObject.SetActive(false);
            countOfMoveText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Same shape as UpdateMoveText for zupers: the panel shows how many are left, the quest screen
    /// shows used/total, and at 0 the number is replaced by hookPowerUI[11].
    /// </summary>
    public void UpdateSpecialMove(int countOfSP, int total)
    {
        countOfSpecialMoveText.text = countOfSP.ToString();
        zuperCountQuestUIText.text = (total - countOfSP).ToString() + "/" + total.ToString();
        if (countOfSP == 0)
        {
            countOfSpecialMoveText.gameObject.SetActive(false);
            hookPowerUI[11].SetActive(true);
        }
    }
    /// <summary>
    /// Sub-crystal counterpart: remaining on the panel, total minus remaining on the quest screen,
    /// and hookPowerUI[15] once none remain.
    /// </summary>
    public void UpdateSubCrystalText(int countOfSubCrystal, int total)
    {
        countOfSubCrystalText.text = countOfSubCrystal.ToString();
        subCrystalQuestUIText.text = (total - countOfSubCrystal).ToString() + "/" + total.ToString();
        if (countOfSubCrystal == 0)
        {
            countOfSubCrystalText.gameObject.SetActive(false);
            hookPowerUI[15].SetActive(true);
        }                 
    }

    /// <summary>
    /// Opens (true) or closes (false) the popup that offers a heart for watching a rewarded video.
    /// StartQuest opens it when no hearts are left. Closing it is logged to analytics as a
    /// cancelled video reward.
    /// </summary>
    public void ClickOnBeforeRewardedVideoHeart(bool value)
    {
        Debug.Log("ClickOnBeforeRewardedVideoHeart " + value);
        if (value)
        {
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            GAManager.ins.CancelVideoReward("Gameboard");
            SoundManager.ins.PlayCloseUI();
        }
        panelBeforeHeartRewardedPopup.SetActive(value);
    }
    /// <summary>
    /// Toggles the same popup without sound or analytics, for use from the ads side.
    /// </summary>
    public void ClickOnBeforeRewardedVideoHeartFromAds(bool value)
    {
        panelBeforeHeartRewardedPopup.SetActive(value);
    }

    /// <summary>
    /// Passing true only shows the popup that follows the video. Passing false closes it, asks
    /// AdsManager for the reward and plays the heart animation, so the reward is granted on close.
    /// </summary>
    public void ClickOnAfterRewardedVideoHeart(bool value)
    {
        if (value)
        {
            
        }
        else
        {
            SoundManager.ins.PlayCloseUI();
            AdsManager.ins.GetRewardedValue();
            PlayAnimationHeart();
        }
        panelAfterHeartRewardedPopup.SetActive(value);
    }

    /// <summary>
    /// The animator object is activated before the trigger is set, so the "SetHeart" trigger
    /// reaches a running animator.
    /// </summary>
    public void PlayAnimationHeart()
    {
        heartAnimator.SetActive(true);
        heartAnimator.GetComponent<Animator>().SetTrigger("SetHeart");
    }

    /// <summary>
    /// Requests a rewarded video from AdsManager, tagged with this screen's placement name.
    /// Whatever the ad result is, it comes back through code outside this class.
    /// </summary>
    public void ShowRewardedVideo()
    {
        AdsManager.ins.ShowREWARDED_VIDEO("ButtonRewardedMapGameboard");
    }
}
