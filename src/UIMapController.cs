/*
 * Runs the map scene's menus and popups. Each public Clicked/Open method takes a bool that shows
 * or hides one panel: showing cancels any pending reset of menuIsActive, sets it and plays the
 * open sound, while hiding schedules that reset one second later and plays the close sound. The
 * isThereUIenable flag makes most buttons refuse to open a panel while another is marked open. For
 * the upgrade panel, colour names are ordered from the saved unlock flags and shown one at a time
 * by index. A pending unlock leads from a popup into that panel with the description masked as
 * "???" until the unlock button restores it, saves locally and pushes the level data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other scripts reach.
    /// </summary>
    public static UIMapController ins;

    public PlayerInfo playerInfo;
    /// <summary>
    /// True from the moment a panel opens until one second after it closes, because closing only
    /// schedules SetMenuIsActiveFase instead of clearing it at once.
    /// </summary>
    public bool menuIsActive;
    /// <summary>
    /// Guard checked at the top of most Clicked methods: while true, calls with value true return
    /// before touching anything, but calls with false always go through.
    /// </summary>
    bool isThereUIenable;

    /// <summary>
    /// Looked up by name in Awake, so an object called "Canvas Upper UI" must exist in the scene at
    /// that point.
    /// </summary>
    GameObject canvasUpperUi;

    [Header("Panels")]
    [SerializeField] GameObject panelExit;
    [SerializeField] GameObject panelSettings, panelLeaderboard, panelGift, panelUpgrade, panelFacebook, panelGooglePlay, panelWheel, panelBeforeHeartRewardedPopup, panelAfterHeartRewardedPopup, panelReceivedFullHeartPopUp, panelPopupWelcome;
    [SerializeField] Text textPopGnoodi;

    //panel upgrade
    [Header("UpGrade Panel")]
    [SerializeField] Animator zupersAnimator;
    [SerializeField] Material loockedMaterial, unLoockedMaterial;
    [SerializeField] GameObject padLock;
    [SerializeField] GameObject greenZuperUG, redZuperUG, purpleZuperUG, blueZuperUG, whiteZuperUG, brownZuperUG;
    [SerializeField] GameObject buttonClose, buttonUnlocked, panelPopupBeforeUpgrade, zzIcon, headerAndLevel, swipeTextObj, swipeLeftObject, swipeRightObject;
    

    //Sound
    [Header("SoundManager")]
    [SerializeField] GameObject musicIcon, soundIcon;

    //facebook test
    [Header("Test Button facebook")]
    public GameObject fbButtonTest;

    [Header("FinalSceneClip")]
    public GameObject finalSceneClip;

    public Animator facebookLogAnim;

    bool isRewardedVideoUIEnable;

    /// <summary>
    /// Position in zupersUI of the entry shown in the upgrade panel; must stay in 0..5 because
    /// SelectIndexOfZuperInUpgradePanel indexes the array with it directly.
    /// </summary>
    public int indexOfZuperInUpgradePanel;
    /// <summary>
    /// Six colour names filled by GetZupersUI, unlocked ones first and locked ones after, each
    /// group in the order green, red, purple, blue, white, brown.
    /// </summary>
    string[] zupersUI;
    /// <summary>
    /// Holds the real description text of the newly unlocked entry while its label shows "???";
    /// UnLockedZuperButton writes it back.
    /// </summary>
    string zuperDesc;

    /// <summary>
    /// Set when an unlock starts the new-entry music, so that closing the upgrade panel switches
    /// back to the map music exactly once.
    /// </summary>
    bool wasUnlockecZuperToStopMusic;
 
    /// <summary>
    /// Set to true by LoginToFacebookTest and never cleared in this class.
    /// </summary>
    public bool loginByButton;

    /// <summary>
    /// Besides the canvas setup and data load, Awake schedules the welcome popup on first launch.
    /// </summary>
    private void Awake()
    {
        Debug.Log("UIMapController: Awake");
        ins = this;

        // The canvas is switched to ScreenSpaceCamera and bound to the object named "Main Camera";
        // both must be found by name or the GetComponent calls that follow will fail on null.
        canvasUpperUi = GameObject.Find("Canvas Upper UI");
        canvasUpperUi.transform.GetChild(0).gameObject.SetActive(true);
        canvasUpperUi.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvasUpperUi.GetComponent<Canvas>().worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        // Loads the shared PlayerInfo asset from a Resources path; every currency, heart and
        // unlock check in this class reads through it.
        playerInfo = (PlayerInfo)Resources.Load("PlayerInfo/PlayerInfo");

        // The key is written right after scheduling, so the welcome popup is queued at most once
        // until PlayerPrefs are cleared; it appears three seconds after Awake.
        if (!PlayerPrefs.HasKey("WelecomPopUp"))
        {
            Invoke("OpenWelecomUI", 3);
            PlayerPrefs.SetInt("WelecomPopUp", 1);
        }
    }

    /// <summary>
    /// Called only through Invoke by its name string, so renaming it silently stops the welcome
    /// popup.
    /// </summary>
    void OpenWelecomUI()
    {
        OpenPopUpGnoodi(true);
    }

    /// <summary>
    /// Public second-stage setup: it needs playerInfo, so it must run after Awake; it pushes mana,
    /// hearts and gold into the UIData texts and then checks for a pending unlock.
    /// </summary>
    public void AwakeFunction()
    {
        Debug.Log("UIMapController : AwakeFunction");
        UIData.ins.SetManaText(playerInfo.info.mana);
        UIData.ins.SetHeartText(playerInfo.info.hearts);
        UIData.ins.SetGoldText(playerInfo.info.gold);

        UnlockedNewZuper();
        
        Debug.Log("UIMapController : End AwakeFunction");
    }

    

    /// <summary>
    /// Escape only ever opens the exit panel; the activeInHierarchy check avoids re-activating it
    /// on every press while it is already showing.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && !panelExit.activeInHierarchy)
        {
            panelExit.SetActive(true);
        }
    }

    /// <summary>
    /// true quits the application, false just hides the exit panel again.
    /// </summary>
    public void ExitFromTheGame(bool value)
    {
        if (value)
        {
            Application.Quit();
            panelExit.SetActive(!value);
        }
        else
        {
            panelExit.SetActive(value);
        }
    }

    /// <summary>
    /// Only when the saved data reports a pending unlock does this open the pre-upgrade popup,
    /// which in turn leads into the upgrade panel.
    /// </summary>
    void UnlockedNewZuper()
    {
        if(playerInfo.info.unlockNewZuper)
        {
            Debug.Log("UnlockedNewZuper");
            OpenPopup_BeforeUpgrade(true);
        }
    }

    /// <summary>
    /// Opening behaves like the other panels except that it leaves isThereUIenable untouched.
    /// Closing resets both MapController finish flags, resets the camera, calls TurnOnvase and then
    /// reopens the welcome popup with new text.
    /// </summary>
    public void TurnOnFinalSceneClip(bool value)
    {
        Debug.Log("TurnOnFinalSceneClip");
        Debug.Log(value);
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            MapController.ins.isFinishedFirstMapForHeart = false;
            MapController.ins.isFinishedFirstMap = false;

            Invoke("SetMenuIsActiveFase", 1);
            SoundManager.ins.PlayCloseUI();
            CameraPosition.ins.ResetMapAfterFinalSceneClip();

            // Overwrites the welcome popup's text for the rest of the scene, so any later opening
            // of that popup shows this message.
            textPopGnoodi.text = "Why not keep playing, I hear that \"score\" is going to be very important in the near future!!\n\nCheck back soon for updates";
            MapController.ins.TurnOnvase();
            OpenPopUpGnoodi(true);
        }

        finalSceneClip.SetActive(value);
    }

    /// <summary>
    /// Unlike the Clicked methods, this one has no isThereUIenable guard: it opens over any other
    /// panel and then marks UI as open.
    /// </summary>
    public void OpenPopUpGnoodi(bool value)
    {
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = true;
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = false;
        }

        panelPopupWelcome.SetActive(value);
    }

    /// <summary>
    /// Example of the shared guard: with settings open the flag is true, so
    /// ClickedOnGiftButton(true) returns early; after ClickedOnSetingsButton(false) clears it, the
    /// gift panel can open.
    /// </summary>
    public void ClickedOnSetingsButton(bool value)
    {
        Debug.Log(value);
        if (isThereUIenable && value)
            return;

        if (value)
        {
            // Cancelling first matters: if another panel closed less than a second ago, its queued
            // SetMenuIsActiveFase would otherwise clear menuIsActive while this panel is showing.
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = true;
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = false;

        }
        
        panelSettings.SetActive(value);
    }

    /// <summary>
    /// Same open/close pattern as settings; the close sound is played before the reset is queued,
    /// which changes nothing since the reset runs a second later.
    /// </summary>
    public void ClickedOnLeaderboardButton(bool value)
    {
        Debug.Log("Leaderboard");
        Debug.Log(value);
        if (isThereUIenable && value)
            return;

        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = true;
        }
        else
        {
            SoundManager.ins.PlayCloseUI();
            Invoke("SetMenuIsActiveFase", 1f);
            isThereUIenable = false;
        }

        panelLeaderboard.SetActive(value);
    }

    /// <summary>
    /// Same pattern, with the guard flag copied straight from value in both branches.
    /// </summary>
    public void ClickedOnGiftButton(bool value)
    {
        Debug.Log(value);
        if (isThereUIenable && value)
            return;

        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = value;
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = value;
        }

        panelGift.SetActive(value);
    }

    /// <summary>
    /// The panel, close button and swipe hints are set before branching on value. Opening enables
    /// the swipe component, hides the unlock button, rebuilds the colour list and shows entry 0.
    /// </summary>
    public void ClickedOnUpgradeButton(bool value)
    {
        Debug.Log("ClickedOnUpgradeButton");
        if (isThereUIenable && value)
            return;

        panelUpgrade.SetActive(value);
        buttonClose.SetActive(true);

        swipeTextObj.SetActive(true);
        swipeLeftObject.SetActive(true);
        swipeRightObject.SetActive(true);

        Debug.Log(value);
        if (value)
        {
            isThereUIenable = value;
            panelUpgrade.GetComponent<SwipeZuperUI>().enabled = true;
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            buttonUnlocked.SetActive(false);
            // Must run before SelectIndexOfZuperInUpgradePanel, since that reads the array this
            // call fills.
            GetZupersUI();
            indexOfZuperInUpgradePanel = 0;
            SelectIndexOfZuperInUpgradePanel();
        }
        else
        {
            // Only after an unlock in this panel session is the music switched back, and the flag
            // is cleared so a later close does not switch it again.
            if(wasUnlockecZuperToStopMusic)
            {
                wasUnlockecZuperToStopMusic = false;
                SoundManager.ins.ChangeFromNewZuperToMapMusicTest();
            }

            isThereUIenable = value;
            // All six models are hidden on close because SelectZuperFromUpgradePanel only ever
            // activates one and never deactivates the others.
            greenZuperUG.SetActive(false);
            redZuperUG.SetActive(false);
            purpleZuperUG.SetActive(false);
            blueZuperUG.SetActive(false);
            whiteZuperUG.SetActive(false);
            brownZuperUG.SetActive(false);

            // zzIcon's children follow the colour order used elsewhere here (0 green up to 5
            // brown); all six are hidden along with the six headerAndLevel children.
            zzIcon.transform.GetChild(0).gameObject.SetActive(false);
            zzIcon.transform.GetChild(1).gameObject.SetActive(false);
            zzIcon.transform.GetChild(2).gameObject.SetActive(false);
            zzIcon.transform.GetChild(3).gameObject.SetActive(false);
            zzIcon.transform.GetChild(4).gameObject.SetActive(false);
            zzIcon.transform.GetChild(5).gameObject.SetActive(false);

            headerAndLevel.transform.GetChild(0).gameObject.SetActive(false);
            headerAndLevel.transform.GetChild(1).gameObject.SetActive(false);
            headerAndLevel.transform.GetChild(2).gameObject.SetActive(false);
            headerAndLevel.transform.GetChild(3).gameObject.SetActive(false);
            headerAndLevel.transform.GetChild(4).gameObject.SetActive(false);
            headerAndLevel.transform.GetChild(5).gameObject.SetActive(false);

            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();

            // UnLockedZuperButton blocks screen taps; this restores them two seconds after the
            // panel closes, and only if they are still blocked.
            if (!CameraPosition.ins.CanTapScreen)
            {
                Invoke("SetCanTapScreenTrue", 2);
            }
        }
    }

    /// <summary>
    /// Invoked by name from ClickedOnUpgradeButton.
    /// </summary>
    void SetCanTapScreenTrue()
    {
        CameraPosition.ins.CanTapScreen = true;
    }

    /// <summary>
    /// Besides the usual toggle, closing stops the login polling started by LogOutFromFacebook and,
    /// when not logged in, reports a cancelled login to GAManager.
    /// </summary>
    public void ClickedOnFacebookButton(bool value)
    {
        if (isThereUIenable && value)
            return;

        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = value;
        }
        else
        {
            CancelInvoke("CheckLoginFacebook");
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            if(!Facebook.Unity.FB.IsLoggedIn)
            {
                GAManager.ins.CancelFacebookLogin();
            }
            isThereUIenable = value;
        }

        panelFacebook.SetActive(value);

        // On open the animator on the panel's first child is cached if needed, then the login
        // state is read once to set its Login parameter.
        if(value)
        {
            if(facebookLogAnim == null)
            {
                facebookLogAnim = panelFacebook.transform.GetChild(0).GetComponent<Animator>();
            }
            CheckLoginFacebook();
        }
    }

    /// <summary>
    /// Same guarded open/close pattern as settings, for the Google Play panel.
    /// </summary>
    public void ClickedOnGooglePlayButton(bool value)
    {
        Debug.Log(value);
        if (isThereUIenable && value)
            return;
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = value;
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = value;
        }

        panelGooglePlay.SetActive(value);
    }

    /// <summary>
    /// Same guarded open/close pattern as settings, for the wheel panel.
    /// </summary>
    public void ClickedOnWheelButton(bool value)
    {
        Debug.Log(value);
        if (isThereUIenable && value)
            return;
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = value;
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = value;
        }

        panelWheel.SetActive(value);
    }

    /// <summary>
    /// The five-heart check gates both the guard flags and the panel. Example: with 5 hearts, value
    /// true plays the open sound but shows nothing and leaves the flags alone; value false still
    /// clears the guard and reports the cancelled video to GAManager.
    /// </summary>
    public void ClickOnRewardedVideoHeartButton(bool value)
    {
        Debug.Log("ClickOnBeforeRewardedVideoHeart " + value);
        if (isThereUIenable && value)
            return;
        if (value)
        {
            if (playerInfo.info.hearts < 5)
            {
                CancelInvoke("SetMenuIsActiveFase");
                menuIsActive = value;
                isThereUIenable = value;
            }
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            isThereUIenable = value;
            SoundManager.ins.PlayCloseUI();

            GAManager.ins.CancelVideoReward("Map");
        }

        //on test pour savoir si le joueur as sois 5 coeurs
        if (playerInfo.info.hearts < 5)
        {
            // Records that this popup was opened here, so TurnRewardedVideoOffWhenTimerDown knows
            // it has something to hide.
            isRewardedVideoUIEnable = value;
            panelBeforeHeartRewardedPopup.SetActive(value);
        }
        
    }

    /// <summary>
    /// Toggles the same popup and tracking flag, but without sounds, hearts check or guard
    /// handling.
    /// </summary>
    public void ClickOnBeforeRewardedVideoHeartFromAds(bool value)
    {
        isRewardedVideoUIEnable = value;
        panelBeforeHeartRewardedPopup.SetActive(value);
    }

    /// <summary>
    /// Acts only when the popup was opened through the tracking flag; it then clears the flag
    /// whatever value is passed and sets the popup to value.
    /// </summary>
    public void TurnRewardedVideoOffWhenTimerDown(bool value)
    {
        if(isRewardedVideoUIEnable)
        {
            isRewardedVideoUIEnable = false;
            panelBeforeHeartRewardedPopup.SetActive(value);
        }
    }

    /// <summary>
    /// Opening sets the flags without a sound. Closing collects the reward from AdsManager first,
    /// then releases the menu flags and plays the "SetHeart" animation.
    /// </summary>
    public void ClickOnAfterRewardedVideoHeart(bool value)
    {
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            isThereUIenable = value;
        }
        else
        {
            AdsManager.ins.GetRewardedValue();

            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = value;

            UIData.ins.PlayHeartAnimation("SetHeart");
        }

        panelAfterHeartRewardedPopup.SetActive(value);
    }

    /// <summary>
    /// Releases the guard and queues the menu reset without touching any panel.
    /// </summary>
    public void CancelVideoRewarded()
    {
        Invoke("SetMenuIsActiveFase", 1f);
        isThereUIenable = false;
    }

    /// <summary>
    /// Opening ignores and leaves the guard alone. Closing releases the guard and queues the reset
    /// only if the guard is already false, so a panel marked open underneath keeps its guard; a
    /// heart is added on every close.
    /// </summary>
    public void ClickedOnReceivedFullHeartPopUpButton(bool value)
    {
        Debug.Log(value);
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            if(!isThereUIenable)
            {
                Invoke("SetMenuIsActiveFase", 1f);
                isThereUIenable = value;
            }
            
            SoundManager.ins.PlayCloseUI();
            HeartLiveManager.instance.AddHeart();
        }

        panelReceivedFullHeartPopUp.SetActive(value);
    }

    /// <summary>
    /// Hides the popup directly with no sound, flag changes or heart.
    /// </summary>
    public void TurnOffOnReceivedFullHeartPopUpButton()
    {
        panelReceivedFullHeartPopUp.SetActive(false);
    }

    /// <summary>
    /// Starts a rewarded video only below five hearts, passing the placement name to AdsManager.
    /// </summary>
    public void ShowRewardedVideo()
    {
        if (playerInfo.info.hearts < 5)
        {
            AdsManager.ins.ShowREWARDED_VIDEO("ButtonRewardedMapScene");
        }
    }

    /// <summary>
    /// Target of every Invoke and CancelInvoke on "SetMenuIsActiveFase" in this class; those calls
    /// use the name as a string, so it must not be renamed alone.
    /// </summary>
    void SetMenuIsActiveFase()
    {
        menuIsActive = false;
    }


    /// <summary>
    /// Two passes over the six colours: the first keeps those whose flag is true, the second those
    /// whose flag is false. Each colour matches exactly once, so tempIndex ends at 6 and the array
    /// is full. Example: only red and blue unlocked gives red, blue, green, purple, white, brown.
    /// Flags are read through PlayerInfoManager.ins rather than this.playerInfo.
    /// </summary>
    void GetZupersUI()
    {
        Debug.Log("GetZupersUI");
        int tempIndex = 0;
        zupersUI = new string[6];

        bool unlocked = true;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                switch (j)
                {
                    case 0:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isGreenUnLocked == unlocked)
                        {
                            Debug.Log("green " + unlocked);
                            zupersUI[tempIndex] = "green";
                            tempIndex++;
                        }

                        break;

                    case 1:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isRedUnLocked == unlocked)
                        {
                            Debug.Log("red " + unlocked);
                            zupersUI[tempIndex] = "red";
                            tempIndex++;
                        }
                        break;

                    case 2:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isPurpleUnLocked == unlocked)
                        {
                            Debug.Log("purple " + unlocked);
                            zupersUI[tempIndex] = "purple";
                            tempIndex++;
                        }
                        break;

                    case 3:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBlueUnLocked == unlocked)
                        {
                            Debug.Log("blue " + unlocked);
                            zupersUI[tempIndex] = "blue";
                            tempIndex++;
                        }
                        break;

                    case 4:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isWhiteUnLocked == unlocked)
                        {
                            Debug.Log("white " + unlocked);
                            zupersUI[tempIndex] = "white";
                            tempIndex++;
                        }
                        break;

                    case 5:
                        if (PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBrownUnLocked == unlocked)
                        {
                            Debug.Log("brown " + unlocked);
                            zupersUI[tempIndex] = "brown";
                            tempIndex++;
                        }
                        break;
                }
            }
            // Switches the second pass to collect the locked colours.
            unlocked = false;
        }

        Debug.Log("zupersUI Array");
        // Only logs the result; the array is already complete here.
        for (int i = 0; i < zupersUI.Length; i++)
        {
            Debug.Log(zupersUI[i]);
        }
    }

    /// <summary>
    /// Shows the entry at the current index; callers set the index first.
    /// </summary>
    public void SelectIndexOfZuperInUpgradePanel()
    {
        Debug.Log("SelectIndexOfZuperInUpgradePanel");
        SelectZuperFromUpgradePanel(zupersUI[indexOfZuperInUpgradePanel]);
    }

    /// <summary>
    /// Activates the named model and fires the animator trigger of the same name. Unlocked entries
    /// play the unlocked animation with the padlock hidden; locked ones play the locked animation,
    /// show the padlock and replace the description with "???". An unknown name matches no case and
    /// changes nothing.
    /// </summary>
    public void SelectZuperFromUpgradePanel(string name)
    {
        Debug.Log("SelectZuperFromUpgradePanel");
        switch (name)
        {
            case "green":
                Debug.Log("green");
                greenZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("green");
                if (playerInfo.info.zzLevelData.isGreenUnLocked)
                {
                    greenZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    greenZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "???";
                }
                break;

            case "red":
                Debug.Log("red");
                redZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("red");
                if (playerInfo.info.zzLevelData.isRedUnLocked)
                {
                    redZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    redZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = "???";
                }
                break;

            case "purple":
                Debug.Log("purple");
                purpleZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("purple");
                if (playerInfo.info.zzLevelData.isPurpleUnLocked)
                {
                    purpleZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    purpleZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "???";
                }
                break;

            case "blue":
                Debug.Log("blue");
                blueZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("blue");
                if (playerInfo.info.zzLevelData.isBlueUnLocked)
                {
                    blueZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    blueZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = "???";
                }
                break;

            case "white":
                Debug.Log("white");
                whiteZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("white");
                if (playerInfo.info.zzLevelData.isWhiteUnLocked)
                {
                    whiteZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    whiteZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text = "???";
                }
                break;

            case "brown":
                Debug.Log("brown");
                brownZuperUG.SetActive(true);
                zupersAnimator.SetTrigger("brown");
                if (playerInfo.info.zzLevelData.isBrownUnLocked)
                {
                    brownZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowUnLockedZuperAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    brownZuperUG.GetComponent<UpgradeZoonyAnimation>().ShowLockedAnimation();
                    padLock.transform.GetChild(1).gameObject.SetActive(true);
                    padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetLockedAnimation();
                    zzIcon.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text = "???";

                }
                break;
        }
    }

    /// <summary>
    /// Opening marks UI as open but does not cancel a queued menu reset; closing goes straight into
    /// the upgrade panel for the saved name of the new entry.
    /// </summary>
    public void OpenPopup_BeforeUpgrade(bool value)
    {
        Debug.Log(value);

        if (value)
        {
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
            isThereUIenable = value;
        }
        else
        {
            SoundManager.ins.PlayCloseUI();
            OpenUpgradeForNewZuperUnlocked(playerInfo.info.nameOfNewZuper);
        }

        panelPopupBeforeUpgrade.SetActive(value);
    }

    /// <summary>
    /// The close button and swipe hints are hidden, and stay so until UnLockedZuperButton shows the
    /// close button. The panel opens through OpenUpgradePanel, so the list is not rebuilt and no
    /// model is activated here.
    /// </summary>
    public void OpenUpgradeForNewZuperUnlocked(string name)
    {
        Debug.Log("OpenUpgradeForNewZuperUnlocked");
        Debug.Log("Name : " + name);

        buttonClose.SetActive(false);

        swipeTextObj.SetActive(false);
        swipeLeftObject.SetActive(false);
        swipeRightObject.SetActive(false);

        OpenUpgradePanel(true);

        switch (name)
        {
            case "green":
                zupersAnimator.SetTrigger("green");
                
                // The description is saved before being masked; reading it after would store "???"
                // instead.
                zuperDesc = zzIcon.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
            case "red":
                zupersAnimator.SetTrigger("red");
               
                zuperDesc = zzIcon.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
            case "purple":
                zupersAnimator.SetTrigger("purple");
                
                zuperDesc = zzIcon.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
            case "blue":
                zupersAnimator.SetTrigger("blue");
               
                zuperDesc = zzIcon.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
            case "white":
                zupersAnimator.SetTrigger("white");
                
                zuperDesc = zzIcon.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
            case "brown":
                zupersAnimator.SetTrigger("brown");
                
                zuperDesc = zzIcon.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text;
                zzIcon.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text = "???";
                break;
        }
    }

    /// <summary>
    /// Plain toggle: opening leaves isThereUIenable as it is, closing clears it.
    /// </summary>
    public void OpenUpgradePanel(bool value)
    {
        Debug.Log("OpenUpgradePanel");
        Debug.Log(value);
        if (value)
        {
            CancelInvoke("SetMenuIsActiveFase");
            menuIsActive = value;
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            isThereUIenable = value;
        }
        panelUpgrade.SetActive(value);
    }

    /// <summary>
    /// Does nothing without a pending unlock, and clears that flag at the end, so a second press
    /// has no effect. It reveals the entry with its unlock animations and stored description, then
    /// sets up music and taps before saving.
    /// </summary>
    public void UnLockedZuperButton()
    {
        if (!playerInfo.info.unlockNewZuper)
        {
            return;
        }

        Debug.Log("UnLockedZuper Method");
        Debug.Log("Name : " + playerInfo.info.nameOfNewZuper);

        switch (playerInfo.info.nameOfNewZuper)
        {
            case "green":
                greenZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;

            case "red":
                redZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;

            case "purple":
                purpleZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;

            case "blue":
                blueZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;

            case "white":
                whiteZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;

            case "brown":
                brownZuperUG.GetComponent<UpgradeZoonyAnimation>().SetUnLockedZuperAnimation();
                padLock.transform.GetChild(1).GetComponent<UpgradePadlockAnimation>().SetNewUnlockedAnimation();
                zzIcon.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().text = zuperDesc;
                break;
        }

        // Rebuilds the list and finds the new entry's position; if its name is not in the array,
        // the index keeps its previous value.
        GetZupersUI();
        for (int i = 0; i < 6; i++)
        {
            if(playerInfo.info.nameOfNewZuper == zupersUI[i])
            {
                indexOfZuperInUpgradePanel = i;
                break;
            }
        }

        SoundManager.ins.PlayNewZuperMusic();

        //ajout du son
        SoundManager.ins.PlayChainSound();

        // Screen taps stay blocked until the upgrade panel is closed and the two-second restore
        // runs.
        CameraPosition.ins.CanTapScreen = false;
        wasUnlockecZuperToStopMusic = true;

        //on reset les bool et les variables
        buttonClose.SetActive(true);
        buttonUnlocked.SetActive(false);
        // Cleared before saving so the saved data no longer reports a pending unlock; the local
        // save comes before the push.
        playerInfo.info.unlockNewZuper = false;

        //on save les infos
        PlayerInfoManager.ins.SaveLocalFile();
        XLManager.ins.PushZZLevelData();
    }

    //Methode pour le menu soud
    public void MusicButton()
    {
        // Mute toggling is left to SoundManager; this button only forwards the press.
        SoundManager.ins.SetMuteForMusicSource_Map();
    }

    /// <summary>
    /// Same as MusicButton, for the sound-effect source.
    /// </summary>
    public void SoundButton()
    {
        SoundManager.ins.SetMuteForSoundEffectSource_Map();
    }

    /// <summary>
    /// The icon object is active exactly when muteValue is true.
    /// </summary>
    public void MusicIcon(bool muteValue)
    {
        musicIcon.SetActive(muteValue);
    }

    public void SoundIcon(bool muteValue)
    {
        soundIcon.SetActive(muteValue);
    }

    /// <summary>
    /// Shows the logged-out state at once, then polls every second. Example: if the logout
    /// completes after two seconds, the first poll still sees a login and sets Login back to 1, the
    /// second sets -1 and stops the polling.
    /// </summary>
    public void LogOutFromFacebook()
    {
        facebookLogAnim.SetInteger("Login", -1);
        InvokeRepeating("CheckLoginFacebook", 1f, 1f);
    }

    /// <summary>
    /// Also the polled target of LogOutFromFacebook; polling is cancelled only on the logged-out
    /// branch, so it keeps running as long as a login is reported.
    /// </summary>
    public void CheckLoginFacebook()
    {
        Debug.Log("CheckLoginFacebook......");
        if (facebookLogAnim == null)
        {
            facebookLogAnim = panelFacebook.transform.GetChild(0).GetComponent<Animator>();
        }
        Debug.Log("Test");
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.Log("FB.IsLoggedIn");
            facebookLogAnim.SetInteger("Login", 1);
        }
        else
        {
            CancelInvoke("CheckLoginFacebook");
            Debug.Log("!FB.IsLoggedIn");
            facebookLogAnim.SetInteger("Login", -1);
        }
    }

    /// <summary>
    /// Marks the login as started from the button before asking XLManager to convert the account.
    /// </summary>
    public void LoginToFacebookTest()
    {
        loginByButton = true;
        XLManager.ins.ConvertToFacebook();
    }

    /// <summary>
    /// Only asks FBManager to log out; unlike LogOutFromFacebook it neither updates the animator
    /// nor starts polling.
    /// </summary>
    public void LooOutFromFacebook()
    {
        FBManager.ins.Logout();
    }

    /// <summary>
    /// Removes the stored ID, connection, Facebook-link and sync keys and the three currency keys,
    /// deletes the local data file, then quits. The welcome key is kept, so the welcome popup does
    /// not reappear.
    /// </summary>
    public void CreateNewID()
    {
        PlayerPrefs.DeleteKey("GamerID");
        PlayerPrefs.DeleteKey("GamerSecret");
        PlayerPrefs.DeleteKey("LastStatusOfConnection");
        PlayerPrefs.DeleteKey("IsLinkedToFacebook");
        PlayerPrefs.DeleteKey("IsFacebookLogged");
        PlayerPrefs.DeleteKey("SyncOption");

        PlayerPrefs.DeleteKey("mana");
        PlayerPrefs.DeleteKey("heart");
        PlayerPrefs.DeleteKey("gold");

        PlayerInfoManager.ins.DeleteFile();

        Application.Quit();
    }
}
