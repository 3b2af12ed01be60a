/*
 * Carries out four colored special powers for the LevelController: Blue clears a straight line,
 * Green clears a diagonal, White turns chosen cells into multicolor pieces, and Purple wakes
 * sleeping pieces. Blue and Green take their cells from the shared allPositionsSelected list,
 * which stays index-aligned with allParticals. They fill the matching algorithm's matched lists
 * and update the board arrays in _model, then either start the win sequence or return to
 * StateChosing. White and Purple are coroutines that wait for the release animation before editing
 * the board. Every path that goes ahead clears _model._specialZoony, reports the color to
 * GAManager and starts DestroyZuperZoony.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine.Unity;
using static MathTools;

public partial class LevelController : MonoBehaviour
{
    #region BlueSpecial

    /// <summary>
    /// Clears the cells in allPositionsSelected. The index parameters are used only to reject a
    /// one-cell selection and a start row outside the level height. If a check fails, the Zuper is
    /// set back to Idle02 and nothing on the board changes.
    /// </summary>
    public void RemoveColumn(int startIndexY, int endIndexY, int startIndexX, int endIndexX)
    {
        if (startIndexX == endIndexX && startIndexY == endIndexY)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }

            Debug.Log("one place");
            return;
        }

        // Only startIndexY is checked against the board here. The X indices and endIndexY are not
        // range-checked before the selected cells are read.
        if (startIndexY < 0 || startIndexY >= _model.level.levelHeight)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }

            Debug.Log("bounds");
            return;
        }

        // The matched list and positions get fresh lists and the wall list is cleared, so nothing
        // from an earlier match is destroyed twice below.
        _matchingAlgorythm.allMatchedList = new List<GameObject>();
        _matchingAlgorythm.allMatchedPositions = new List<IntVector2>();
        _matchingAlgorythm.checkAllPositionsWalls.Clear();

        // Mana particles are checked against the full selection before any filtering, so the
        // filter below removes entries from both lists together.
        CheckTilePositionForManaParticles(allPositionsSelected);

        for (int i = 0; i < allPositionsSelected.Count; i++)
        {
            // A cell is dropped when it is empty, named exactly "nonWalkable", or its name
            // contains Immovable or Removable. It is also dropped when it is overgrown by mushroom
            // or slime and the object in the overgrowth array is not a Zoony. This reads
            // _mapOfGrowingObjects or _mapOfSlime at that cell, so those must hold an object
            // wherever _map says MushroomGrowing or SlimeGrowing.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] == null || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name == "nonWalkable") || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Immovable"))
                || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Removable")) || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing")
                && !_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony")) || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing") 
                && !_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony")))
            {
                // Removing the same index from allParticals keeps the two lists aligned. The i--
                // makes the element that shifted into slot i get checked on the next pass.
                allPositionsSelected.RemoveAt(i);
                allParticals.RemoveAt(i);
                i--;
                continue;
            }
            
            // A Zoony covered by mushroom or slime lives in the overgrowth array, not in _map. The
            // overgrowth object is collected so that it is the one destroyed.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
            {
                _matchingAlgorythm.allMatchedList.Add(_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }
            else if(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing") && _model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
            {
                _matchingAlgorythm.allMatchedList.Add(_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }
            else
            {
                _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }

            // Both position lists grow in step with allMatchedList, so index i refers to the same
            // cell in all three lists.
            _matchingAlgorythm.checkAllPositionsWalls.Add(allPositionsSelected[i]);
            _matchingAlgorythm.allMatchedPositions.Add(allPositionsSelected[i]);
        }

        // After filtering, the surviving positions and the matched objects line up one to one, so
        // this return runs when no usable cell is left. The Zuper goes back to idle and no move is
        // spent.
        if (_matchingAlgorythm.allMatchedList.Count == 0 || _matchingAlgorythm.allMatchedList.Count != allPositionsSelected.Count)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }

            return;
        }

        // From here on the power is committed. The flag is cleared before any effects start.
        _model._specialZoony = false;

        if (currentZuperZoony != null)
        {
            // Looping is turned off first, so ZuperRelease plays once.
            currentZuperZoonySA.loop = false;
            currentZuperZoonySA.AnimationName = "ZuperRelease";

            // The blue release sound and the long-match sound play only while
            // SoundManager.ins.GetSound is false.
            if (SoundManager.ins.GetSound == false)
            {
                currentZuperZoony.GetComponent<ZuperAudioSourceManager>().zuperAudio.PlayOneShot(SoundManager.ins.blueZuper);
                SoundManager.ins.PlayLongMatchZoony();
            }
        }

        GAManager.ins.ZuperUsed("Blue", MapController.mapNumber, MapController.levelNumberVase);
        CheckCountOfSpecialMove();

        // Combo, meter and particle calls all read allMatchedList before the destroy loop below
        // removes those objects. The overlay coroutine gets the number of matched pieces.
        CalculateComboForSP();
        TurnOffZuperzuperContainer();
        AddMeter(_matchingAlgorythm.allMatchedList);
        InstantiateManaParticlesForZZ(1);
        StartCoroutine(GetAnimationCanvas_FX_Black(_matchingAlgorythm.allMatchedList.Count));

        for (int i = 0; i < _matchingAlgorythm.allMatchedList.Count; i++)
        {
            // The branch is chosen from the _map entry, which still holds the growth marker. For
            // an overgrown cell, the Zoony in the overgrowth array is destroyed and its slot
            // nulled, and the overgrowth then gets its own destroy animation.
            if (_model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] != null && _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Contains("MushroomGrowing"))
            {
                // DestroyZoonies receives the last character of the object's name. For a name like
                // Zoony3, that is "3".
                DestroyZoonies(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Substring(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Length - 1), _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.position, _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.rotation);
                Destroy(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].gameObject);
                _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                ApplyAnimationDestroyGrowingObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
            else if (_model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] != null && _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Contains("SlimeGrowing"))
            {
                DestroyZoonies(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Substring(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Length - 1), _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.position, _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.rotation);
                Destroy(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].gameObject);
                _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                ApplyAnimationDestroySlimeObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
            else
            {
                // Unity's Destroy takes effect at the end of the frame, so the next line can still
                // read the destroyed object's name and transform.
                _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                Destroy(_matchingAlgorythm.allMatchedList[i]);
                DestroyZoonies(_matchingAlgorythm.allMatchedList[i].name.Substring(_matchingAlgorythm.allMatchedList[i].name.Length - 1), _matchingAlgorythm.allMatchedList[i].transform.position, _matchingAlgorythm.allMatchedList[i].transform.rotation);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
        }

        // Removable walls are handled in a second pass, after every matched tile is gone.
        for (int i = 0; i < _matchingAlgorythm.checkAllPositionsWalls.Count; i++)
        {
            DestroyRemovableWalls(_matchingAlgorythm.checkAllPositionsWalls[i]);
        }

        AddProgress();

        // When the level has a move limit and no moves remain, hookPowerUI element 12 is shown on
        // the win path and element 13 on the other path.
        if (CheckQuest())
        {
            if(QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
            {
                LevelLauncher.ins.hookPowerUI[12].SetActive(true);
            }

            CalculateCombo();
            StartFinishLevelAnimationForAllZoonies();
            // Invoke finds StateWin by its name string, so renaming that method would silently
            // stop the win screen.
            Invoke("StateWin", timeToShowWinScreen);
        }
        else
        {
            if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
            {
                LevelLauncher.ins.hookPowerUI[13].SetActive(true);
            }

            StateChosing();
        }


        ResetArrayIsCrystlHited();


        // The Zuper is removed on both paths, after the board state has been settled.
        StartCoroutine(DestroyZuperZoony());
    }

    #endregion

    #region GreenSpecial

    /// <summary>
    /// Clears the selected diagonal cells. The start cell must lie on the board, and start and end
    /// must differ in both X and Y. ZuperNummber records the diagonal's direction and is passed to
    /// the mana particle spawner.
    /// </summary>
    public void RemoveDiagonal(int startIndexX, int startIndexY, int endIndexX, int endIndexY)
    {
        int ZuperNummber = 0;

        // This rejects an off-board start before any matching state is reset.
        if (startIndexX < 0 || startIndexX >= _model.level.levelWidth || startIndexY < 0 || startIndexY >= _model.level.levelHeight) return;

        _matchingAlgorythm.allMatchedList = new List<GameObject>();
        _matchingAlgorythm.allMatchedPositions = new List<IntVector2>();
        _matchingAlgorythm.checkAllPositionsWalls.Clear();

        // X and Y moving the same way give 2. For example, (1,1) to (4,4) or (4,4) to (1,1).
        if (startIndexX < endIndexX && startIndexY < endIndexY)
        {
            ZuperNummber = 2;
        }
        else if (endIndexX < startIndexX && endIndexY < startIndexY)
        {
            ZuperNummber = 2;
        }
        else if (startIndexX < endIndexX && startIndexY > endIndexY)
        {
            // X and Y moving in opposite ways give 3. For example, (1,4) to (4,1) or (4,1) to
            // (1,4).
            ZuperNummber = 3;
        }
        else if (startIndexX > endIndexX && startIndexY < endIndexY)
        {
            ZuperNummber = 3;
        }
        else // if diagonal is broken
        {
            // The else branch is reached when start and end share an X or a Y, such as (2,2) to
            // (2,5). No power is used.
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }

            Debug.Log("return 5");
            return;
        }

        CheckTilePositionForManaParticles(allPositionsSelected);
        
        for (int i = 0; i < allPositionsSelected.Count; i++)
        {
            // This applies the same exclusions as the column power. Empty, non-walkable, immovable
            // and removable cells are dropped, and overgrown cells stay only when the overgrowth
            // holds a Zoony. The parallel allParticals entry is removed so the indices stay
            // matched.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] == null || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name == "nonWalkable") || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Immovable"))
                || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Removable")) || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing") 
                && !_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony")) || (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing") 
                && !_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony")))
            {
                allPositionsSelected.RemoveAt(i);
                allParticals.RemoveAt(i);
                i--;
                continue;
            }

            

            // A covered Zoony is taken from the mushroom or slime array so that this array's
            // object is the one destroyed.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
            {
                _matchingAlgorythm.allMatchedList.Add(_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }
            else if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing") && _model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
            {
                _matchingAlgorythm.allMatchedList.Add(_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }
            else
            {
                _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }

            _matchingAlgorythm.checkAllPositionsWalls.Add(allPositionsSelected[i]);
            _matchingAlgorythm.allMatchedPositions.Add(allPositionsSelected[i]);
        }

        // The power is cancelled when filtering leaves nothing to clear. The Zuper animation is
        // put back to idle.
        if (_matchingAlgorythm.allMatchedList.Count == 0 || _matchingAlgorythm.allMatchedList.Count != allPositionsSelected.Count)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }

            return;
        }        

        _model._specialZoony = false;

        if (currentZuperZoony != null)
        {
            // The green release plays once, and its sounds play only while
            // SoundManager.ins.GetSound is false.
            currentZuperZoonySA.loop = false;
            currentZuperZoonySA.AnimationName = "ZuperRelease";
            if (SoundManager.ins.GetSound == false)
            {
                currentZuperZoony.GetComponent<ZuperAudioSourceManager>().zuperAudio.PlayOneShot(SoundManager.ins.greenZuper);
                SoundManager.ins.PlayLongMatchZoony();
            }
        }

        GAManager.ins.ZuperUsed("Green", MapController.mapNumber, MapController.levelNumberVase);
        CheckCountOfSpecialMove();

        CalculateComboForSP();

        TurnOffZuperzuperContainer();

        // Unlike the column power, particles are spawned with the direction value before AddMeter
        // runs. Both still read the matched list before it is destroyed.
        InstantiateManaParticlesForZZ(ZuperNummber);
        AddMeter(_matchingAlgorythm.allMatchedList);
        StartCoroutine(GetAnimationCanvas_FX_Black(_matchingAlgorythm.allMatchedList.Count));
        

        for (int i = 0; i < _matchingAlgorythm.allMatchedList.Count; i++)
        {
            // The _map entry decides the branch. Overgrown cells lose their overgrowth object and
            // play the overgrowth destroy animation. Other cells are nulled in _map, and their
            // object is destroyed.
            if (_model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] != null && _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Contains("MushroomGrowing"))
            {
                DestroyZoonies(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Substring(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Length - 1), _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.position, _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.rotation);
                Destroy(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].gameObject);
                _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                ApplyAnimationDestroyGrowingObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
            else if (_model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] != null && _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Contains("SlimeGrowing"))
            {
                DestroyZoonies(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Substring(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].name.Length - 1), _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.position, _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].transform.rotation);
                Destroy(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y].gameObject);
                _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                ApplyAnimationDestroySlimeObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
            else
            {
                _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
                Destroy(_matchingAlgorythm.allMatchedList[i]);

                // The object destroyed above can still be read here, because Destroy only takes
                // effect at the end of the frame.
                DestroyZoonies(_matchingAlgorythm.allMatchedList[i].name.Substring(_matchingAlgorythm.allMatchedList[i].name.Length - 1), _matchingAlgorythm.allMatchedList[i].transform.position, _matchingAlgorythm.allMatchedList[i].transform.rotation);
                DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y);
            }
        }

        // Walls are checked only after all tiles have been removed.
        for (int i = 0; i < _matchingAlgorythm.checkAllPositionsWalls.Count; i++)
        {
            DestroyRemovableWalls(_matchingAlgorythm.checkAllPositionsWalls[i]);
        }

        AddProgress();

        // The win and continue paths match the column power, including the hookPowerUI elements 12
        // and 13 shown when a move limit is used up.
        if (CheckQuest())
        {

            if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
            {
                LevelLauncher.ins.hookPowerUI[12].SetActive(true);
            }

            CalculateCombo();
            StartFinishLevelAnimationForAllZoonies();
            Invoke("StateWin", timeToShowWinScreen);
        }
        else
        {
            if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
            {
                LevelLauncher.ins.hookPowerUI[13].SetActive(true);
            }

            StateChosing();
        }


        ResetArrayIsCrystlHited();
 

        // DestroyZuperZoony runs last, once the next state has been chosen.
        StartCoroutine(DestroyZuperZoony());
    }

    #endregion

    #region White

    /// <summary>
    /// Coroutine that replaces the piece at each given cell with a multicolor clone. Every position
    /// must hold an object in _model._map, because its name is read before it is destroyed. The
    /// caller's list is cleared when the coroutine finishes.
    /// </summary>
    public IEnumerator TransformToMulticolor(List<IntVector2> multicolorPos)
    {

        Debug.Log("TransformToMulticolor");

        // Statistics and the used-power count are updated before the 1.5 second wait. Abandoning
        // the coroutine during the wait would still count the power as used.
        _model._specialZoony = false;

        GAManager.ins.ZuperUsed("White", MapController.mapNumber, MapController.levelNumberVase);
        CheckCountOfSpecialMove();

        if (currentZuperZoony != null)
        {
            currentZuperZoonySA.loop = false;
            currentZuperZoonySA.AnimationName = "ZuperRelease";
        }

        // The wait gives the release animation time to play before the board changes.
        yield return new WaitForSeconds(1.5f);

        foreach (IntVector2 pos in multicolorPos)
        {
            GameObject muliplyColor = Instantiate(_model._thisClone);
            // Each clone is placed at the world position of its cell, using the model's board
            // offset.
            muliplyColor.transform.position = _map.CellToWorld(pos, _model.offset);
            GameObject mFx = Instantiate(_model._multicolorFX, muliplyColor.transform.position, muliplyColor.transform.rotation);
            mFx.SetActive(true);
            // Each burst effect is destroyed after 1.5 seconds, whatever happens to the clone.
            Destroy(mFx, 1.5f);
            muliplyColor.GetComponent<SkeletonAnimation>().initialSkinName = "Color_Multi";
            // Random.value lies between 0 and 1, so each clone's animation speed rises by up to
            // 0.2. This keeps the clones from animating in lockstep.
            muliplyColor.GetComponent<SkeletonAnimation>().timeScale += UnityEngine.Random.value / 5;
            // Initialize(true) rebuilds the skeleton so the Color_Multi skin set just above takes
            // effect.
            muliplyColor.GetComponent<SkeletonAnimation>().Initialize(true);
            // The name gets the last character of the skin name, so "Color_Multi" gives
            // MulticolorZoonyi.
            muliplyColor.name = "MulticolorZoony" + muliplyColor.GetComponent<SkeletonAnimation>().initialSkinName[muliplyColor.GetComponent<SkeletonAnimation>().initialSkinName.Length - 1];

            muliplyColor.tag = "Zoony";

            if (_model._map[pos.x, pos.y].name.Contains("Sleeping"))
            {
                muliplyColor.name = "MulticolorSleepingZoony" + muliplyColor.GetComponent<SkeletonAnimation>().initialSkinName[muliplyColor.GetComponent<SkeletonAnimation>().initialSkinName.Length - 1];

                muliplyColor.tag = "SleepingZoony";

                // The sleep effect is parented to the clone at its local origin and scaled by 7.
                // Purple's wake-up later removes the clone's first child.
                var zSleepFXPref = (GameObject)Instantiate(Resources.Load("Prefabs/Spine_Z_SleepFXContainer", typeof(GameObject)));
                zSleepFXPref.transform.parent = muliplyColor.transform;
                zSleepFXPref.transform.localPosition = new Vector3(0f, 0f, 0f);
                zSleepFXPref.transform.localScale = new Vector3(7f, 7f, 7f);
            }


            Destroy(_model._map[pos.x, pos.y].gameObject);
            _model._map[pos.x, pos.y] = null;
            muliplyColor.SetActive(true);
            // The old object's slot is nulled and then immediately filled with the clone, so the
            // cell is never left empty once the loop ends.
            _model._map[pos.x, pos.y] = muliplyColor;
        }

        // The selection particles are destroyed and the list emptied so the next selection starts
        // with no leftovers.
        for (int i = 0; i < allParticals.Count; i++)
        {
            Destroy(allParticals[i]);
        }

        allParticals.Clear();
        multicolorPos.Clear();

        TurnOffZuperzuperContainer();

        StartCoroutine(DestroyZuperZoony());

        // After 1.25 seconds, StateMatchingAfterPutting runs so the new multicolor pieces can
        // match.
        StartCoroutine(DelayedAction(1.25f, () =>
        {
            StateMatchingAfterPutting();
        }));
    }

    #endregion

    #region Purple

    /// <summary>
    /// Coroutine that wakes each sleeping piece at the given cells. It waits 1.5 seconds, then
    /// spends 0.5 seconds per piece. For example, three pieces take 3 seconds in all. Every cell
    /// must hold a piece with a first child, a SkeletonAnimation, a ZoonyAnimation and a
    /// ZoonyTrackAnimation.
    /// </summary>
    IEnumerator WakeUpSleepingZoony(List<IntVector2> _sleepingPos)
    {
        _model._specialZoony = false;

        GAManager.ins.ZuperUsed("Purple", MapController.mapNumber, MapController.levelNumberVase);
        CheckCountOfSpecialMove();

        string color = String.Empty;

        if (currentZuperZoony != null)
        {
            // ZuperSelect plays during the 1.5 second wait. The WakeUpContainer effect is removed
            // after 2.5 seconds.
            currentZuperZoonySA.AnimationName = "ZuperSelect";
        }

        var wakeUpSleeping = Instantiate(Resources.Load("Prefabs/WakeUpContainer", typeof(GameObject)));
        Destroy(wakeUpSleeping, 2.5f);

        yield return new WaitForSeconds(1.5f);

        if (currentZuperZoony != null)
        {
            currentZuperZoonySA.AnimationName = "ZuperRelease";

            // The purple release sound plays only while SoundManager.ins.GetSound is false.
            if (SoundManager.ins.GetSound == false)
            {
                currentZuperZoony.GetComponent<ZuperAudioSourceManager>().zuperAudio.PlayOneShot(SoundManager.ins.purpleZuper);
            }
        }

        foreach (IntVector2 pos in _sleepingPos)
        {
            // The piece's first child is destroyed. That destroy happens at the end of the frame.
            Destroy(_model._map[pos.x, pos.y].transform.GetChild(0).gameObject);

            // Remove keeps only the name's last character. For example, SleepingZoony2 becomes
            // "2", and the piece is renamed Zoony2.
            color = _model._map[pos.x, pos.y].name.Remove(0, _model._map[pos.x, pos.y].name.Length - 1);
            _model._map[pos.x, pos.y].name = "Zoony" + color;

            // wake_up plays once. The half-second wait lets it show before the normal animation
            // and tracking restart.
            _model._map[pos.x, pos.y].GetComponent<SkeletonAnimation>().loop = false;
            _model._map[pos.x, pos.y].GetComponent<SkeletonAnimation>().AnimationName = "wake_up";

            yield return new WaitForSeconds(.5f);

            _model._map[pos.x, pos.y].GetComponent<ZoonyAnimation>().ReStart();

            _model._map[pos.x, pos.y].GetComponent<ZoonyTrackAnimation>().StartTrack();

            // The tag is switched to Zoony last, after the piece's animations are running again.
            _model._map[pos.x, pos.y].tag = "Zoony";
        }

        for (int i = 0; i < allParticals.Count; i++)
        {
            Destroy(allParticals[i]);
        }

        allParticals.Clear();

        // This loop uses the sleepingPos field, not the parameter. Each listed cell's renderer
        // sorting order drops by 28, and the field is cleared afterward. Every cell in it must
        // hold an object with a Renderer.
        for (int i = 0; i < sleepingPos.Count; i++)
        {
            _model._map[sleepingPos[i].x, sleepingPos[i].y].GetComponent<Renderer>().sortingOrder -= 28;
        }

        sleepingPos.Clear();

        // The Zuper container is hidden and the Zuper removed. No match or state change is started
        // here.
        TurnOffZuperzuperContainer();

        StartCoroutine(DestroyZuperZoony());
    }

    #endregion
}
