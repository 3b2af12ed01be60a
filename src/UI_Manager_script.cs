/*
 * Drives the in-level interface: the pause menu, the confirm popup, scene changes, the shop and
 * quest panels, the music and sound toggles, and the quest summaries on the post-level and retry
 * screens. A public static instance lets other scripts reach it, and the LevelController found at
 * start supplies points, move counts and zuper use. Retry and BackToMap store a key in a private
 * field and open the popup; Confirm then acts on that key, and UnConfirm clears it. The two
 * summary methods branch on the quest name kept by QuestsManager, light matching children by fixed
 * child indexes, and then call the special-rule helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Manager_script : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check for an existing instance, so whichever instance wakes last is the
    /// one every caller reaches.
    /// </summary>
    public static UI_Manager_script ins;

    /// <summary>
    /// Found in Start rather than assigned in the Inspector; the summary screens read points,
    /// countOfMoves and countOfUseSM from it.
    /// </summary>
    private LevelController _levelController;

    /// <summary>
    /// Every entry is deactivated by TurnOffAllMenus, so a null element there throws.
    /// </summary>
    public GameObject[] menus;
    public GameObject confirmPopUp;
    public GameObject pauseMenu;
    public GameObject pauseButton;
    public GameObject shopPanel;
    public GameObject questPanel;
    /// <summary>
    /// Start overwrites any Inspector value with the scene object named "Main Camera", whose
    /// CoolGaussianBlur component the pause methods switch.
    /// </summary>
    public GameObject cameraObj;

    /// <summary>
    /// Sprites for the order slots; ShowQuestsInPostLevel and ShowQuestsInRetryLevel map the
    /// letters A to F onto them in the order green, red, purple, blue, white, brown.
    /// </summary>
    [Header("Zoony Sprite Colors")]
    public Sprite greenSprite;
    public Sprite redSprite;
    public Sprite purpleSprite;
    public Sprite blueSprite;
    public Sprite whiteSprite;
    public Sprite brownSprite;


    [Header("Post Level UI")]
    public GameObject manaGainObjectPL;
    public GameObject zoonyObjPL;
    public GameObject manaObjPL;
    public GameObject clearObjPL;
    public GameObject colorsObjPL;
    public GameObject ordersObjPL;
    public GameObject crystalObjPL;
    public GameObject specialRulePL;
    public Text levelNumberPLText;

    [Header("Retry Level UI")]
    public GameObject boardFilled;
    public GameObject zoonyObjRL;
    public GameObject manaObjRL;
    public GameObject clearObjRL;
    public GameObject colorsObjRL;
    public GameObject ordersObjRL;
    public GameObject crystalObjRL;
    public GameObject specialRuleRL;
    public Text levelNumberRLText;
    

    [Header("PopUp Menu")]
    public Text popUpMessage;

    [Header("Sound Manager")]
    [SerializeField] private GameObject musicIcon;
    [SerializeField] private GameObject soundIcon;
    [SerializeField] private GameObject blackPanel;
    [SerializeField] private GameObject pausePanel;
    /// <summary>
    /// When true, closing the pause menu leaves the blur and the pause menu object on. Opening it
    /// sets the blur factor to zero and resets this flag to false.
    /// </summary>
    public bool disableFromQuest;

    /// <summary>
    /// Key for the pending popup action. Retry and BackToMap set it, Confirm reads it and UnConfirm
    /// clears it. An empty or unknown key makes Confirm only play the close sound.
    /// </summary>
    private string confirm;
    /// <summary>
    /// Set only by EnableBoolAnimator and never cleared here, so once the pause menu has been
    /// opened, BackToMap warns about the lost heart for the rest of this scene.
    /// </summary>
    private bool isBackFromPauseMenu;

    private void Awake()
    {
        // Assigned in Awake so that other scripts can use the instance from their own Start
        // methods.
        ins = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Binds the first LevelController in the scene; the summary methods need this before they
        // run.
        _levelController = FindObjectOfType<LevelController>();
        cameraObj = GameObject.Find("Main Camera");
    }


    // Pause Menu Animator Bool Control
    public void DisableBoolAnimator(Animator anim)
    {
        // Closes the pause menu. The fade and the animator bools change at once, while the
        // deactivation is delayed so the close animation can play.
        SoundManager.ins.PlayCloseUI();
        // Pause has an empty body, so this delayed call has no effect at present.
        Invoke("Pause", 0.2f);

        PanelBGFade.ins.FadeOut();

        anim.SetBool("IsDisplayed", false);
        pauseButton.GetComponent<Animator>().SetBool("pause", false);

        // When the close comes from a quest, the blur stays on and the pause menu object is not
        // deactivated.
        if (!disableFromQuest)
        {
            cameraObj.GetComponent<CoolGaussianBlur>().enabled = false;
            // The delay of 0.3 seconds lets the closing animation run before the object is hidden;
            // EnableBoolAnimator cancels this call if the menu is reopened sooner.
            Invoke("TurnOffOnPauseMenu", 0.3f);
        }
    }

    private void TurnOffOnPauseMenu()
    {
        pauseMenu.SetActive(false);
    }

    public void PauseButtonAnimation()
    {
        pauseButton.GetComponent<Animator>().SetBool("pause", true);
    }

    /// <summary>
    /// Opens the pause menu, but does nothing while a tutorial is playing, so no sound is played
    /// and no flags change then.
    /// </summary>
    public void EnableBoolAnimator(Animator anim)
    {
        if(TutorialManager.ins.isTutorialPlaying)
        {
            return;
        }

        SoundManager.ins.PlayOpenUI();

        // Without this cancel, a close followed by a quick reopen would still hide the menu once
        // the old 0.3 second timer ran out.
        CancelInvoke("TurnOffOnPauseMenu");
        
        // The menu has to be active before its animator bool is set and before its blur component
        // is invoked, because components on an inactive object do not run.
        pauseMenu.SetActive(true);
        blackPanel.SetActive(true);
        PanelBGFade.ins.FadeIn();

        anim.SetBool("IsDisplayed", true);

        // Calls EnableScript by name through MonoBehaviour.Invoke, with zero delay, on the menu's
        // EnableCoolGaussianBlur component.
        pauseMenu.GetComponent<EnableCoolGaussianBlur>().Invoke("EnableScript", 0f);

        if (disableFromQuest)
        {
            // Sets the blur material's _BlurFactor to zero on this path, because the previous
            // close came from a quest and left the blur on.
            cameraObj.GetComponent<CoolGaussianBlur>().screenMat.SetFloat("_BlurFactor", 0f);
        }

        disableFromQuest = false;

        // From here on, BackToMap picks the after-start message and the BackToMapAfterStart key.
        isBackFromPauseMenu = true;
    }

    IEnumerator EnableDepthOfFieldScript(bool value)
    {
        Debug.Log("EnableDepthOfFieldScript");
        yield return new WaitForSeconds(0.5f);
    }
    


    //MainMenu Buttons
    public void NavigateTo(int scene)
    {
        SceneManager.LoadScene(scene);
    }

    #region PoPup Manager
    // PopUp Messages

    public void Confirm()
    {
        // Every branch except BackToMapFailed reports an analytics event first, then sets
        // isBackToMap where the target is the map, and then loads the scene.
        switch (confirm)
        {
            case "Retry":
                GAManager.ins.LevelRestart(MapController.mapNumber, MapController.levelNumberVase);
                // Reloads the current scene by its build index, which restarts the level from its
                // starting state.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                break;
            case "BackToMapAfterStart":
                GAManager.ins.LevelQuit(MapController.mapNumber, MapController.levelNumberVase);
                // This flag is set before the map loads, so the map scene can see the player came
                // back from a level.
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
            case "BackToMapFailed":
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
            case "BackToMapBeforeStart":
                GAManager.ins.LevelNotStarted(MapController.mapNumber, MapController.levelNumberVase);
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
        }
        
        // Runs even when the key matched no case. Scene loads in Unity finish at the end of the
        // frame, so this call still runs after any LoadScene above.
        SoundManager.ins.PlayCloseUI();
    }

    public void UnConfirm()
    {
        // Plays the popup's "No" animation on its first child, then hides the popup 0.5 seconds
        // later so the animation can finish.
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("No");
        Invoke("TurnOffConfirmPopUp", 0.5f);

        // Clearing the key means a stray Confirm after a cancel does nothing except play the close
        // sound.
        confirm = string.Empty;

        SoundManager.ins.PlayCloseUI();
    }

    void TurnOffConfirmPopUp()
    {
        confirmPopUp.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    #endregion

    //Retry
    public void Retry()
    {
        SoundManager.ins.PlayOpenUI();

        confirm = "Retry";
        popUpMessage.text = "Are you sure want to retry this level?";
        // The popup is activated before its child animator gets the Open trigger, so the animator
        // is running when the trigger arrives.
        confirmPopUp.SetActive(true);
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Open");
    }

    /// <summary>
    /// Restarts at once, without the confirm popup; it reports the same restart event as the Retry
    /// branch of Confirm.
    /// </summary>
    public void RetryFail()
    {
        GAManager.ins.LevelRestart(MapController.mapNumber, MapController.levelNumberVase);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    //Back To Map
    public void BackToMap()
    {
        // Before the pause menu has been opened in this scene, the plain exit message is used;
        // after that, the message warns about the lost heart.
        if (!isBackFromPauseMenu)
        {
            Debug.Log("BackToMapBeforeStart");

            confirm = "BackToMapBeforeStart";
            popUpMessage.text = "Are you sure you want to exit ? ";
        }
        else
        {
            confirm = "BackToMapAfterStart";
            popUpMessage.text = "You will lose the heart spent on this level if you leave. \n \n Are you sure you want to exit ? ";
        }
        confirmPopUp.SetActive(true);
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Open");

        SoundManager.ins.PlayOpenUI();
    }

    //Back To Map ( when filled the level )
    public void BackToMapFiledLevel()
    {
        PlayerInfoManager.ins.isBackToMap = true;
        SceneManager.LoadScene("_MainMap");

        SoundManager.ins.PlayOpenUI();
    }

    //Back To Map ( when game over )
    public void BackToMapGameOver()
    {
        PlayerInfoManager.ins.isBackToMap = true;
        SceneManager.LoadScene("_MainMap");
    }

    public void TurnOffPausePanel()
    {
        pausePanel.SetActive(false);
    }

    public void TurnOnBlackPanel()
    {
        blackPanel.SetActive(true);
    }

    public void Pause()
    {
    }

    /// <summary>
    /// The shop and the quest panel replace each other; CloseShop reverses this.
    /// </summary>
    public void OpenShop()
    {
        questPanel.SetActive(false);
        shopPanel.SetActive(true);
    }

    public void CloseShop()
    {
        shopPanel.SetActive(false);
        questPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves every menu inactive, whatever its state was before; an empty array does nothing.
    /// </summary>
    public void TurnOffAllMenus()
    {
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }
    }

    public void ShowQuestsInPostLevel()
    {
        
        // The first child of the mana gain object shows the level's points as a plain number.
        manaGainObjectPL.transform.GetChild(0).GetComponent<Text>().text = _levelController._model.points.ToString();

        levelNumberPLText.text = MapController.levelNumberVase.ToString();

        // Only the branch that matches the quest name is turned on; a name that matches no case
        // leaves every quest object hidden, but the special-rule helper is still called.
        switch (QuestsManager.ins._questName)
        {
            case "ByNumber":
                zoonyObjPL.SetActive(true);
                zoonyObjPL.transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins._countOfZoonies.ToString();
                break;
            case "ByMana":
                manaObjPL.SetActive(true);
                manaObjPL.transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins._countOfMana.ToString();
                break;
            case "ByClearBoard":
                clearObjPL.SetActive(true);
                break;
            case "ByColor":
                colorsObjPL.SetActive(true);
                // Each letter from A to F turns on the icon with the same index, 0 to 5, under the
                // first child. For example, "AC" shows icons 0 and 2. Any other character is
                // ignored, and a repeated letter only turns the same icon on again.
                for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                {
                    switch (QuestsManager.ins._specificColor[i])
                    {
                        case 'A':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                            break;
                        case 'B':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 'C':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 'D':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 'E':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 'F':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
                            break;
                    }
                }
                if (QuestsManager.ins.IsCompleted)
                {
                    // Child 6 under the same parent is the completion mark. This screen has no
                    // mark for an unfinished quest.
                    colorsObjPL.transform.GetChild(0).transform.GetChild(6).gameObject.SetActive(true);
                }
                break;
            case "ByOrder":
                ordersObjPL.SetActive(true);
                // Here the index in the string selects the slot and the letter selects the sprite.
                // For example, "BA" makes slot 0 red and slot 1 green. The container needs at
                // least as many children as the string has characters, or GetChild throws.
                for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                {
                    switch (QuestsManager.ins._colors[i])
                    {
                        case 'A':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = greenSprite;
                            break;
                        case 'B':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = redSprite;
                            break;
                        case 'C':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = purpleSprite;
                            break;
                        case 'D':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = blueSprite;
                            break;
                        case 'E':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = whiteSprite;
                            break;
                        case 'F':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = brownSprite;
                            break;
                    }
                }
                break;
            case "ByCrystal":
                crystalObjPL.SetActive(true);
                crystalObjPL.transform.GetChild(0).GetComponent<Text>().text = QuestsManager.ins._countOfCrystal.ToString();
                break;
        }
        // The special-rule section is always drawn after the quest section, using the move limit,
        // the zuper count and the quest name from QuestsManager.
        ShowSRForPostLevel(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._questName);

    }

    /// <summary>
    /// Child 0 of the special-rule panel is the no-zupers rule, child 1 the move limit and child 2
    /// the required zupers. With no rule at all, the quest object moves down to fill the gap.
    /// </summary>
    public void ShowSRForPostLevel(int moveCount, int zuperCount, string questName)
    {
        // A zero move count together with a zero zuper count means the level has no special rule;
        // any positive move limit or any nonzero zuper count shows the panel.
        if (moveCount > 0 || zuperCount < 0 || zuperCount > 0)
        {
            //Show special rule text
            if (moveCount > 0)
            {
                specialRulePL.transform.GetChild(1).gameObject.SetActive(true);

                // This shows moves remaining over the limit, for example "8/20".
                specialRulePL.transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = (moveCount - _levelController.countOfMoves).ToString() + "/" + moveCount.ToString();
            }

            if (zuperCount < 0)//No zupers available
            {
                specialRulePL.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if(zuperCount > 0)//You have to use X amount of zupers to complete the special rule
            {
                specialRulePL.transform.GetChild(2).gameObject.SetActive(true);
                // This shows zupers remaining over the required count, for example "2/3".
                specialRulePL.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = (zuperCount - _levelController.countOfUseSM).ToString() + "/" + zuperCount.ToString();

            }
        }
        else
        {
            // The shift is relative, so each call moves the object down another 62 units; for
            // example, a y of 100 becomes 38. ByCrystal has no case here, so its object keeps its
            // position.
            switch (questName)
            {
                case "ByNumber":
                    zoonyObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.x, zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByMana":
                    manaObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(manaObjPL.GetComponent<RectTransform>().transform.localPosition.x, manaObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, manaObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByClearBoard":
                    clearObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(clearObjPL.GetComponent<RectTransform>().transform.localPosition.x, clearObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, clearObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByColor":
                    colorsObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(colorsObjPL.GetComponent<RectTransform>().transform.localPosition.x, colorsObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, colorsObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByOrder":
                    ordersObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(ordersObjPL.GetComponent<RectTransform>().transform.localPosition.x, ordersObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, ordersObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the retry screen. Unlike the post-level screen, it shows progress as
    /// "current/target", using counts from LevelLauncher, and marks each quest as completed or not.
    /// </summary>
    public void ShowQuestsInRetryLevel()
    {
        levelNumberRLText.text = MapController.levelNumberVase.ToString();

        switch (QuestsManager.ins._questName)
        {
            case "ByNumber":
                zoonyObjRL.SetActive(true);
                // Child 2 is shown when the quest is completed and child 3 when it is not; the
                // mana and crystal branches use the same pattern.
                zoonyObjRL.transform.GetChild(1).GetComponent<Text>().text = LevelLauncher.ins.zoonyCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfZoonies.ToString();
                if (QuestsManager.ins.IsCompleted)
                {
                    zoonyObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    zoonyObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }
                break;
            case "ByMana":
                manaObjRL.SetActive(true);
                manaObjRL.transform.GetChild(0).GetComponent<Text>().text = LevelLauncher.ins.manaCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfMana.ToString();

                if (QuestsManager.ins.IsCompleted)
                {
                    manaObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    manaObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }
                break;
            case "ByClearBoard":
                clearObjRL.SetActive(true);

                if (QuestsManager.ins.IsCompleted)
                {
                    clearObjRL.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    // When the quest is not complete, a countOfUseSM of zero or less still shows
                    // child 1, the same child as the completed case. This value is read through
                    // LevelController.ins and not through the field found in Start.
                    if (LevelController.ins.countOfUseSM <= 0)
                        clearObjRL.transform.GetChild(1).gameObject.SetActive(true);
                    else
                        clearObjRL.transform.GetChild(0).gameObject.SetActive(true);
                }
                break;
            case "ByColor":
                colorsObjRL.SetActive(true);

                for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                {
                    switch (QuestsManager.ins._specificColor[i])
                    {
                        case 'A':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                            break;
                        case 'B':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 'C':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 'D':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 'E':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 'F':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
                            break;
                    }
                }
                // Output to the console only; it has no effect on the screen.
                Debug.Log("test");
                // Unlike the post-level screen, this one has a mark for both outcomes: child 6
                // when completed and child 7 when not.
                if (QuestsManager.ins.IsCompleted)
                {
                    colorsObjRL.transform.GetChild(0).transform.GetChild(6).gameObject.SetActive(true);
                }
                else
                {
                    colorsObjRL.transform.GetChild(0).transform.GetChild(7).gameObject.SetActive(true);
                }
                break;
            case "ByOrder":
                ordersObjRL.SetActive(true);

                for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                {
                    switch (QuestsManager.ins._colors[i])
                    {
                        case 'A':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = greenSprite;
                            break;
                        case 'B':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = redSprite;
                            break;
                        case 'C':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = purpleSprite;
                            break;
                        case 'D':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = blueSprite;
                            break;
                        case 'E':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = whiteSprite;
                            break;
                        case 'F':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = brownSprite;
                            break;
                    }
                }
                // The order slots take indexes from 0 upward, and the completion marks sit at
                // indexes 8 and 9 under the same parent.
                if (QuestsManager.ins.IsCompleted)
                {
                    ordersObjRL.transform.GetChild(0).transform.GetChild(8).gameObject.SetActive(true);
                }
                else
                {
                    ordersObjRL.transform.GetChild(0).transform.GetChild(9).gameObject.SetActive(true);
                }
                break;
            case "ByCrystal":
                crystalObjRL.SetActive(true);
                crystalObjRL.transform.GetChild(0).GetComponent<Text>().text = LevelLauncher.ins.crystalCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfCrystal.ToString();

                if (QuestsManager.ins.IsCompleted)
                {
                    crystalObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    crystalObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }

                break;
        }
        ShowSRForRetryLevel(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._questName);
    }

    /// <summary>
    /// Uses the same panel layout and rule test as ShowSRForPostLevel, but also shows a status
    /// child for each rule. The zuper text is on child 1 here instead of child 0, and the shift is
    /// 50 units instead of 62.
    /// </summary>
    public void ShowSRForRetryLevel(int moveCount, int zuperCount, string questName)
    {
        if (moveCount > 0 || zuperCount < 0 || zuperCount > 0)
        {
            //Show special rule text
            if (moveCount > 0)
            {
                specialRuleRL.transform.GetChild(1).gameObject.SetActive(true);
                // As on the results screen, this shows moves remaining over the limit, for
                // example 20 - 12 gives "8/20". Going over the limit gives a negative number.
                specialRuleRL.transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = (moveCount - _levelController.countOfMoves).ToString() + "/" + moveCount.ToString(); 

                // Child 2 is shown if at least one move was counted, and child 3 if the count is
                // zero or less.
                if (_levelController.countOfMoves > 0)
                {
                    specialRuleRL.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(true);
                }
            }

            if (zuperCount < 0)//No zupers available
            {
                specialRuleRL.transform.GetChild(0).gameObject.SetActive(true);
                // Only a countOfUseSM of exactly -1 selects child 1; any other value, including 0,
                // selects child 2.
                if (_levelController.countOfUseSM == -1)
                {
                    specialRuleRL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                }
            }
            else if (zuperCount > 0)//You have to use X amount of zupers to complete the special rule
            {
                specialRuleRL.transform.GetChild(2).gameObject.SetActive(true);
                // Shows the zupers remaining over the required count. For example, with 3 required
                // and 1 used this reads "2/3"; using more than required gives a negative number.
                specialRuleRL.transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = (zuperCount - _levelController.countOfUseSM).ToString() + "/" + zuperCount.ToString();
                // Child 2 is shown once at least one zuper has been used; otherwise child 3 is
                // shown.
                if (_levelController.countOfUseSM > 0)
                {
                    specialRuleRL.transform.GetChild(2).transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(2).transform.GetChild(3).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Each call moves the object down another 50 units; for example, a y of 100 becomes
            // 50. As on the post-level screen, ByCrystal has no case.
            switch (questName)
            {
                case "ByNumber":
                    zoonyObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.x, zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByMana":
                    manaObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(manaObjRL.GetComponent<RectTransform>().transform.localPosition.x, manaObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, manaObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByClearBoard":
                    clearObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(clearObjRL.GetComponent<RectTransform>().transform.localPosition.x, clearObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, clearObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByColor":
                    colorsObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(colorsObjRL.GetComponent<RectTransform>().transform.localPosition.x, colorsObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, colorsObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByOrder":
                    ordersObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(ordersObjRL.GetComponent<RectTransform>().transform.localPosition.x, ordersObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, ordersObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
            }
        }
    }

    #region SoundMananger
    /// <summary>
    /// Passes the toggle on to SoundManager; the mute state is kept there and not in this class.
    /// </summary>
    public void MusicButton()
    {
        SoundManager.ins.SetMuteForMusicSource_GameBoard();
    }

    public void SoundButton()
    {
        SoundManager.ins.SetMuteForSoundEffectSource_GameBoard();
    }

    /// <summary>
    /// The icon is active when muteValue is true, so it stands for the muted state and not the
    /// playing state.
    /// </summary>
    public void MusicIcon(bool muteValue)
    {
        musicIcon.SetActive(muteValue);
    }

    public void SoundIcon(bool muteValue)
    {
        soundIcon.SetActive(muteValue);
    }

    #endregion
}
