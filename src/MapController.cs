/*
 * Drives the level-select map scene. Awake caches scene objects and loads PlayerInfo, and
 * AwakeFunction must run after it: it opens the next level per map, restyles every vase from the
 * saved open, completed and star lists, and attaches number labels. Vase GameObject names such as
 * "Vase2-5" are parsed into a 1-based map number and a vase position, which index mapsAndLevelsId
 * to get the level ID. A click on an open vase stores map, level and vase numbers in static
 * fields, moves the cursor and zoony, pans the camera, and loads the Gameboard scene two seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level IDs of one map in vase order: levelsID[n - 1] is the ID of the map's n-th vase.
/// </summary>
[System.Serializable]
public class MapsAndLevelsIDs {
    public List<int> levelsID;
}

/// <summary>
/// Parallel arrays: entry j pairs a 1-based position in the levels list with the color used to
/// build the question-mark animator trigger.
/// </summary>
[System.Serializable]
public class UnlockZuperData {
    public int[] vaseNumber;
    public string[] zupersColor;
}



public class MapController : MonoBehaviour {
    /// <summary>
    /// Singleton reference, assigned in Awake; the last MapController to wake wins.
    /// </summary>
    public static MapController ins;
    

    //Get player's stored info
    public PlayerInfo playerInfo;
    public Transform camera;
    public UnlockZuperData unlockZuperData;

    /// <summary>
    /// One entry per map, indexed by map number minus 1; CheckNewLevel also indexes it in step with
    /// playerInfo.info.maps.
    /// </summary>
    public List<MapsAndLevelsIDs> mapsAndLevelsId;

    //All vase go
    public List<GameObject> levels;

    //Names
    private string levelName;
    /// <summary>
    /// Index into levels of the clicked vase; SwitchCursor increments it in place, so afterwards it
    /// holds the 1-based position.
    /// </summary>
    private int levelIndex;

    //GameObjects
    private GameObject zoony, levelCursor, levelNumberText;
    private GameObject zoonyLogo;
    /// <summary>
    /// Static so the quest list set in Awake stays reachable from code that has no reference to
    /// this instance.
    /// </summary>
    public static List<Quest> quests;
    public List<Quest> questsResources;
    // zoony level numbers
    [SerializeField] private Sprite[] numbers;
    [SerializeField] private SpriteRenderer numLeft, numRight;


    /// <summary>
    /// Static so the chosen map, level ID and vase number survive the load of the Gameboard scene.
    /// </summary>
    public static int mapNumber;
    public static int levelNumber;
    public static int levelNumberVase;
    public static int zoonySpawnCount = 1;
    /// <summary>
    /// Index in levels of the vase whose label ShowCurrentLevel hid; SwitchCursor shows that label
    /// again.
    /// </summary>
    private int lastNumberIndex;
    /// <summary>
    /// Once true, Update pans the camera toward the level cursor on every frame.
    /// </summary>
    public bool switched = false;
    public bool isFinishedFirstMapForHeart = false;
    public bool isFinishedFirstMap = false;
    /// <summary>
    /// Set on the first vase click and not cleared anywhere in this class, so later clicks are
    /// ignored until the scene loads again.
    /// </summary>
    private bool isClicked = false;

    #region LifeCycle

    private void Awake () {
        Debug.Log("MapController : Awake");
        ins = this;
        quests = questsResources;
        SoundManager.ins.PlayMapMusic();
        GAManager.ins.CurrentScreenLog("Map Scene");
        // PlayerInfo is read from a Resources asset; every later method reads playerInfo.info, so
        // this must run before AwakeFunction.
        playerInfo = (PlayerInfo)Resources.Load("PlayerInfo/PlayerInfo");
        zoony = GameObject.Find("SkeletonZoonyORG");
        levelCursor = GameObject.Find("LevelCursor");
        // The cursor and the label template stay hidden until ShowCurrentLevel and ShowLevelNumber
        // use them; Find must run before SetActive(false), since Find does not return inactive
        // objects.
        levelCursor.SetActive(false);
        levelNumberText = GameObject.Find("LevelNumber");
        levelNumberText.SetActive(false);

        Settings.editorMode = false;
       
        Debug.Log("MapController : Awake End");
    }

    /// <summary>
    /// Awake does not call this. The order matters: new levels are opened before InitMaps reads the
    /// open lists, and labels are attached after vases are styled.
    /// </summary>
    public void AwakeFunction() {
        Debug.Log("MapController : AwakeFunction");
        CheckNewLevel();
        XLCheckData.ins.CheckLocalDatabase(0);
        InitMaps();
        ShowLevelNumber();

        // The PlayerPrefs key makes the final scene clip play once per install, even if
        // CheckNewLevel sets the flag again on a later visit.
        if (isFinishedFirstMap && !PlayerPrefs.HasKey("FinishFirstMap")) {
            Debug.Log("Start FinalScene " + isFinishedFirstMap);
            PlayerPrefs.SetInt("FinishFirstMap", 1);
            isFinishedFirstMap = false;
            TurnOffvase();
            UIMapController.ins.TurnOnFinalSceneClip(true);
        }
       
        Settings.editorMode = false;
        Debug.Log("MapController : End AwakeFunction");
    }

    private void Start () {
        Debug.Log("MapController : Start");
        UIMapController.ins.MusicIcon(SoundManager.ins.GetMusic);
        UIMapController.ins.SoundIcon(SoundManager.ins.GetSound);
    }

    private void Update () {
        // While a menu is open, neither clicks nor the camera pan are handled.
        if ( UIMapController.ins.menuIsActive )
            return;

        // Two or more touches are ignored, so only a single tap or mouse click selects a vase.
        if ( Input.touchCount < 2 ) {
            if ( Input.GetMouseButtonUp(0) && !isClicked ) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // A 2D raycast with infinite length from the click's world point returns the first
                // collider hit; locked vases have their collider disabled by InitMaps, so they
                // cannot be hit.
                RaycastHit2D rayCast = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity);
                if ( rayCast ) {
                    Debug.Log(rayCast.collider.gameObject.name);
                    // A clicked object whose name contains "Cow" plays its own AudioSource, only
                    // while GetSound returns false.
                    if ( rayCast.collider.gameObject.name.Contains("Cow") && !SoundManager.ins.GetSound ) {
                        rayCast.collider.gameObject.GetComponent<AudioSource>().Play();
                    }

                    if ( rayCast.collider.gameObject.name.Contains("Vase") ) {
                        // For "Vase2-5" this gives mapNumber 2, levelNumber
                        // mapsAndLevelsId[1].levelsID[4] and levelNumberVase 5.
                        mapNumber = GetMapNumber(rayCast.transform.gameObject.name);
                        levelNumber = GetLevelNumberForVase(rayCast.transform.gameObject.name);
                        levelNumberVase = GetVaseNumber(rayCast.transform.gameObject.name);
                        levelName = rayCast.transform.gameObject.name;
                        Debug.Log("mapNumber: " + mapNumber);
                        Debug.Log("levelNumber: " + levelNumber);
                        Debug.Log("levelNumberVase: " + levelNumberVase);

                        // Finds the clicked vase's position in levels by name; if no name matches,
                        // levelIndex keeps its previous value.
                        for ( int i = 0 ; i < levels.Count ; i++ ) {
                            if ( levels[i].name == levelName ) {
                                levelIndex = i;
                                break;
                            }
                        }

                        // SwitchCursor reads levelIndex, so the search above must finish first.
                        SwitchCursor();
                        SoundManager.ins.PlayVaseSound();
                        isClicked = true;
                        StartCoroutine(StartGame());
                    }
                }
            }
        }


        // Each frame moves the camera 3% of the remaining distance toward the cursor, keeping z at
        // -10, so the pan slows as it nears the target.
        if ( switched ) {
            camera.position = Vector3.Lerp(new Vector3(camera.position.x, camera.position.y, -10),
                new Vector3(levelCursor.transform.position.x, levelCursor.transform.position.y, -10),
                0.03f);
        }
    }
    /// <summary>
    /// The two-second wait lets the vase sound, the teleport effects and the camera pan play before
    /// the scene changes.
    /// </summary>
    private IEnumerator StartGame () {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Gameboard");
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Returns the digits after the first "-", e.g. "Vase2-5" gives 5; a name with no "-" gives 0,
    /// and non-digits after it make int.Parse throw.
    /// </summary>
    public int GetVaseNumber (string vase) {
        int number = 0;
        for ( int i = 0 ; i < vase.Length ; i++ ) {
            if ( vase.Substring(i, 1) == "-" ) {
                number = int.Parse(vase.Substring(i + 1, (vase.Length - 1) - i));
                break;
            }
        }
        return number;
    }

    /// <summary>
    /// Strips "Vase" and reads up to the first "-", e.g. "Vase12-3" gives 12.
    /// </summary>
    public int GetMapNumber (string map) {
        string s = map.Replace("Vase", string.Empty);
        string a = string.Empty;
        for ( int i = 0 ; i < s.Length ; i++ ) {
            if ( s.Substring(i, 1) != "-" ) {
                a += s.Substring(i, 1);
            } else {
                break;
            }
        }
        // An empty prefix, such as a name starting with "-", makes int.Parse throw.
        return int.Parse(a);
    }

    /// <summary>
    /// Combines both parsers: "Vase2-5" looks up mapsAndLevelsId[1].levelsID[4].
    /// </summary>
    public int GetLevelNumberForVase (string vase) {
        int number = 0, mapNumber = GetMapNumber(vase);
        for ( int i = 0 ; i < vase.Length ; i++ ) {
            if ( vase.Substring(i, 1) == "-" ) {
                number = int.Parse(vase.Substring(i + 1, (vase.Length - 1) - i));
                break;
            }
        }
        return GetLevelID(mapNumber, number);
    }

    /// <summary>
    /// Converts the 1-based map number and vase position to 0-based list indexes; 0 or a value past
    /// the list end throws.
    /// </summary>
    private int GetLevelID (int mapId, int index) {
        --index;
        --mapId;
        return mapsAndLevelsId[mapId].levelsID[index];
    }

    /// <summary>
    /// Reads a star entry up to its first "_", e.g. "12_3" gives level ID 12.
    /// </summary>
    public int GetLevelIdForRankSystem (string str) {
        string a = string.Empty;
        for ( int i = 0 ; i < str.Length ; i++ ) {
            if ( str.Substring(i, 1) != "_" ) {
                a += str.Substring(i, 1);
            } else {
                break;
            }
        }
        return int.Parse(a);
    }

    /// <summary>
    /// Takes only the last character, so the star count must be a single digit, e.g. "12_3" gives
    /// 3.
    /// </summary>
    public int GetStar (string str) {
        return int.Parse(str.Substring(str.Length - 1, 1));
    }
    #endregion


    /// <summary>
    /// Each vase expects at least five children: 0 locked image, 1 passed image, 2 to 4 the one-,
    /// two- and three-star images.
    /// </summary>
    public void InitMaps () {
        Debug.Log("InitMaps");
        for ( int i = 0 ; i < levels.Count ; i++ ) {
            int mapId = GetMapNumber(levels[i].name) - 1,
                levelId = GetLevelNumberForVase(levels[i].name);
            // Open levels show the passed image and get their collider back so Update can hit
            // them.
            if ( playerInfo.info.maps[mapId].open.Contains(levelId) ) {
                levels[i].transform.GetChild(0).gameObject.SetActive(false); //Unpassed Image
                levels[i].transform.GetChild(1).gameObject.SetActive(true); //Passed Image
                levels[i].GetComponent<BoxCollider2D>().enabled = true; //Collider Open
                // A completed level swaps the passed image for the star image of the first
                // matching star entry; a star value other than 1 to 3 leaves the passed image in
                // place.
                if ( playerInfo.info.maps[mapId].completed.Contains(levelId) ) //Completed
                {
                    for ( int j = 0 ; j < playerInfo.info.maps[mapId].stars.Count ; j++ ) {
                        if ( levelId == GetLevelIdForRankSystem(playerInfo.info.maps[mapId].stars[j]) ) {
                            switch ( GetStar(playerInfo.info.maps[mapId].stars[j]) ) {
                                case 1: //1 Star
                                    levels[i].transform.GetChild(1).gameObject.SetActive(false); //Passed Image
                                    levels[i].transform.GetChild(2).gameObject.SetActive(true); //1 Star
                                    levels[i].transform.GetChild(3).gameObject.SetActive(false); //2 Star
                                    levels[i].transform.GetChild(4).gameObject.SetActive(false); //3 Star
                                    break;
                                case 2: //2 Star
                                    levels[i].transform.GetChild(1).gameObject.SetActive(false); //Passed Image
                                    levels[i].transform.GetChild(2).gameObject.SetActive(false); //1 Star
                                    levels[i].transform.GetChild(3).gameObject.SetActive(true); //2 Star
                                    levels[i].transform.GetChild(4).gameObject.SetActive(false); //3 Star
                                    break;
                                case 3: //3 Star
                                    levels[i].transform.GetChild(1).gameObject.SetActive(false); //Passed Image
                                    levels[i].transform.GetChild(2).gameObject.SetActive(false); //1 Star
                                    levels[i].transform.GetChild(3).gameObject.SetActive(false); //2 Star
                                    levels[i].transform.GetChild(4).gameObject.SetActive(true); //3 Star
                                    break;
                            }
                        }
                    }

                } else if ( mapId == 0 && unlockZuperData.vaseNumber.Length > 0 && unlockZuperData.zupersColor.Length > 0 ) {
                    // Open but not completed vases of the first map get a question mark under the
                    // passed image when their list position is in vaseNumber.
                    for ( int j = 0 ; j < unlockZuperData.vaseNumber.Length ; j++ ) {
                        if ( i + 1 == unlockZuperData.vaseNumber[j] ) {
                            CreateQuestionMarkForZuper(i, unlockZuperData.zupersColor[j], true);
                            break;
                        }
                    }
                }

            } else {
                // Locked vases show the locked image and lose their collider, so clicks pass
                // through them.
                levels[i].transform.GetChild(0).gameObject.SetActive(true); //Unpassed Image
                levels[i].transform.GetChild(1).gameObject.SetActive(false); //Passed Image
                levels[i].GetComponent<BoxCollider2D>().enabled = false; //Collider Close
                // Locked first-map vases listed in vaseNumber get a question mark under the locked
                // image.
                if ( mapId == 0 && unlockZuperData.vaseNumber.Length > 0 && unlockZuperData.zupersColor.Length > 0 ) {
                    for ( int j = 0 ; j < unlockZuperData.vaseNumber.Length ; j++ ) {
                        if ( i + 1 == unlockZuperData.vaseNumber[j] ) {
                            CreateQuestionMarkForZuper(i, unlockZuperData.zupersColor[j], false);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A locked vase gets the mark under its locked image with trigger color + "1". An open one
    /// gets it under its passed image with color + "2", once: a second map refresh keeps it.
    /// </summary>
    private void CreateQuestionMarkForZuper (int index, string color, bool isOpen) {
        // Any existing child under the target image counts as an already created mark.
        if ( levels[index].transform.GetChild(isOpen ? 1 : 0).childCount > 0 ) return;
        if ( !isOpen ) {
            GameObject question = Instantiate(Resources.Load("Prefabs/QuestionSignObject", typeof(GameObject))) as GameObject;
            question.transform.parent = levels[index].transform.GetChild(0).transform;
            question.transform.localPosition = Vector3.zero;
            question.GetComponent<Animator>().SetTrigger(color + "1");
        } else {
            GameObject question = Instantiate(Resources.Load("Prefabs/QuestionSignObject", typeof(GameObject))) as GameObject;
            question.transform.parent = levels[index].transform.GetChild(1).transform;
            question.transform.localPosition = Vector3.zero;
            question.GetComponent<Animator>().SetTrigger(color + "2");
        }
    }

    /// <summary>
    /// Called first by AwakeFunction, so levels it opens are styled by InitMaps in the same pass.
    /// </summary>
    public void CheckNewLevel () {
        Debug.Log("CheckNewLevel");
        // Levels unlock in order: when a map's open and completed counts match, every open level
        // is cleared, so the map's next vase in the levels list is opened. For example, 4 open and
        // 4 completed opens the map's fifth vase.
        for ( int i = 0 ; i < playerInfo.info.maps.Count ; i++ ) {
            // A map whose completed count equals its level ID count is finished and opens nothing.
            if ( playerInfo.info.maps[i].completed.Count != mapsAndLevelsId[i].levelsID.Count ) {
                if ( playerInfo.info.maps[i].open.Count == playerInfo.info.maps[i].completed.Count ) {
                    // This map's open count, counted from its first vase in the levels list.
                    string s = levels[ levels.FindIndex(l => GetMapNumber(l.name) == i + 1) + playerInfo.info.maps[i].open.Count ].name;
                    Debug.Log("Checked,  added new open");
                    PlayerInfoManager.ins.AddNewOpenLevel(i+1, GetLevelNumberForVase(s));
                    // The ad call runs when the completed count is a multiple of
                    // countOfLevelsToShowAds, e.g. 0, 5 or 10 when it is 5.
                    if (playerInfo.info.maps[i].completed.Count % AdsManager.ins.countOfLevelsToShowAds == 0) {
                        AdsManager.ins.ShowVideoAdsForCountOfLevels();
                    }
                        
                }
            } else {
                Debug.Log("Map is finished");
                // Any finished map sets both flags while the FinishFirstMap key is absent;
                // AwakeFunction then stores the key.
                if ( !PlayerPrefs.HasKey("FinishFirstMap") ) {
                    isFinishedFirstMap = true;
                    isFinishedFirstMapForHeart = true;
                }
            }
        }
    }

    /// <summary>
    /// Not called in this class. Instead of counting, for every completed ID of an unfinished map
    /// it finds the ID that follows it in a mapsAndLevelsId list and opens that one if it is not
    /// already open.
    /// </summary>
    public void CheckNewLevelForTesting () {
        Debug.Log("CheckNewLevelForTesting");
        for ( int i = 0 ; i < playerInfo.info.maps.Count ; i++ ) {
            if ( playerInfo.info.maps[i].completed.Count != mapsAndLevelsId[i].levelsID.Count ) {
                for ( int j = 0 ; j < playerInfo.info.maps[i].completed.Count ; j++ ) {
                    int l = playerInfo.info.maps[i].completed[j];

                    // The lookup runs over every map's list, yet the found next ID is added to map
                    // i + 1.
                    for ( int m = 0 ; m < mapsAndLevelsId.Count ; m++ ) {
                        for ( int n = 0 ; n < mapsAndLevelsId[m].levelsID.Count ; n++ ) {
                            if ( mapsAndLevelsId[m].levelsID[n] == l ) {
                                // The last ID of a list has no successor, so nothing is opened for
                                // it.
                                if ( n + 1 < mapsAndLevelsId[m].levelsID.Count ) {
                                    if ( !playerInfo.info.maps[i].open.Contains(mapsAndLevelsId[m].levelsID[n + 1]) ) {
                                        PlayerInfoManager.ins.AddNewOpenLevel(i + 1, mapsAndLevelsId[m].levelsID[n + 1]);
                                        if (playerInfo.info.maps[i].completed.Count % AdsManager.ins.countOfLevelsToShowAds == 0) {
                                            AdsManager.ins.ShowVideoAdsForCountOfLevels();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            } else {
                Debug.Log("Map is finished");
            }
        }
    }

    private void SwitchCursor () {
        Debug.Log("SwitchCursor");
        // Starts the camera pan in Update toward the cursor placed below.
        switched = true;
        levelCursor.transform.position = new Vector2(levels[levelIndex].transform.GetChild(1).transform.position.x,
            levels[levelIndex].transform.GetChild(1).transform.position.y);


        // Only the y coordinates are compared: when they differ, zoony disappears with a teleport
        // effect, reappears 0.8 units left of the passed image, and both effects are destroyed
        // after three seconds.
        if ( zoony.transform.position.y != levelCursor.transform.position.y ) {
            Debug.Log("if");
            GameObject teleport = (GameObject)Instantiate(Resources.Load("Prefabs/InterLevelPoffContainer", typeof(GameObject)), zoony.transform.position, zoony.transform.rotation);
            teleport.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Teleport", false);
            Destroy(teleport, 3);
            zoony.transform.position = new Vector2(levels[levelIndex].transform.GetChild(1).transform.position.x - 0.8f,
                levels[levelIndex].transform.GetChild(1).transform.position.y);
            GameObject arrive = (GameObject)Instantiate(Resources.Load("Prefabs/InterLevelPoffContainer", typeof(GameObject)), zoony.transform.position, zoony.transform.rotation);
            arrive.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Arrive", false);
            Destroy(arrive, 3);
        }

        // Enables the Animator on the chosen vase.
        levels[levelIndex].GetComponent<Animator>().enabled = true;

        Debug.Log(lastNumberIndex);
        // Restores the label hidden by ShowCurrentLevel and hides the chosen vase's label, which
        // the numLeft and numRight sprites replace.
        levels[lastNumberIndex].transform.GetChild(5).gameObject.SetActive(true);
        levels[levelIndex].transform.GetChild(5).gameObject.SetActive(false);

        // Index 4 becomes 5 and shows 0 and 5; index 9 skips this branch, becomes 10 and shows 1
        // and 0.
        if ( levelIndex < 9 ) {
            ++levelIndex;
            numLeft.sprite = numbers[0];
        numRight.sprite = numbers[levelIndex];
        } else if ( levelIndex < 100 ) {
            ++levelIndex;
            
            string a = levelIndex.ToString();
            numLeft.sprite = numbers[int.Parse(a.Substring(0, 1))];
            numRight.sprite = numbers[int.Parse(a.Substring(1))];
        }
    }

    /// <summary>
    /// Public entry point that places the cursor and zoony on a given vase; its index is recorded
    /// for SwitchCursor.
    /// </summary>
    public void ShowCurrentLevel (Transform levelTransform, int index, int vaseNumber) {
        levelCursor.SetActive(true);
        levelCursor.transform.position = new Vector2(levelTransform.position.x,
            levelTransform.position.y);

        zoony.SetActive(true);
        zoony.transform.position = new Vector2(levelTransform.position.x - 0.8f,
            levelTransform.position.y);

        levels[index].transform.GetChild(5).gameObject.SetActive(false);
        // Vase 7 shows 0 and 7; vase 23 shows 2 and 3; from 100 on, the sprites keep their old
        // values.
        if ( vaseNumber < 10 ) {
            numLeft.sprite = numbers[0];
            numRight.sprite = numbers[vaseNumber];
        } else if ( vaseNumber < 100 ) {

            string a = vaseNumber.ToString();
            numLeft.sprite = numbers[int.Parse(a.Substring(0, 1))];
            numRight.sprite = numbers[int.Parse(a.Substring(1))];
        }
        // Lets the next SwitchCursor show this vase's label again.
        lastNumberIndex = index;
    }

    /// <summary>
    /// Each label shows its 1-based vase position, e.g. i = 11 shows "12". Labels are placed 0.5
    /// units below the passed image. From the 100th vase on, the label keeps the sprites copied
    /// from the template. A second map refresh shows again the labels (child 5) it finds.
    /// </summary>
    public void ShowLevelNumber () {
        // Checks only the first vase: more than five children means its label (child 5) already
        // exists, so labels are shown again instead of cloned twice.
        if ( levels.Count > 0 && levels[0].transform.childCount > 5 ) {
            foreach ( GameObject level in levels ) level.transform.GetChild(5).gameObject.SetActive(true);
            return;
        }
        int number = 1;
        for ( int i = 0 ; i < levels.Count ; i++ ) {
            // The template was deactivated in Awake, so each clone must be activated.
            GameObject temp = Instantiate(levelNumberText);
            temp.SetActive(true);
            // Parenting makes the label child 5 of the vase, the index SwitchCursor and
            // ShowCurrentLevel toggle.
            temp.transform.parent = levels[i].transform;
            temp.transform.position = new Vector2(levels[i].transform.GetChild(1).transform.position.x,
                levels[i].transform.GetChild(1).transform.position.y - 0.5f);
            // number always equals i + 1, so the first nine labels get a leading 0.
            if ( i < 9 ) {
                temp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = numbers[0];
                temp.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = numbers[number];
                ++number;
            } else if ( i < 100 ) {

                // The tens digit is the first character and the units digit the rest, e.g. 12
                // gives 1 and 2.
                string a = number.ToString();
                temp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = numbers[int.Parse(a.Substring(0, 1))];
                temp.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = numbers[int.Parse(a.Substring(1))];
                ++number;
            }
        }
    }

    /// <summary>
    /// Hides every vase while the final scene clip plays.
    /// </summary>
    private void TurnOffvase () {
        for ( int i = 0 ; i < levels.Count ; i++ ) {
            levels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Public counterpart that shows every vase again after TurnOffvase.
    /// </summary>
    public void TurnOnvase () {
        for ( int i = 0 ; i < levels.Count ; i++ ) {
            levels[i].SetActive(true);
        }
    }
}
