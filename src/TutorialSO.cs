/*
 * Stores the tutorial triggers as a ScriptableObject asset created from the editor's Create menu.
 * Each entry pairs a map number and vase number with a tutorial type, and TutorialManager searches
 * them in list order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Tutorial", menuName = "Tutorial", order = 1)]
public class TutorialSO : ScriptableObject
{
    public List<TutorialData> tutorialData = new List<TutorialData>();
}

[System.Serializable]
public class TutorialData
{
    public int mapNumber;
    public int vaseNumber;
    public TutorialType tutorialType;

   
    /// <summary>
    /// The first member is the default value 0 and has no case in ShowCurrentTutorial; Unity saves
    /// enums as integers, so inserting members shifts stored entries.
    /// </summary>
    public enum TutorialType {
        TutorialType,
        Slime,
        RemovableMushroom,
        TreeTrunk,
        Crystals,
        Walls,
        Match,
        Quest_UI,
        ZZ_Green,
        ZZ_Blue,
        ZZ_Red,
        ZZ_Brown,
        ZZ_Purple,
        ZZ_White,
        Tut_Sleeping,
        Tut_ZZ_Button,
        Tut_Hearts,

        Tut_ZZ_UnlockLevel,

        Tut_ZZ_Button_ZZ_Blue,

        Tut_NewQuestType,
        Tut_Combo
    }
}
