/*
 * Marks LevelController's menu pop-up as open while this object is enabled, and clears it on
 * disable unless a quest is being shown from the pause menu.
 */
using UnityEngine;

public class StopPlay : MonoBehaviour
{
    private void OnEnable()
    {
        LevelController.ins.isMenuPopUp = true;
    }

    private void OnDisable()
    {
        if(LevelLauncher.ins.showQuestFromPauseMenu)
        {
            return;
        }

        LevelController.ins.isMenuPopUp = false;
    }
}
