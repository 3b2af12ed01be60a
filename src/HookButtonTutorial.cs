/*
 * BigHook and SmallHook each activate their assigned GameObject if it isn't already active in the
 * hierarchy; neither method deactivates anything.
 */
using UnityEngine;

public class HookButtonTutorial : MonoBehaviour
{
    public GameObject bigHoohButton;
    public GameObject smallHookButton;

    public void BigHook()
    {
        
        if (!bigHoohButton.activeInHierarchy)
        {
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
