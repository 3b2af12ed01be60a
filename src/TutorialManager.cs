/*
 * Shows a one-off tutorial panel when a level's map and vase pair matches an entry in a TutorialSO
 * asset loaded from Resources. A caller first gets the entry index from CheckTutorial, then passes
 * it to ShowCurrentTutorial, which activates the panel and schedules both the slide-in and the
 * content animation for that entry's type. Tut_MakeInactive hides the hook buttons and later calls
 * TutorialSlideOut, which lets the level start and turns the panel off after a further delay.
 * Every step is scheduled with Invoke using method names as strings, so renaming any of these
 * methods breaks the schedule with no compile error.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to run Awake is the one reached
    /// through this field.
    /// </summary>
    public static TutorialManager ins;

    /// <summary>
    /// Replaced in Awake by the asset at Resources path Tutorial/Tutorial, so any value assigned in
    /// the Inspector is overwritten; a missing asset leaves it null and CheckTutorial then throws.
    /// </summary>
    public TutorialSO tutorial;
    public GameObject tutorialObject;

    public Animator tutorialAnimatior;

    public GameObject contentObject;
    public Animator contentAnimator;
    /// <summary>
    /// Delays in seconds, all passed to Invoke and counted from the call that schedules them.
    /// </summary>
    public float timeToSlideInTutorial;
    public float timeToSlideOutTutorial;
    public float timeToShowTutorial;

    /// <summary>
    /// True from TutorialSlideIn until TutorialSlideOut; no code here reads it.
    /// </summary>
    public bool isTutorialPlaying;


    public Button[] buttons;

    public GameObject fadeBGPanel;

    [HideInInspector]
    public bool isTut_ZZ_Button_ZZ_Blue;
    [HideInInspector]
    public bool tut_zz_button_was_turn;

    private void Awake()
    {
        ins = this;
        tutorial = (TutorialSO)Resources.Load("Tutorial/Tutorial");
    }


    public void TutorialSlideIn()
    {
        tutorialAnimatior.Play("tutorial_SlideIn");
        isTutorialPlaying = true;
        fadeBGPanel.SetActive(true);
        PanelBGFade.ins.FadeIn();
    }

    public void TutorialSlideOut()
    {
        isTutorialPlaying = false;
        // The level is allowed to start as soon as the slide-out begins, before its animation and
        // the fade finish.
        LevelController.ins.startPlay = true;
        // The panel is deactivated only after the slide-out time plus two seconds, so the
        // animation is not cut off; with timeToSlideOutTutorial at 0.5 it goes off 2.5 seconds
        // later.
        Invoke("TurnOffTutorial", timeToSlideOutTutorial + 2f);
        tutorialAnimatior.Play("tutorial_SlideOut");
        PanelBGFade.ins.FadeOut();
    }

    void TurnOffTutorial()
    {
        tutorialObject.SetActive(false);
    }
    void SetStartPlay()
    {
        
    }


    #region TutorialPanels

    public void Tut_UI_info()
    {
        Debug.Log("Tut_UI_info");
        contentAnimator.Play("Tut_UI_info");
    }
    public void Tut_Match()
    {
        Debug.Log("Tut_Match");
        contentAnimator.Play("Tut_Match");
    }
    public void Tut_Slime()
    {
        Debug.Log("Tut_Slime");
        contentAnimator.Play("Tut_Slime");
    }
    public void Tut_Mushroom()
    {
        Debug.Log("Tut_Mushroom");
        contentAnimator.Play("Tut_Mushroom");
    }
    public void Tut_TreeTrunk()
    {
        Debug.Log("Tut_TreeTrunk");
        contentAnimator.Play("Tut_TreeTrunk");
    }
    public void Tut_Crystals()
    {
        Debug.Log("Tut_Crystals");
        contentAnimator.Play("Tut_Crystals");
    }
    public void Tut_Walls()
    {
        Debug.Log("Tut_Walls");
        contentAnimator.Play("Tut_Walls");
    }
    public void Tut_ZZ_White()
    {
        Debug.Log("Tut_ZZ_White");
        contentAnimator.Play("Tut_ZZ_White");
    }
    
    public void Tut_ZZ_Purple()
    {
        Debug.Log("Tut_ZZ_Purple");
        contentAnimator.Play("Tut_ZZ_Purple");
    }
    public void Tut_ZZ_Brown()
    {
        Debug.Log("Tut_ZZ_Brown");
        contentAnimator.Play("Tut_ZZ_Brown");
    }
    public void Tut_ZZ_Red()
    {
        Debug.Log("Tut_ZZ_Red");
        contentAnimator.Play("Tut_ZZ_Red");
    }
    public void Tut_ZZ_Blue()
    {
        Debug.Log("Tut_ZZ_Blue");
        // Clears the flag left by a previous button tutorial.
        tut_zz_button_was_turn = false;
        contentAnimator.Play("Tut_ZZ_Blue");
    }
    public void Tut_ZZ_Green()
    {
        Debug.Log("Tut_ZZ_Green");
        contentAnimator.Play("Tut_ZZ_Green");
    }
    public void Tut_ZZ_ButtonWithBlueRedGreen()
    {
        
        // Reuses the Tut_ZZ_Blue animation state without logging or touching the flags;
        // ShowCurrentTutorial never schedules this method.
        contentAnimator.Play("Tut_ZZ_Blue");
    }
    public void Tut_ZZ_Button()
    {
        Debug.Log("Tut_ZZ_Button");
        contentAnimator.Play("Tut_ZZ_Button");
        tut_zz_button_was_turn = true;
    }
    public void Tut_ZZ_Button_ZZ_Blue()
    {
        // Logs and plays exactly what Tut_ZZ_Button does; only the extra flag below tells the two
        // apart.
        Debug.Log("Tut_ZZ_Button");
        contentAnimator.Play("Tut_ZZ_Button");
        isTut_ZZ_Button_ZZ_Blue = true;
        tut_zz_button_was_turn = true;
    }
    public void Tut_Sleeping()
    {
        Debug.Log("Tut_Sleeping");
        contentAnimator.Play("Tut_Sleeping");
    }
    public void Tut_Hearts()
    {
        Debug.Log("Tut_Hearts");
        contentAnimator.Play("Tut_Hearts");
    }
    public void Tut_ZZ_UnlockLevel()
    {
        Debug.Log("Tut_ZZ_UnlockLevel");
        // The state name starts with a lower-case u here and must match the Animator state
        // exactly.
        contentAnimator.Play("Tut_ZZ_unlockLevel");
    }
    public void Tut_NewQuestType()
    {
        Debug.Log("Tut_NewQuestType");
        // The state name has no Tut_ prefix, unlike the method name.
        contentAnimator.Play("NewQuestType");
    }
    public void Tut_Combo()
    {
        Debug.Log("Tut_Combo");
        contentAnimator.Play("Tut_Combo");
    }
    public void Tut_MakeInactive()
    {
        SoundManager.ins.PlayCloseUI();
        Debug.Log("Tut_MakeInactive");
        contentAnimator.Play("Tut_MakeInactive");
        TutorialEvents.ins.bigHoohButton.SetActive(false);
        TutorialEvents.ins.smallHookButton.SetActive(false);
        // Slide-out starts one second after the closing content animation begins.
        Invoke("TutorialSlideOut", 1f);
    }


    #endregion



    /// <summary>
    /// Linear scan that returns the first matching entry, so for duplicate pairs the earlier one
    /// wins. For entries (1,3) and (2,5), map 2 and vase 5 give index 1 and true. An empty list or
    /// no match gives index -1 and false.
    /// </summary>
    public bool CheckTutorial(int map,int vase,out int index)
    {
        Debug.Log("CheckTutorial");
        Debug.Log(map + " " + vase);
        if (tutorial.tutorialData.Count > 0)
        {
            for (int i = 0; i < tutorial.tutorialData.Count; i++)
            {
                if (tutorial.tutorialData[i].mapNumber == map && tutorial.tutorialData[i].vaseNumber == vase)
                {
                    index = i;
                    return true;
                }
            }
        }
        else
        {
            index = -1;
            return false;
        }
        index = -1;
        return false;
    }

    /// <summary>
    /// The index must be valid, for example one returned with true by CheckTutorial; -1 throws on
    /// the first log line. Both Invoke timers start together, so content appears timeToShowTutorial
    /// after this call, not after the slide-in, and plays first if that delay is the shorter one.
    /// </summary>
    public void ShowCurrentTutorial(int index)
    {
        Debug.Log("ShowCurrentTutorial " + index);
        Debug.Log(tutorial.tutorialData[index].tutorialType);
        tutorialObject.SetActive(true);
      
        Invoke("TutorialSlideIn", timeToSlideInTutorial);
        // An entry holding the first enum value has no case here, so the panel slides in but no
        // content animation is scheduled.
        switch (tutorial.tutorialData[index].tutorialType)
        {
            case TutorialData.TutorialType.Crystals:
                Invoke("Tut_Crystals", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Match:
                Invoke("Tut_Match", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Quest_UI:
                Invoke("Tut_UI_info", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.RemovableMushroom:
                Invoke("Tut_Mushroom", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Slime:
                Invoke("Tut_Slime", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.TreeTrunk:
                Invoke("Tut_TreeTrunk", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Walls:
                Invoke("Tut_Walls", timeToShowTutorial);
                break;

            case TutorialData.TutorialType.ZZ_Blue:
                Invoke("Tut_ZZ_Blue", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.ZZ_Brown:
                Invoke("Tut_ZZ_Brown", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.ZZ_Green:
                Invoke("Tut_ZZ_Green", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.ZZ_Purple:
                Invoke("Tut_ZZ_Purple", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.ZZ_Red:
                Invoke("Tut_ZZ_Red", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.ZZ_White:
                Invoke("Tut_ZZ_White", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_Sleeping:
                Invoke("Tut_Sleeping", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_ZZ_Button:
                Invoke("Tut_ZZ_Button", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_Hearts:
                Invoke("Tut_Hearts", timeToShowTutorial);
                break;

            case TutorialData.TutorialType.Tut_ZZ_UnlockLevel:
                Invoke("Tut_ZZ_UnlockLevel", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_ZZ_Button_ZZ_Blue:
                Invoke("Tut_ZZ_Button_ZZ_Blue", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_NewQuestType:
                Invoke("Tut_NewQuestType", timeToShowTutorial);
                break;
            case TutorialData.TutorialType.Tut_Combo:
                Invoke("Tut_Combo", timeToShowTutorial);
                break;
        }


    }





}
