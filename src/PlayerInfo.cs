/*
 * Defines the player data kept as a PlayerInfo ScriptableObject, which can be created from the
 * asset menu, and the serializable classes nested in it. Info holds currency, the last played map
 * and level, new zuper unlock state, zuper data and per-map progress; ZZLevelData, Maps, Modifier
 * and TestMaps are declared alongside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Data", menuName = "PlayerInfo", order = 1)]
public class PlayerInfo : ScriptableObject
{
    public Info info;
}

[Serializable]
public class Info
{
    public int mana;
    public int hearts;
    public int gold;
    public int lastMapPlayed;
    public int lastLevelPlayed;
    public bool unlockNewZuper;
    public string nameOfNewZuper = string.Empty;
    public ZZLevelData zzLevelData;
    public bool useTesMapsOption;      // Create levels automaticly for test use only
    public List<TestMaps> testMaps;
    public List<Maps> maps;
}

[Serializable]
public class ZZLevelData
{
    public int greenZuper;
    public int redZuper;
    public int purpleZuper;
    public int blueZuper;
    public int whiteZuper;
    public int brownZuper;
    public bool isGreenUnLocked;
    public bool isRedUnLocked;
    public bool isPurpleUnLocked;
    public bool isBlueUnLocked;
    public bool isWhiteUnLocked;
    public bool isBrownUnLocked;
}

[Serializable]
public class Maps
{
    /// <summary>
    /// For each map, open and completed hold level ids and stars holds "levelId_count" strings;
    /// PlayerInfoManager expects all three lists to follow the map's level order.
    /// </summary>
    public List<int> open;
    public List<int> completed;
    public List<string> stars;
}

[Serializable]
public class Modifier
{
    public int counterOfMana;
    public int counterOfDoubleMana;
    public int counterOfSpecialMoves;
    public int counterOfSpecialZuper;
    public int counterOfOnePiceOfHeart;
    public int counterOfHalfHeart;
    public int counterOfThreePiceOfHeart;
    public int counterOfFullHeart;
    public int counterOfFreePlay;
    public int counterOfSpeedUpCounter;
}

//  This class is for TEST ONLY. It creates opened levels for the game map
[Serializable]
public class TestMaps
{
    public int numberOfLevelsOpen;
}
