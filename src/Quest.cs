using System;
using UnityEngine;

/// <summary>
/// The goal of one level, kept as an asset under Resources/Quests. QuestsManager copies the
/// current one into its fields. Colours are letters 'A'..'F' (green, red, purple, blue, white,
/// brown).
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "Quest", menuName = "Quest", order = 1)]
public class Quest : ScriptableObject
{
    public int mapID;
    public int levelID;

    /// <summary>
    /// "ByNumber", "ByMana", "ByCrystal", "ByClearBoard", "ByColor" or "ByOrder".
    /// </summary>
    public string questName;
    public string title;

    public int countOfZoonies;
    public int countOfMana;
    public int countOfCrystal;

    /// <summary>
    /// ByColor: one letter a colour, with the count to collect at the same index.
    /// </summary>
    public string specificColor = string.Empty;
    public int[] countOfSpecificColor = new int[0];

    /// <summary>
    /// ByOrder: the colours to match, in order.
    /// </summary>
    public string colors = string.Empty;

    /// <summary>
    /// Above 0 limits the moves. Above 0 asks for that many zupers; -1 forbids them. Above 0 asks
    /// for that many crystal hits.
    /// </summary>
    public int countOfMove;
    public int countOfSpecialZuper;
    public int countOfSubCrystal;
}
