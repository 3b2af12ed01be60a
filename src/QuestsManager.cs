using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the quest of the level being played: its goal and rules, copied from the level's
/// Quest, and the progress counted from the matched zoonies.
/// </summary>
public class QuestsManager : MonoBehaviour
{
    public static QuestsManager ins;

    /// <summary>
    /// The quest's title, shown on the quest screens.
    /// </summary>
    public new string name;
    public string _questName;
    public int _countOfZoonies;
    public int _countOfMana;
    public int _countOfCrystal;
    public char[] _specificColor = new char[0];
    public int[] _countOfSpecificColor = new int[0];
    public char[] _colors = new char[0];
    public int _countOfMove;
    public int _countOfSpecialZuper;
    public int _countOfSubCrystal;

    //Progress
    public int _collectedZoonies;
    public int[] _collectedSpecificColor = new int[0];
    /// <summary>
    /// How many colours of the ByOrder sequence are done.
    /// </summary>
    public int _orderIndex;

    public bool IsCompleted
    {
        get { return CheckQuest(); }
    }

    private void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// MapController.quests carries the map's quests (its questsResources) to the Gameboard.
    /// </summary>
    public void SetCurrentQuest(int mapID, int levelID)
    {
        Quest current = MapController.quests.Find(q => q.mapID == mapID && q.levelID == levelID);

        name = current.title;
        _questName = current.questName;
        _countOfZoonies = current.countOfZoonies;
        _countOfMana = current.countOfMana;
        _countOfCrystal = current.countOfCrystal;
        _specificColor = current.specificColor.ToCharArray();
        _countOfSpecificColor = current.countOfSpecificColor;
        _colors = current.colors.ToCharArray();
        _countOfMove = current.countOfMove;
        _countOfSpecialZuper = current.countOfSpecialZuper;
        _countOfSubCrystal = current.countOfSubCrystal;
        Restart();
    }

    public void Restart()
    {
        _collectedZoonies = 0;
        _collectedSpecificColor = new int[_specificColor.Length];
        _orderIndex = 0;
    }

    /// <summary>
    /// Counts one match or zuper: every zoony, its colour, and one step of the order when the
    /// colour due next is among them.
    /// </summary>
    public void AddProgress(List<GameObject> zoonies)
    {
        bool orderStep = false;
        foreach (GameObject zoony in zoonies)
        {
            char color = zoony.name[zoony.name.Length - 1];
            _collectedZoonies++;
            for (int i = 0; i < _specificColor.Length; i++)
                if (_specificColor[i] == color)
                    _collectedSpecificColor[i]++;
            if (!orderStep && _orderIndex < _colors.Length && _colors[_orderIndex] == color)
            {
                _orderIndex++;
                orderStep = true;
            }
        }
    }

    /// <summary>
    /// The goal is reached and the rules are kept: the zupers asked for are used and the crystal
    /// hits asked for are made. A move limit or a zuper ban only loses the level.
    /// </summary>
    public bool CheckQuest()
    {
        LevelController level = LevelController.ins;
        bool done = false;
        switch (_questName)
        {
            case "ByNumber":
                done = _collectedZoonies >= _countOfZoonies;
                break;
            case "ByMana":
                done = level.GetCurrentMana() >= _countOfMana;
                break;
            case "ByCrystal":
                done = level.GetCurrentCrystalCount() >= _countOfCrystal;
                break;
            case "ByClearBoard":
                done = !ZoonyLeft(level._model);
                break;
            case "ByColor":
                done = true;
                for (int i = 0; i < _specificColor.Length; i++)
                    if (_collectedSpecificColor[i] < _countOfSpecificColor[i])
                        done = false;
                break;
            case "ByOrder":
                done = _orderIndex >= _colors.Length;
                break;
        }
        if (_countOfSpecialZuper > 0 && level.countOfUseSM > 0)
            done = false;
        if (_countOfSubCrystal > 0 && level.countOfSubCrystal > 0)
            done = false;
        return done;
    }

    private bool ZoonyLeft(LevelModel model)
    {
        for (int x = 0; x < model.level.levelWidth; x++)
        {
            for (int y = 0; y < model.level.levelHeight; y++)
            {
                if ((model._map[x, y] != null && model._map[x, y].name.Contains("Zoony"))
                    || (model._mapOfGrowingObjects[x, y] != null && model._mapOfGrowingObjects[x, y].name.Contains("Zoony"))
                    || (model._mapOfSlime[x, y] != null && model._mapOfSlime[x, y].name.Contains("Zoony")))
                    return true;
            }
        }
        return false;
    }
}
