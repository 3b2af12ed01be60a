/*
 * Drives the zuper selection drag and the clearing of a finished match. During a drag,
 * ShowDraggingZoonyPartical records each visited cell in allPositionsSelected and puts a matching
 * entry in allParticals. On the first new cell it calls ShowAvailableZoonyForSelecting, which
 * fills allPositionsAvailable with the cells in the zuper's reach and raises the zoonies found
 * there through SetZoonyAnimationZuperSelected. ResetZoonyAfterZuperDragging undoes those raises
 * and empties the three shared lists. A zoony sits either in _model._map or, under a
 * MushroomGrowing or SlimeGrowing cell, in _mapOfGrowingObjects or _mapOfSlime, so every step
 * checks all three grids. OnMatched scores _matchingAlgorythm.allMatchedList, updates the quest,
 * destroys the matched objects and then wins the level or passes control on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static MathTools;
using Firebase.Analytics;

public partial class LevelController : MonoBehaviour
{

  /// <summary>
  /// Called for each cell the drag enters. A new cell is appended to allPositionsSelected together
  /// with exactly one allParticals entry, so both lists always share indexes. Re-entering a cell
  /// that is already selected trims the path back to it instead. The early returns test
  /// startPosition, not the entered cell, so a drag that began on a cell with no zoony changes
  /// nothing.
  /// </summary>
  public void ShowDraggingZoonyPartical(IntVector2 cellPositionWhenMouesDrag)
  {


    // Check if the objects isn't exists
    if (_model._map[startPosition.x, startPosition.y] == null)
    {
      return;
    }


    // A mushroom cell only counts as a start when the object growing inside it is a zoony.
    if (_model._map[startPosition.x, startPosition.y] != null && _model._map[startPosition.x, startPosition.y].name.Contains("MushroomGrowing") && !_model._mapOfGrowingObjects[startPosition.x, startPosition.y].name.Contains("Zoony"))
    {
      return;
    }

    // Same rule for slime: the start must be a zoony held in _mapOfSlime.
    if (_model._map[startPosition.x, startPosition.y] != null && _model._map[startPosition.x, startPosition.y].name.Contains("SlimeGrowing") && !_model._mapOfSlime[startPosition.x, startPosition.y].name.Contains("Zoony"))
    {
      return;
    }

    // A cell not yet on the path extends the path; a cell already on it means the finger went
    // back.
    if (allPositionsSelected.Contains(cellPositionWhenMouesDrag) == false)
    {

      // Show image contains backgournd of white transparency img
      if (allPositionsAvailable.Count == 0)
      {

        // Turn on  animation canvas
        GetAnimationCanvas_FX_White(1);

        // allPositionsAvailable is empty only before the first cell of a drag, so the white FX
        // canvas and the zuper's reach are set up once per drag until ResetZoonyAfterZuperDragging
        // clears the list.
        ShowAvailableZoonyForSelecting(cellPositionWhenMouesDrag);
      }

      // The cell is added even when it holds no zoony; the else branch below then stores a null
      // particle to keep the indexes aligned.
      allPositionsSelected.Add(cellPositionWhenMouesDrag);

      // Set the drag zuper pratical above the zoony

      // if clicked on empty cell don't put partical
      if (_model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y] != null && _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].name.Contains("Zoony") || _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y] != null && _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].name.Contains("Zoony") || _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y] != null && _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
      {
        // The effect is spawned at the position and rotation of the object in _model._map, even
        // when the zoony itself lives in the mushroom or slime grid.
        var positionZoony = _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].transform.position;
        var rotationZoony = _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].transform.rotation;

        // The particle colour follows the zuper kind: green for diagonal, red for row, blue for
        // column. Any other state adds no entry here, which breaks the index pairing with
        // allPositionsSelected.
        switch (_actionState)
        {
          case ActionState.RemoveDiagonal:
            GameObject effectGreenStar = Instantiate(Resources.Load("Particals/PFX_P_Match_v1_green", typeof(GameObject)), positionZoony, rotationZoony) as GameObject;
            allParticals.Add(effectGreenStar);
            break;
          case ActionState.RemoveRow:
            GameObject effectRedStar = Instantiate(Resources.Load("Particals/PFX_P_Match_v1_red", typeof(GameObject)), positionZoony, rotationZoony) as GameObject;
            allParticals.Add(effectRedStar);
            break;
          case ActionState.RemoveColumn:
            GameObject effectBlueStar = Instantiate(Resources.Load("Particals/PFX_P_Match_v1_blue", typeof(GameObject)), positionZoony, rotationZoony) as GameObject;
            allParticals.Add(effectBlueStar);

            break;
        }
      }
      else
      {
        // A null placeholder, so that allParticals[i] still belongs to allPositionsSelected[i].
        GameObject effect = null;
        allParticals.Add(effect);
      }

    }
    else
    {
      // Remove last step if the drag come back

      var index = allPositionsSelected.IndexOf(cellPositionWhenMouesDrag) + 1;

      // Removes every step after the re-entered cell, newest first. Example: path [a,b,c,d], drag
      // back onto b: index = 1 + 1 = 2, so i runs 3 then 2 and drops d and c, leaving [a,b].
      for (int i = allPositionsSelected.Count - 1; i >= index; i--)
      {

        // The particle and the position at i are removed together, so the two lists stay paired.
        Destroy(allParticals[i]);

        allParticals.RemoveAt(i);
        allPositionsSelected.RemoveAt(i);



      }
    }

  }

  /// <summary>
  /// Marks one zoony tapped for the multicolor or wake-up zuper. Its draw order is raised by 28
  /// and, for those two states only, a white or purple particle is added to allParticals. The cell
  /// must hold an object in _model._map, because its transform is read without a null check.
  /// </summary>
  public void ShowSelectedZoonyPartical(IntVector2 cellPositionWhenMouesDrag)
  {
    Debug.Log("ShowSelectedZoonyPartical");
    var positionZoony = _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].transform.position;
    var rotationZoony = _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].transform.rotation;

    // This +28 is not in allPositionsAvailable, so ResetZoonyAfterZuperDragging does not take it
    // back unless that cell is also listed there.
    _model._map[cellPositionWhenMouesDrag.x, cellPositionWhenMouesDrag.y].GetComponent<Renderer>().sortingOrder += 28;

    switch (_actionState)
    {
      case ActionState.Multicolor:
        GameObject effectWhiteStar = Instantiate(Resources.Load("Particals/PFX_P_Match_v1_white", typeof(GameObject)), positionZoony, rotationZoony) as GameObject;
        allParticals.Add(effectWhiteStar);

        break;
      case ActionState.WakeUpSleeping:

        GameObject effectPurpleStar = Instantiate(Resources.Load("Particals/PFX_P_Match_v1_purple", typeof(GameObject)), positionZoony, rotationZoony) as GameObject;
        allParticals.Add(effectPurpleStar);


        break;

    }


  }

  /// <summary>
  /// Fills allPositionsAvailable with the cells the current zuper can reach from the start cell and
  /// raises every zoony found there. The reach count comes from playerInfo.info.zzLevelData:
  /// redZuper for rows, blueZuper for columns, greenZuper for diagonals.
  /// </summary>
  private void ShowAvailableZoonyForSelecting(IntVector2 cellPositionWhenMouesDrag)
  {
    if (_actionState == ActionState.RemoveRow)
    {


      // Row zuper: walk right from the start cell, then walk left from it again.
      int positionX = cellPositionWhenMouesDrag.x;

      // Make availabe only the Zoonies in red Zuper range [First kind] 
      for (int i = 0; i < playerInfo.info.zzLevelData.redZuper; i++)
      {
        // Contains skips cells that are already listed but still moves the cursor. So the start
        // cell, listed by the first walk, costs the second walk one step. Example: redZuper 3 from
        // x=4 lists 4,5,6 going right and 3,2 going left, which is 2*3-1 = 5 cells in all.
        if (allPositionsAvailable.Contains(new IntVector2(positionX, cellPositionWhenMouesDrag.y)) == false)
        {

          allPositionsAvailable.Add(new IntVector2(positionX, cellPositionWhenMouesDrag.y));

          // The first position past the board edge is still listed before the break. This is why
          // ResetZoonyAfterZuperDragging bounds-checks every entry before it indexes the grids.
          if (positionX >= _model.level.levelWidth)
            break;

          if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "map");

          }
          else if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "mushroom");
          }
          else if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "slime");
          }
        }

        positionX++;
      }

      // The left walk restarts at the start column, and its first step lands on the start cell,
      // which is already listed.
      positionX = cellPositionWhenMouesDrag.x;
      // Make availabe only the Zoonies in red Zuper range [Second kind] 
      for (int i = 0; i < playerInfo.info.zzLevelData.redZuper; i++)
      {
        // The check against zero below comes after the Add, so one negative x can sit in the list.
        if (allPositionsAvailable.Contains(new IntVector2(positionX, cellPositionWhenMouesDrag.y)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(positionX, cellPositionWhenMouesDrag.y));

          if (positionX < 0)
            break;

          if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "map");
          }
          else if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "mushroom");
          }
          else if (_model._map[positionX, cellPositionWhenMouesDrag.y] != null && _model._map[positionX, cellPositionWhenMouesDrag.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, cellPositionWhenMouesDrag.y].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, cellPositionWhenMouesDrag.y, "slime");
          }
        }
        positionX--;
      }
    }
    else if (_actionState == ActionState.RemoveColumn)
    {


      // Column zuper: the same two walks along y, down and then up, limited by blueZuper and
      // levelHeight.
      int positionY = cellPositionWhenMouesDrag.y;
      // Make availabe only the Zoonies in blue Zuper range [First kind] 

      for (int i = 0; i < playerInfo.info.zzLevelData.blueZuper; i++)
      {
        if (allPositionsAvailable.Contains(new IntVector2(cellPositionWhenMouesDrag.x, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(cellPositionWhenMouesDrag.x, positionY));

          // The off-board y has been listed already; the break only stops the grid access.
          if (positionY >= _model.level.levelHeight)
            break;

          if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "map");
          }
          else if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "mushroom");
          }
          else if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "slime");
          }
        }

        positionY++;
      }

      // The second column walk goes toward y = 0 and ends after listing the first negative y.
      positionY = cellPositionWhenMouesDrag.y;
      for (int i = 0; i < playerInfo.info.zzLevelData.blueZuper; i++)
      {
        if (allPositionsAvailable.Contains(new IntVector2(cellPositionWhenMouesDrag.x, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(cellPositionWhenMouesDrag.x, positionY));

          if (positionY < 0)
            break;

          if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "map");

          }
          else if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "mushroom");
          }
          else if (_model._map[cellPositionWhenMouesDrag.x, positionY] != null && _model._map[cellPositionWhenMouesDrag.x, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[cellPositionWhenMouesDrag.x, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(cellPositionWhenMouesDrag.x, positionY, "slime");
          }
        }
        positionY--;
      }
    }
    else if (_actionState == ActionState.RemoveDiagonal)
    {


      // Make availabe only the Zoonies in green Zuper range [First kind] 
      int positionX = cellPositionWhenMouesDrag.x;
      int positionY = cellPositionWhenMouesDrag.y;

      // Diagonal zuper: four walks of up to greenZuper steps from the start cell, in the
      // directions (+1,+1), (-1,-1), (+1,-1) and (-1,+1). The start cell is listed only by the
      // first walk.
      for (int i = 0; i < playerInfo.info.zzLevelData.greenZuper; i++)
      {

        if (allPositionsAvailable.Contains(new IntVector2(positionX, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(positionX, positionY));

          // A walk stops once either coordinate leaves the board. The position that left the board
          // stays in the list.
          if (positionX >= _model.level.levelWidth || positionY >= _model.level.levelHeight)
            break;

          if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "map");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "mushroom");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "slime");
          }
        }



        positionX++;
        positionY++;


      }


      // Second diagonal: both coordinates go down. It breaks when either one turns negative.
      positionX = cellPositionWhenMouesDrag.x;
      positionY = cellPositionWhenMouesDrag.y;
      // Make availabe only the Zoonies in green Zuper range [First kind] 
      for (int i = 0; i < playerInfo.info.zzLevelData.greenZuper; i++)
      {
        if (allPositionsAvailable.Contains(new IntVector2(positionX, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(positionX, positionY));

          if (positionX < 0 || positionY < 0)
            break;

          if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "map");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "mushroom");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "slime");
          }
        }
        positionX--;
        positionY--;
      }

      // Third diagonal: x goes up and y goes down, so width and zero are the two edges tested.
      positionX = cellPositionWhenMouesDrag.x;
      positionY = cellPositionWhenMouesDrag.y;
      // Make availabe only the Zoonies in green Zuper range [First kind] 
      for (int i = 0; i < playerInfo.info.zzLevelData.greenZuper; i++)
      {
        if (allPositionsAvailable.Contains(new IntVector2(positionX, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(positionX, positionY));

          if (positionX >= _model.level.levelWidth || positionY < 0)
            break;

          if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "map");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "mushroom");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "slime");
          }
        }

        positionX++;
        positionY--;
      }


      // Fourth diagonal: x goes down and y goes up, tested against zero and levelHeight.
      positionX = cellPositionWhenMouesDrag.x;
      positionY = cellPositionWhenMouesDrag.y;
      // Make availabe only the Zoonies in green Zuper range [First kind] 
      for (int i = 0; i < playerInfo.info.zzLevelData.greenZuper; i++)
      {
        if (allPositionsAvailable.Contains(new IntVector2(positionX, positionY)) == false)
        {
          allPositionsAvailable.Add(new IntVector2(positionX, positionY));

          if (positionX < 0 || positionY >= _model.level.levelHeight)
            break;

          if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "map");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "mushroom");
          }
          else if (_model._map[positionX, positionY] != null && _model._map[positionX, positionY].name.Contains("SlimeGrowing") && _model._mapOfSlime[positionX, positionY].name.Contains("Zoony"))
          {
            SetZoonyAnimationZuperSelected(positionX, positionY, "slime");
          }
        }


        positionX--;
        positionY++;
      }
    }
  }

  /// <summary>
  /// Ends a zuper drag. Each zoony raised by SetZoonyAnimationZuperSelected is lowered again, loses
  /// isReadyForZuper and goes back to its sleeping or idle animation. Then the three selection
  /// lists are emptied and the drag particles destroyed, so the next drag starts from empty lists.
  /// </summary>
  private void ResetZoonyAfterZuperDragging()
  {


    // Entries can lie off the board, because the selection walks list the first out-of-range cell
    // before they break. The nested checks skip any x or y outside 0..width-1 and 0..height-1.
    for (int i = 0; i < allPositionsAvailable.Count; i++)
    {
      // if Zoonies begin before 0
      if (allPositionsAvailable[i].x >= 0)
      {
        if (allPositionsAvailable[i].x < _model.level.levelWidth)
        {
          if (allPositionsAvailable[i].y >= 0)
          {
            if (allPositionsAvailable[i].y < _model.level.levelHeight)
            {
              if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y] != null)
              {
                if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].name.Contains("Zoony"))
                {
                  _model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<Renderer>().sortingOrder -= 28;
                  _model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isReadyForZuper = false;

                  if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isSleeping)
                    StartCoroutine(_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().Slepping());
                  else
                    _model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "idle_2", false);


                  // A direct zoony is done, so the mushroom and slime checks are skipped. The -28
                  // matches the +28 applied in SetZoonyAnimationZuperSelected.
                  continue;
                }
              }
              if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y] != null)
              {
                if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].name.Contains("MushroomGrowing"))
                {
                  if (_model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].name.Contains("Zoony"))
                  {
                    _model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<Renderer>().sortingOrder -= 28;
                    _model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isReadyForZuper = false;


                    if (_model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isSleeping)
                      StartCoroutine(_model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().Slepping());
                    else
                      _model._mapOfGrowingObjects[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "idle_2", false);

                    continue;
                  }
                }
              }
              if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y] != null)
              {
                if (_model._map[allPositionsAvailable[i].x, allPositionsAvailable[i].y].name.Contains("SlimeGrowing"))
                {
                  if (_model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].name.Contains("Zoony"))
                  {
                    _model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<Renderer>().sortingOrder -= 28;
                    _model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isReadyForZuper = false;


                    if (_model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().isSleeping)
                      StartCoroutine(_model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().Slepping());
                    else
                      _model._mapOfSlime[allPositionsAvailable[i].x, allPositionsAvailable[i].y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "idle_2", false);
                  }
                }
              }
            }

          }
        }
      }
    }

    // Clearing allPositionsAvailable makes the next ShowDraggingZoonyPartical call treat its cell
    // as the start of a new drag.
    allPositionsAvailable.Clear();
    allPositionsSelected.Clear();

    // Null placeholders added for empty cells are also passed to Destroy here.
    for (int i = 0; i < allParticals.Count; i++)
    {
      Destroy(allParticals[i]);
    }
    allParticals.Clear();

		// Stops the raise sound that SetZoonyAnimationZuperSelected started.
		SoundManager.ins.TurnOffZuperZoonyStaffRaiseSound();
  }

  /// <summary>
  /// Raises one zoony for the zuper: +28 draw order, isReadyForZuper set, a one-shot selected
  /// animation, then a looping ready idle queued on track 0 with no delay. mapType names the grid
  /// that holds the zoony: "map", "mushroom" or "slime". Any other string changes nothing but still
  /// turns the sound on.
  /// </summary>
  private void SetZoonyAnimationZuperSelected(int x, int y, string mapType)
  {


    // Every case adds 28, and ResetZoonyAfterZuperDragging subtracts 28 in the same grid. A change
    // to one value needs the same change to the other.
    switch (mapType)
    {
      case "map":
        _model._map[x, y].GetComponent<Renderer>().sortingOrder += 28;
        _model._map[x, y].GetComponent<ZoonyAnimation>().isReadyForZuper = true;

        // SetAnimation replaces whatever track 0 was playing; AddAnimation then queues the loop to
        // start when the one-shot ends.
        _model._map[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "ready_for_zuper_selected", false);
        _model._map[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.AddAnimation(0, "ready_for_zuper_idle", true, 0);
        break;
      case "mushroom":
        _model._mapOfGrowingObjects[x, y].GetComponent<Renderer>().sortingOrder += 28;
        _model._mapOfGrowingObjects[x, y].GetComponent<ZoonyAnimation>().isReadyForZuper = true;

        _model._mapOfGrowingObjects[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "ready_for_zuper_selected", false);
        _model._mapOfGrowingObjects[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.AddAnimation(0, "ready_for_zuper_idle", true, 0);
        break;
      case "slime":
        _model._mapOfSlime[x, y].GetComponent<Renderer>().sortingOrder += 28;
        _model._mapOfSlime[x, y].GetComponent<ZoonyAnimation>().isReadyForZuper = true;

        _model._mapOfSlime[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, "ready_for_zuper_selected", false);
        _model._mapOfSlime[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.AddAnimation(0, "ready_for_zuper_idle", true, 0);
        break;
    }


		// This runs once for each raised zoony; one TurnOff call in ResetZoonyAfterZuperDragging
		// ends it.
		SoundManager.ins.TurnOnZuperZoonyStaffRaiseSound();
  }



















  /// <summary>
  /// OnMatched uses this to decide between winning the level and carrying on.
  /// </summary>
  private bool CheckQuest()
  {
    return QuestsManager.ins.IsCompleted;
  }

  /// <summary>
  /// Counts the matched zoonies (allMatchedList, still filled) towards the quest and shows the
  /// progress of the quest's kind. Mana is shown by OnMatched, sub-crystals by
  /// DestroyRemovableObjects.
  /// </summary>
  private void AddProgress()
  {
    QuestsManager.ins.AddProgress(_matchingAlgorythm.allMatchedList);
    // Only the four quest names below update a counter on screen. Any other name records progress
    // without a text update.
    switch (QuestsManager.ins._questName)
    {
      case "ByNumber":
        LevelLauncher.ins.UpdateZoonyCountText(_matchingAlgorythm.allMatchedList.Count);
        break;
      case "ByColor":
        LevelLauncher.ins.UpdateColorsCountText(_matchingAlgorythm.allMatchedList);
        break;
      case "ByOrder":
        LevelLauncher.ins.UpdateColorOrders(QuestsManager.ins._orderIndex);
        break;
      case "ByCrystal":
        LevelLauncher.ins.UpdateCrystalCountText(currentCrystalCount);
        break;
    }
  }

  /// <summary>
  /// Moves the points of the last match into _model.points one at a time and then zeroes points.
  /// Example: points 45 gives 45 increments, so _model.points grows by 45.
  /// </summary>
  private void SetPoints()
  {
    for (int i = 1; i <= points; i++)
    {
      _model.points++;
    }
    points = 0;
  }

  /// <summary>
  /// Handles a match. With addPoints it raises the set count, shows the combo counter and scores by
  /// match size. It then destroys every matched object and chooses the next state.
  /// </summary>
  private void OnMatched(Action callback = null, bool addPoints = true)
  {
    var scale = _model._thisClone.transform.localScale;

    if (addPoints)
    {
      // _model._sets counts the matches in the current chain. From the second one on, the combo
      // object is shown and its Animator gets the count.
      _model._sets++;

      if (_model._sets > 1)
      {
        if (!comboObj.activeInHierarchy)
        {
          comboObj.SetActive(true);
        }
        comboObj.GetComponent<Animator>().SetInteger("sets", _model._sets);
      }
      // The multiplier text shows the count even for a single set, for example "x1".
      TextContainerObj.transform.GetChild(0).GetComponent<Text>().text = "x" + _model._sets.ToString();

      // Matches of more than four zoonies play the long match animation and sound; smaller ones
      // play the short match sound.
      int allmatched = _matchingAlgorythm.allMatchedList.Count;

      // Play sound for regular match
      if (allmatched > 4)
      {
        StartLongMatchAnimationForAllZoonies();
      }
      else
      {
        SoundManager.ins.PlayShortMatchZoony();
      }


      // The score rises with match size and is added to mana, to the set's mana total and to
      // points. Example: a 5-zoony match adds 65 to each and 5 to Energy. Fewer than 3 matched
      // zoonies add no mana or points.
      if (allmatched == 3)
      {
        currentMana = currentMana + 30;
        _model._countOfManaInEachSet += 30;
        points = 30;

      }
      else if (allmatched == 4)
      {
        currentMana = currentMana + 45;
        _model._countOfManaInEachSet += 45;
        points = 45;
      }
      else if (allmatched == 5)
      {
        currentMana = currentMana + 65;
        _model._countOfManaInEachSet += 65;
        points = 65;
      }
      else if (allmatched == 6)
      {
        currentMana = currentMana + 90;
        _model._countOfManaInEachSet += 90;
        points = 90;
      }
      else if (allmatched == 7)
      {
        currentMana = currentMana + 120;
        _model._countOfManaInEachSet += 120;
        points = 120;
      }
      else if (allmatched == 8)
      {
        currentMana = currentMana + 155;
        _model._countOfManaInEachSet += 155;
        points = 155;
      }
      else if (allmatched == 9)
      {
        currentMana = currentMana + 195;
        _model._countOfManaInEachSet += 195;
        points = 195;
      }
      else if (allmatched == 10)
      {
        currentMana = currentMana + 240;
        _model._countOfManaInEachSet += 240;
        points = 240;
      }
      else if (allmatched == 11)
      {
        currentMana = currentMana + 290;
        _model._countOfManaInEachSet += 290;
        points = 290;
      }
      else if (allmatched == 12)
      {
        currentMana = currentMana + 345;
        _model._countOfManaInEachSet += 345;
        points = 345;
      }
      else if (allmatched == 13)
      {
        currentMana = currentMana + 405;
        _model._countOfManaInEachSet += 405;
        points = 405;
      }
      else if (allmatched == 14)
      {
        currentMana = currentMana + 470;
        _model._countOfManaInEachSet += 470;
        points = 470;
      }
      else if (allmatched == 15)
      {
        currentMana = currentMana + 540;
        _model._countOfManaInEachSet += 540;
        points = 540;
      }
      else if (allmatched == 16)
      {
        currentMana = currentMana + 615;
        _model._countOfManaInEachSet += 615;
        points = 615;
      }
      else if (allmatched >= 17)
      {
        // Every match of 17 or more scores the same 615 as a 16-zoony match.
        currentMana = currentMana + 615;
        _model._countOfManaInEachSet += 615;
        points = 615;
      }
      // Energy grows by the number of zoonies, not by the score.
      _model.Energy += allmatched;

      CalculateComboEachMatch();

      InstantiateManaParticles(_matchingAlgorythm.typeOfMatch);


      // The mana text reads points before SetPoints sets it to zero, so these two calls must keep
      // this order.
      LevelLauncher.ins.UpdateManaCountText(points);
      SetPoints();
    }

    if (addPoints)
    {

      // Meter and quest progress read allMatchedList, so they must run before the loop below
      // destroys its objects.
      AddMeter(_matchingAlgorythm.allMatchedList);

      AddProgress();
    }



    // Both effects are sized by the match count taken while the list still holds it.
    StartCoroutine(GetAnimationCanvas_FX_Black(_matchingAlgorythm.allMatchedList.Count));
    GetAnimationLongMatchBonus(_matchingAlgorythm.allMatchedList.Count);

    // allMatchedList and allMatchedPositions are read by the same index, so entry i of each must
    // describe the same zoony. Each grid cell is set to null so later board scans see it as empty.
    for (int i = 0; i < _matchingAlgorythm.allMatchedList.Count; i++)
    {
      Destroy(_matchingAlgorythm.allMatchedList[i]);
      _model._map[_matchingAlgorythm.allMatchedPositions[i].x, _matchingAlgorythm.allMatchedPositions[i].y] = null;
      // The last character of the object name is the colour letter passed to DestroyZoonies. Name
      // and transform are read after Destroy, which Unity carries out only at the end of the
      // frame.
      DestroyZoonies(_matchingAlgorythm.allMatchedList[i].name.Substring(_matchingAlgorythm.allMatchedList[i].name.Length - 1), _matchingAlgorythm.allMatchedList[i].transform.position, _matchingAlgorythm.allMatchedList[i].transform.rotation);
    }

    // Winning needs both a finished quest and a scored match. Matches with addPoints false fall
    // through to the other paths.
    if (CheckQuest() && addPoints)
    {

      // When the quest limits moves and none are left, hookPowerUI[12] is turned on before the
      // win.
      if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
      {
        LevelLauncher.ins.hookPowerUI[12].SetActive(true);
      }

      // finish expo combo
      CalculateCombo();

      StartFinishLevelAnimationForAllZoonies();
      // StateWin runs after timeToShowWinScreen seconds, giving the win animation time to play.
      Invoke("StateWin", timeToShowWinScreen);
    }
    else if (callback != null)
    {
      // The callback waits 0.5 s and takes the place of both the refill and the return to the
      // choosing state.
      StartCoroutine(DelayedAction(0.5f, () =>
      {
        callback();
      }));

    }
    else if (_model.level.spawnZoonyWhenMatch)
    {
      // Levels that refill on match spawn new zoonies 0.7 s later through CreateZoonyAfterMatch.
      Invoke("CreateZoonyAfterMatch", 0.7f);
    }
    else
    {
      // With no callback and no refill, control goes straight back to the choosing state.
      StateChosing();
    }
  }

  private void PlysJarSound()
  {
    SoundManager.ins.PlayJarSound();
  }

  /// <summary>
  /// The burst left where a zoony was cleared. The colour letter picks it: A green, B red, C
  /// purple, D blue, E white, F brown; a multicolour zoony ("i") bursts white.
  /// </summary>
  private void DestroyZoonies(string color, Vector3 position, Quaternion rotation)
  {
    // White is the default, so "E", "i" and any other letter not listed get the white burst.
    string effect = "white";
    switch (color)
    {
      case "A":
        effect = "green";
        break;
      case "B":
        effect = "red";
        break;
      case "C":
        effect = "purple";
        break;
      case "D":
        effect = "blue";
        break;
      case "F":
        effect = "brown";
        break;
    }
    // The spawned burst is destroyed after timeToDestroyManaParticle seconds, so nothing needs to
    // keep a reference to it.
    Destroy(Instantiate(Resources.Load("Particals/PFX_P_Match_v1_" + effect, typeof(GameObject)), position, rotation), timeToDestroyManaParticle);
  }

  /// <summary>
  /// A match of five or more: the long match sound, and every awake zoony cheers once before it
  /// idles on.
  /// </summary>
  private void StartLongMatchAnimationForAllZoonies()
  {
    SoundManager.ins.PlayLongMatchZoony();
    PlayAnimationForAllZoonies("long_match", false, false);
  }

  /// <summary>
  /// The quest is done: every awake zoony stops idling and celebrates until the win screen.
  /// </summary>
  private void StartFinishLevelAnimationForAllZoonies()
  {
    PlayAnimationForAllZoonies("win", true, false);
  }

  /// <summary>
  /// Plays animation on track 0 of each zoony on the board. A looping one takes the zoony out of
  /// its idle cycle; a one-shot lets the idle cycle go on after it. Sleeping zoonies are left
  /// asleep unless withSleeping is set.
  /// </summary>
  private void PlayAnimationForAllZoonies(string animation, bool loop, bool withSleeping)
  {
    // Only objects directly in _model._map are visited; zoonies inside mushroom or slime cells are
    // not animated here.
    for (int x = 0; x < _model.level.levelWidth; x++)
    {
      for (int y = 0; y < _model.level.levelHeight; y++)
      {
        if (_model._map[x, y] == null || !_model._map[x, y].name.Contains("Zoony") || (!withSleeping && _model._map[x, y].name.Contains("Sleeping")))
          continue;
        if (loop)
          _model._map[x, y].GetComponent<ZoonyAnimation>().Stop();
        _model._map[x, y].GetComponent<ZoonyAnimation>().skeletonAnimation.state.SetAnimation(0, animation, loop);
      }
    }
  }


}
