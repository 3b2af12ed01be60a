/*
 * BigHook and SmallHook activate their hook buttons when inactive. During the
 * TutorialManager.ins.isTut_ZZ_Button_ZZ_Blue step, BigHook instead calls Tut_ZZ_Blue if
 * tut_zz_button_was_turn is set; if it isn't, BigHook shows the big button and calls
 * Tut_ZZ_Button. Each Awake overwrites ins.
 */
using UnityEngine;

public class TutorialEvents : MonoBehaviour
{
    public static TutorialEvents ins;
    
    public GameObject bigHoohButton;
    public GameObject smallHookButton;

    private void Awake()
    {
        ins = this;
    }

    public void BigHook()
    {
        if (TutorialManager.ins.isTut_ZZ_Button_ZZ_Blue)
        {
            if (TutorialManager.ins.tut_zz_button_was_turn)
            {
                TutorialManager.ins.Tut_ZZ_Blue();
            }
            else
            {
                if (!bigHoohButton.activeInHierarchy)
                    bigHoohButton.SetActive(true);
                TutorialManager.ins.Tut_ZZ_Button();
            }
        }
        else
        {
            if (!bigHoohButton.activeInHierarchy)
                bigHoohButton.SetActive(true);
            
        }
    }

    public void SmallHook()
    {
        if (!smallHookButton.activeInHierarchy)
        {
            smallHookButton.SetActive(true);
        }
    }
}
