/*
 * Handles the player's taps that select a zoony, moves the chosen zoony along a grid path, and
 * runs the row-clearing special move that destroys the matched zoonies and hits nearby removables
 * and walls. All of it works on the shared grid _model._map, which holds one GameObject or null
 * per cell, and on the world-space waypoint list _model._pathSelected. The order is fixed:
 * TestDragPositions or CreatePath fills the waypoints and moves the zoony's map entry at once.
 * CalculateZoonyMovement then uses up one waypoint per finished segment each frame and starts
 * matching when the path ends. RemoveRow filters allPositionsSelected, destroys what is left, hits
 * neighbouring crystals and walls, and finally clears the once-per-action hit flags.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using Firebase.Analytics;
using System.Linq;

public partial class LevelController : MonoBehaviour
{
    /// <summary>
    /// Runs on a fresh left click while another zoony is moving. The pick goes into
    /// _selectedZoonyWhileMoving, not _selectedZoony, so it does not disturb the zoony that is
    /// travelling.
    /// </summary>
    private void UpdateControlsWhenMoving()
    {
        // No input is read before play starts or while a menu popup is open.
        if (!startPlay || isMenuPopUp) return;

        if (Input.GetMouseButtonDown(0))
        {
            // The main camera turns the screen point into a world point, and CellInArray maps that
            // point to a column and row, shifted by the model offset.
            MathTools.IntVector2 positionOnMap = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);

            // Clicks outside levelWidth by levelHeight are ignored.
            if (!positionOnMap.CheckBounds(_model.level.levelWidth, _model.level.levelHeight)) return;
            if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("SleepingZoony")) return;

            // A cell is selectable only if it holds an object whose name contains none of the
            // blocking markers. Most tests are substring checks, but nonWalkable must match
            // exactly.
            if (_model._map[positionOnMap.x, positionOnMap.y] != null && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Wall") && _model._map[positionOnMap.x, positionOnMap.y].name != "nonWalkable" &&
                !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Immovable") && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Removable")
                && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Growing"))
            {

                // Picking a new zoony restarts the idle animation of the one picked before, so
                // only the latest stays stopped.
                if (selectingZoonyWhenMoving && _model._selectedZoonyWhileMoving != null)
                {
                    _model._selectedZoonyWhileMoving.GetComponent<ZoonyAnimation>().ReStart();
                }

                cellPositionWhileMoving = positionOnMap;
                _model._selectedZoonyWhileMoving = _model._map[positionOnMap.x, positionOnMap.y];

                // The select sound plays only when GetSound is false.
                if (SoundManager.ins.GetSound == false)
                {
                    _model._selectedZoonyWhileMoving.GetComponent<ZoonyAudioSourceManager>().zoonyAudioSource.PlayOneShot(SoundManager.ins.selectZoonySound);
                }

                _model._selectedZoonyPositionOnMapWhileMoving = new MathTools.IntVector2(positionOnMap.x, positionOnMap.y);
                // The idle animation is stopped before the non-looping select clip on track 0
                // takes over. The coroutine raises the zoony's draw order.
                _model._selectedZoonyWhileMoving.GetComponent<ZoonyAnimation>().Stop();
                StartCoroutine(ChangeSortWhenSelecting(_model._selectedZoonyWhileMoving));

                _model._selectedZoonyWhileMoving.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "select", false);

                isZoonySelected = true;
                selectingZoonyWhenMoving = true;
                _model._pointerSelected.SetActive(true);

            }
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name == "nonWalkable") return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Immovable")) return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Removable")) return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Growing")) return;
            else
            {
                // Reached for an empty cell or one whose name contains Wall, since none of the
                // returns above catch those. It tests _selectedZoony before clearing
                // isZoonySelected.
                if (_model._selectedZoony == null) return;

                isZoonySelected = false;
            }
        }
    }

    /// <summary>
    /// Handles the same click filtering while a zoony is being placed, but stores the pick in
    /// _selectedZoony. It caches the renderer, skeleton, transform and movement script, which
    /// TestDragPositions, CalculateZoonyMovement and UpdatePointer read later.
    /// </summary>
    private void UpdateControlsWhenPuttings()
    {
        if (!startPlay || isMenuPopUp) return;

        if (Input.GetMouseButtonDown(0))
        {
            MathTools.IntVector2 positionOnMap = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);

            if (!positionOnMap.CheckBounds(_model.level.levelWidth, _model.level.levelHeight)) return;
            if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("SleepingZoony")) return;

            if (_model._map[positionOnMap.x, positionOnMap.y] != null && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Wall") && _model._map[positionOnMap.x, positionOnMap.y].name != "nonWalkable" &&
                !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Immovable") && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Removable")
                && !_model._map[positionOnMap.x, positionOnMap.y].name.Contains("Growing"))
            {

                Debug.Log("selected while putting");

                // The zoony picked before gets its idle animation back before the new pick
                // replaces it.
                if (isZoonySelected)
                {
                    _model._selectedZoony.GetComponent<ZoonyAnimation>().ReStart();
                }

                cellPositionWhilePutting = positionOnMap;
                _model._selectedZoony = _model._map[positionOnMap.x, positionOnMap.y];

                if (SoundManager.ins.GetSound == false)
                {
                    _model._selectedZoony.GetComponent<ZoonyAudioSourceManager>().zoonyAudioSource.PlayOneShot(SoundManager.ins.selectZoonySound);
                }

                // These cached references must be set together with _selectedZoony, because later
                // code reads them without looking the components up again.
                _model._selectedZoonyRenderer = _model._selectedZoony.GetComponent<Renderer>();
                _model._selectedZonnySkeletonAnimation = _model._selectedZoony.GetComponent<SkeletonAnimation>();
                _model._selectedZoonyTransform = _model._selectedZoony.transform;
                _model._selectedZoonyScript = _model._selectedZoony.GetComponent<ZoonyMovementAnimation>();

                _model._selectedZoonyPositionOnMap = new MathTools.IntVector2(positionOnMap.x, positionOnMap.y);
                _model._selectedZoony.GetComponent<ZoonyAnimation>().Stop();
                // Passing the renderer makes the coroutine take its shorter path, which raises the
                // order after 0.07 s.
                StartCoroutine(ChangeSortWhenSelecting(_model._selectedZoony, _model._selectedZoonyRenderer));

                _model._selectedZonnySkeletonAnimation.state.SetAnimation(0, "select", false);

                isZoonySelected = true;
                selectingWhilePutting = true;
                _model._pointerSelected.SetActive(true);

            }
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name == "nonWalkable") return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Immovable")) return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Removable")) return;
            else if (_model._map[positionOnMap.x, positionOnMap.y] != null && _model._map[positionOnMap.x, positionOnMap.y].name.Contains("Growing")) return;
            else
            {
                // Same as the moving case: an empty or wall cell clears the selected flag only
                // when a zoony is held.
                if (_model._selectedZoony == null) return;

                isZoonySelected = false;
            }
        }
    }

    /// <summary>
    /// Called repeatedly. It hides the pointer when nothing is selected, and otherwise shows it and
    /// puts it on the selected zoony, so it follows that zoony while it moves.
    /// </summary>
    private void UpdatePointer()
    {
        if (_model._selectedZoony == null)
        {
            StopCloudPointer();
            return;
        }

        _model._pointer.SetActive(true);
        _model._pointer.transform.position = _model._selectedZoonyTransform.position;
    }

    private void StopCloudPointer()
    {
        _model._pointer.SetActive(false);
    }

    /// <summary>
    /// Raises the zoony's sortingOrder to 27 so it draws over its neighbours, then puts back the
    /// saved order after 0.16 s, but only while the state is Chosing. With a renderer given, the
    /// raise happens at 0.07 s and the restore at 0.23 s. Without one, the raise happens at 0.14 s
    /// and the restore at 0.30 s.
    /// </summary>
    private System.Collections.IEnumerator ChangeSortWhenSelecting(GameObject zoony, Renderer sr = null)
    {
        int layer = 0;

        if (zoony != null)
        {
            if (sr == null)
            {
                yield return new WaitForSeconds(0.07f);
                // Without a renderer, the order is raised only if a zoony is still selected after
                // the first wait, and the Renderer component is looked up on each use.
                if (_model._selectedZoony != null)
                {
                    yield return new WaitForSeconds(0.07f);
                    layer = zoony.GetComponent<Renderer>().sortingOrder;
                    zoony.GetComponent<Renderer>().sortingOrder = 27;
                }
            }
            else
            {
                yield return new WaitForSeconds(0.07f);
                layer = sr.sortingOrder;
                sr.sortingOrder = 27;
            }
        }

        yield return new WaitForSeconds(0.16f);

        // Outside State.Chosing, for example once a move has started, the raised order is left as
        // it is.
        if (_state == State.Chosing)
        {
            if (sr == null)
            {
                if (_model._selectedZoony != null)
                {
                    zoony.GetComponent<Renderer>().sortingOrder = layer;
                }
            }
            else
            {
                sr.sortingOrder = layer;
            }
        }

        yield break;
    }

    /// <summary>
    /// Checks a dragged path cell by cell. Each step must change exactly one coordinate, the cell
    /// entered must be empty in _model._map, and no wall may lie on the edge crossed. A horizontal
    /// wall stored at (x, y) blocks the step between rows y and y+1, and a vertical one blocks the
    /// step between columns x-1 and x. For example, (2,3) to (2,4) fails if _map[2,4] is occupied
    /// or _pathWall[2,3] is one of the horizontal-type names.
    /// </summary>
    private bool CheckDraggingPath(List<MathTools.IntVector2> path)
    {
        // The loop starts at 1, so path[0], the zoony's own cell, is never tested for occupancy. A
        // path of zero or one cells returns true.
        for (int i = 1; i < path.Count; i++)
        {
            // A repeated cell, with the same x and the same y, matches neither inner branch and is
            // accepted.
            if (path[i].x == path[i - 1].x)
            {
                if (path[i].y > path[i - 1].y)
                {
                    // Moving up in y crosses the edge stored at the cell being left.
                    if (_model._map[path[i].x, path[i].y] != null || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallHorizontal" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallHor&Ver" || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallCrackHorizontal" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallCrackHor&Ver" || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallStoneHorizontal" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallStoneHor&Ver")
                    {
                        return false;
                    }
                }
                else if (path[i].y < path[i - 1].y)
                {
                    // Moving down in y crosses the edge stored at the cell being entered.
                    if (_model._map[path[i].x, path[i].y] != null || ins._pathWall[path[i].x, path[i].y] == "WallHorizontal" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallHor&Ver" || ins._pathWall[path[i].x, path[i].y] == "WallCrackHorizontal" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallCrackHor&Ver" || ins._pathWall[path[i].x, path[i].y] == "WallStoneHorizontal" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallStoneHor&Ver")
                    {
                        return false;
                    }
                }
            }
            else if (path[i].y == path[i - 1].y)
            {
                if (path[i].x > path[i - 1].x)
                {
                    // Moving right in x crosses the edge stored at the cell being entered.
                    if (_model._map[path[i].x, path[i].y] != null || ins._pathWall[path[i].x, path[i].y] == "WallVertical" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallHor&Ver" || ins._pathWall[path[i].x, path[i].y] == "WallCrackVertical" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallCrackHor&Ver" || ins._pathWall[path[i].x, path[i].y] == "WallStoneVertical" ||
                            ins._pathWall[path[i].x, path[i].y] == "WallStoneHor&Ver")
                    {
                        return false;
                    }
                }
                else if (path[i].x < path[i - 1].x)
                {
                    // Moving left in x crosses the edge stored at the cell being left.
                    if (_model._map[path[i].x, path[i].y] != null || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallVertical" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallHor&Ver" || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallCrackVertical" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallCrackHor&Ver" || ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallStoneVertical" ||
                            ins._pathWall[path[i - 1].x, path[i - 1].y] == "WallStoneHor&Ver")
                    {
                        return false;
                    }
                }
            }
            else
            {
                // A step that changes both coordinates rejects the whole path. Only the cell
                // entered and one stored edge are tested for each step.
                Debug.Log("Not X or Y are equal");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Turns a dragged cell path into one world waypoint per cell. It moves the map entry from the
    /// first cell to the last, shows the target tile and starts the moving state. The path must
    /// hold at least one cell. For example, [(1,1),(1,2),(2,2)] gives three waypoints, and
    /// _map[2,2] takes the object that was in _map[1,1].
    /// </summary>
    private void TestDragPositions(List<MathTools.IntVector2> path)
    {
        for (int i = 0; i < path.Count; i++)
        {
            _model._pathSelected.Add(_map.CellToWorld(path[i], _model.offset));
        }

        _model._nextPosition = _map.CellToWorld(path[path.Count - 1], _model.offset);
        // Converting the world point back gives the final cell again, which becomes the zoony's
        // recorded position.
        _model._selectedZoonyPositionOnMap = Map.CellInArray(_model._nextPosition, _model.offset);

        // The grid is updated before the zoony arrives, so during the walk other logic already
        // sees the target cell taken and the start cell free.
        _model._map[path[path.Count - 1].x, path[path.Count - 1].y] = _model._map[path[0].x, path[0].y];
        _model._map[path[0].x, path[0].y] = null;

        _model._selectedTile.SetActive(true);
        // The tile marker sits 0.2 units above the target cell's world point.
        _model._selectedTile.transform.position = _model._nextPosition + Vector3.up * 0.2f;

        // Looping keeps the walk clip repeating for the whole path.
        _model._selectedZonnySkeletonAnimation.loop = true;

        // This must run before moving starts, because it saves the current speed into
        // moveSpeedAnimation, which is put back when the path ends.
        ChangeSppedOfZoonyWhenMoving();

        StateMoving();
    }

    /// <summary>
    /// Advances along _pathSelected once per frame and returns the offset from the zoony's current
    /// position to its new point, without moving the transform itself. Each segment takes distance
    /// / _moveSpeed seconds. For example, a distance of 2 at speed 4 with a deltaTime of 0.02 adds
    /// 0.04 per frame, so the segment takes 25 frames.
    /// </summary>
    private Vector3 CalculateZoonyMovement()
    {
        // With no waypoints left, the zoony stays still.
        if (_model._pathSelected.Count <= 0) return Vector3.zero;

        // The list needs at least fromWaypointIndex + 2 entries for this segment.
        int toWaypointIndex = fromWaypointIndex + 1;

        float distanceBetweenWaypoints = Vector3.Distance(_model._pathSelected[fromWaypointIndex], _model._pathSelected[toWaypointIndex]);
        percentBetweenWaypoints += Time.deltaTime * _model._moveSpeed / distanceBetweenWaypoints;

        // Vector3.Lerp clamps t to the range 0 to 1, so going past 1 on the last frame of a
        // segment does not overshoot.
        Vector3 newPos = Vector3.Lerp(_model._pathSelected[fromWaypointIndex], _model._pathSelected[toWaypointIndex], percentBetweenWaypoints);

        if (percentBetweenWaypoints >= 1)
        {
            percentBetweenWaypoints = 0;

            // Removing the finished start point moves the next segment to the same indices, so
            // fromWaypointIndex can stay fixed.
            _model._pathSelected.RemoveAt(0);

            // The path is done when no segment is left after fromWaypointIndex.
            if (fromWaypointIndex >= _model._pathSelected.Count - 1)
            {
                _model._pathSelected.Clear();
                indexLayer = 0;

                // Snapping to _nextPosition removes any drift from the step-by-step interpolation.
                _model._selectedZoonyTransform.position = _model._nextPosition;

                // Index -1 is passed to the movement script, and the speed saved before the move
                // is restored.
                SetAnimation(_model._selectedZoonyScript);
                _model._selectedZoonyScript.moveSpeed = moveSpeedAnimation;
                _model._selectedTile.SetActive(false);

                _model._highlightedPathDragged.Clear();

                // Matching starts 0.1 s after arrival.
                StartCoroutine(DelayedAction(0.1f, () =>
                {
                    StateMatching();
                }));
            }
        }

        // newPos was computed before the waypoint was removed, so on the final frame it equals the
        // end of the finished segment.
        return newPos - _model._selectedZoonyTransform.position;
    }

    /// <summary>
    /// Saves the zoony's current speed, then sets the one chosen by the level's speedOfZoony. Only
    /// the values 5 to 8 change it, and any other value keeps the current speed.
    /// </summary>
    private void ChangeSppedOfZoonyWhenMoving()
    {
        moveSpeedAnimation = _model._selectedZoonyScript.moveSpeed;

        switch (_model.level.speedOfZoony)
        {
            case 5:
                _model._selectedZoonyScript.moveSpeed = speedFor5;
                break;

            case 6:
                _model._selectedZoonyScript.moveSpeed = speedFor6;
                break;

            case 7:
                _model._selectedZoonyScript.moveSpeed = speedFor7;
                break;

            case 8:
                _model._selectedZoonyScript.moveSpeed = speedFor8;
                break;
        }
    }

    private void SetAnimation(ZoonyMovementAnimation zoony)
    {
        zoony.SetAnimation(-1);
    }

    /// <summary>
    /// Unity's Vector3 == compares within a tiny tolerance, so only a direction almost exactly
    /// along an axis picks a clip: right 0, left 1, up 2, down 3. A diagonal or zero direction
    /// leaves the animation unchanged.
    /// </summary>
    private void SetAnimation(ZoonyMovementAnimation zoony, Vector3 dir)
    {
        if (dir.normalized == Vector3.right)
        {
            zoony.SetAnimation(0);
        }
        if (dir.normalized == Vector3.left)
        {
            zoony.SetAnimation(1);
        }
        if (dir.normalized == Vector3.up)
        {
            zoony.SetAnimation(2);
        }
        if (dir.normalized == Vector3.down)
        {
            zoony.SetAnimation(3);
        }
    }

    /// <summary>
    /// Builds an integer grid for BFSAlgorythm and stores its result in shortPath. It then reduces
    /// the cells to turning-point waypoints plus the final cell, and moves the map entry from start
    /// to finish. It returns false only when the search finds nothing and a callback is given.
    /// </summary>
    private bool CreatePath(MathTools.IntVector2 start, MathTools.IntVector2 finish, System.Action noPatchCallback = null)
    {
        BFSAlgorythm alg = new BFSAlgorythm();

        int[,] newMap = new int[_model._map.GetLength(0), _model._map.GetLength(1)];

        for (int x = 0; x < _model._map.GetLength(0); x++)
        {
            for (int y = 0; y < _model._map.GetLength(1); y++)
            {
                // && binds tighter than ||, so this reads as empty, or an existing object whose
                // name contains Wall. The bare object test uses Unity's bool conversion for
                // GameObjects. Such cells get 10000, and occupied cells get -5.
                if (_model._map[x, y] == null || _model._map[x, y] && _model._map[x, y].name.Contains("Wall"))
                {
                    newMap[x, y] = 10000;
                }
                else
                {
                    newMap[x, y] = -5;
                }
            }
        }

        MathTools.IntVector2[] path = alg.SearchPath(newMap, start, finish);
        shortPath = path;

        // With an empty path and no callback, the method carries on: it adds no waypoints, still
        // moves the map entry and returns true.
        if (path.Length == 0 && noPatchCallback != null)
        {
            noPatchCallback.Invoke();
            return false;
        }

        MathTools.IntVector2 tempStart = start;
        MathTools.IntVector2 tempPrev = _model._selectedZoonyPositionOnMap;

        // A cell in line with tempPrev, differing on only one axis, extends the current straight
        // run. Otherwise the cell before it is a corner, so it becomes a waypoint and the new
        // reference. For example, from (0,0) the path (0,1),(0,2),(1,2),(2,2) gives the waypoints
        // (0,2) and then (2,2).
        for (int i = 0; i < path.Length; i++)
        {
            if (tempPrev.x == path[i].x && tempPrev.y > path[i].y)
            {
            }
            else if (tempPrev.x == path[i].x && tempPrev.y < path[i].y)
            {
            }
            else if (tempPrev.x < path[i].x && tempPrev.y == path[i].y)
            {
            }
            else if (tempPrev.x > path[i].x && tempPrev.y == path[i].y)
            {
            }
            else
            {
                _model._pathSelected.Add(_map.CellToWorld(path[i - 1], _model.offset));

                tempPrev = path[i - 1];
            }

            // The final cell is always added, unless the corner step already added it.
            if (i == path.Length - 1 && !_model._pathSelected.Contains(_map.CellToWorld(path[i], _model.offset)))
            {
                _model._pathSelected.Add(_map.CellToWorld(path[i], _model.offset));
            }

            tempStart = path[i];
        }

        // As in TestDragPositions, the grid is updated at once, before the zoony has walked there.
        _model._map[finish.x, finish.y] = _model._map[start.x, start.y];
        _model._map[start.x, start.y] = null;

        return true;
    }

    /// <summary>
    /// Waits in scaled game time, so pausing time delays the action. A null action is allowed.
    /// </summary>
    private System.Collections.IEnumerator DelayedAction(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
            action();
    }

    /// <summary>
    /// The special move clears every cell in allPositionsSelected. Each early return puts the zuper
    /// zoony, if there is one, back to Idle02. Of the index arguments, only the single-cell test
    /// and the range of startIndexX are used.
    /// </summary>
    public void RemoveRow(int startIndexX, int endIndexX, int startIndexY, int endInedxY)
    {
        if (startIndexX == endIndexX && startIndexY == endInedxY)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }
            Debug.Log("one place");
            return;
        }

        // Only startIndexX is checked against the level width.
        if (startIndexX < 0 || startIndexX >= _model.level.levelWidth)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }
            Debug.Log("bounds");
            return;
        }

        // The matched lists are created fresh on each call, and the wall list is cleared in place.
        _matchingAlgorythm.allMatchedList = new List<GameObject>();
        _matchingAlgorythm.allMatchedPositions = new List<MathTools.IntVector2>();
        _matchingAlgorythm.checkAllPositionsWalls.Clear();

        // This runs before filtering, so it sees the full selection.
        CheckTilePositionForManaParticles(allPositionsSelected);

        for (int i = 0; i < allPositionsSelected.Count; i++)
        {
            // Drops cells that are empty, nonWalkable, immovable or removable, and growing
            // mushroom or slime cells whose trapped object's name lacks Zoony.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] == null ||
                (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name == "nonWalkable") ||
                (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Immovable")) ||
                (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Removable")) ||
                (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing")
                && !_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))) ||
                (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null && _model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing")
                && !_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony")))
            {
                // allParticals must stay aligned with allPositionsSelected, so both lose the same
                // index. Stepping i back means the shifted element is not skipped. For example, in
                // [A,B,C] with B blocked, C is checked next at index 1.
                allPositionsSelected.RemoveAt(i);
                allParticals.RemoveAt(i);
                i--;
                continue;
            }

            // On a growing cell, the trapped zoony from the overlay grid is matched instead of the
            // growth that covers it.
            if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y] != null)
            {
                if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("MushroomGrowing"))
                {
                    if (_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
                    {
                        _matchingAlgorythm.allMatchedList.Add(_model._mapOfGrowingObjects[allPositionsSelected[i].x, allPositionsSelected[i].y]);
                    }
                    else
                    {
                        _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
                    }
                }
                else
                {
                    if (_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("SlimeGrowing"))
                    {
                        if (_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y].name.Contains("Zoony"))
                        {
                            _matchingAlgorythm.allMatchedList.Add(_model._mapOfSlime[allPositionsSelected[i].x, allPositionsSelected[i].y]);
                        }
                        else
                        {
                            _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
                        }
                    }
                    else
                    {
                        _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
                    }
                }
            }
            else
            {
                _matchingAlgorythm.allMatchedList.Add(_model._map[allPositionsSelected[i].x, allPositionsSelected[i].y]);
            }

            // Positions are added in the same order as the objects, so index j pairs them up in
            // the destroy loop.
            _matchingAlgorythm.checkAllPositionsWalls.Add(allPositionsSelected[i]);
            _matchingAlgorythm.allMatchedPositions.Add(allPositionsSelected[i]);
        }

        // Each kept position adds one object, so the counts agree. An empty result cancels the
        // move.
        if (_matchingAlgorythm.allMatchedList.Count == 0 || allPositionsSelected.Count != _matchingAlgorythm.allMatchedList.Count)
        {
            if (currentZuperZoony != null)
            {
                currentZuperZoonySA.AnimationName = "Idle02";
            }
            return;
        }

        // From here on the move is committed.
        _model._specialZoony = false;

        if (currentZuperZoony != null)
        {
            // With looping off, ZuperRelease plays once.
            currentZuperZoonySA.loop = false;
            currentZuperZoonySA.AnimationName = "ZuperRelease";

            if (SoundManager.ins.GetSound == false)
            {
                currentZuperZoony.GetComponent<ZuperAudioSourceManager>().zuperAudio.PlayOneShot(SoundManager.ins.zuperMoveSound);
                SoundManager.ins.PlayLongMatchZoony();
            }
        }

        // Reports the zuper use with the current map and level numbers.
        GAManager.ins.ZuperUsed("Red", MapController.mapNumber, MapController.levelNumberVase);

        CheckCountOfSpecialMove();

        Vector3 cl = _model._thisClone.transform.localScale;
        CalculateComboForSP();

        TurnOffZuperzuperContainer();

        // AddMeter gets the whole matched list.
        AddMeter(_matchingAlgorythm.allMatchedList);

        //for zuper zuper mana
        InstantiateManaParticlesForZZ(0);

        StartCoroutine(GetAnimationCanvas_FX_Black(_matchingAlgorythm.allMatchedList.Count));
        // For growing cells, it destroys the trapped zoony, clears its overlay slot and removes
        // the growth. For plain cells, it clears the grid and destroys the object. Either way, the
        // removables next to the cell are hit.
        for (int j = 0; j < _matchingAlgorythm.allMatchedList.Count; j++)
        {
            if (_model._map[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y] != null)
            {
                if (_model._map[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Contains("MushroomGrowing"))
                {
                    // The last character of the trapped object's name is passed to DestroyZoonies
                    // along with its position and rotation. For example, a name ending in 3 passes
                    // "3".
                    DestroyZoonies(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Substring(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Length - 1), _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].transform.position, _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].transform.rotation);

                    Destroy(_model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].gameObject);
                    _model._mapOfGrowingObjects[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y] = null;

                    ApplyAnimationDestroyGrowingObjects(_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y);

                    DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y);

                    continue;
                }
            }

            if (_model._map[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y] != null)
            {
                if (_model._map[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Contains("SlimeGrowing"))
                {
                    DestroyZoonies(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Substring(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].name.Length - 1), _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].transform.position, _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].transform.rotation);

                    Destroy(_model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y].gameObject);
                    _model._mapOfSlime[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y] = null;

                    ApplyAnimationDestroySlimeObjects(_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y);

                    DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y);

                    continue;
                }
            }

            _model._map[_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y] = null;
            // Unity's Destroy takes effect after the current frame, so the next line can still
            // read the object's name and transform.
            Destroy(_matchingAlgorythm.allMatchedList[j]);
            DestroyZoonies(_matchingAlgorythm.allMatchedList[j].name.Substring(_matchingAlgorythm.allMatchedList[j].name.Length - 1), _matchingAlgorythm.allMatchedList[j].transform.position, _matchingAlgorythm.allMatchedList[j].transform.rotation);

            DestroyRemovableObjects(_matchingAlgorythm.allMatchedPositions[j].x, _matchingAlgorythm.allMatchedPositions[j].y);
        }

        // Walls are hit after all cells are cleared. allCheckedWallPositions makes a wall shared
        // by two cleared cells take only one hit.
        for (int el = 0; el < _matchingAlgorythm.checkAllPositionsWalls.Count; el++)
        {
            DestroyRemovableWalls(_matchingAlgorythm.checkAllPositionsWalls[el]);
        }

        AddProgress();

        // When the quest has a move limit (_countOfMove > 0) and countOfMoves has run out, one of
        // two hookPowerUI entries is shown: index 12 on the winning path and 13 otherwise.
        if (CheckQuest())
        {
            if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
                LevelLauncher.ins.hookPowerUI[12].SetActive(true);
            CalculateCombo();
            StartFinishLevelAnimationForAllZoonies();

            // Invoke finds StateWin by name, so renaming that method breaks the win screen without
            // a compile error.
            Invoke("StateWin", timeToShowWinScreen);
        }
        else
        {
            if (QuestsManager.ins._countOfMove > 0 && countOfMoves <= 0)
                LevelLauncher.ins.hookPowerUI[13].SetActive(true);
            StateChosing();
        }

        // The reset comes after all the hits, so crystals and walls can be hit again by the next
        // action.
        ResetArrayIsCrystlHited();

        StartCoroutine(DestroyZuperZoony());
    }

    /// <summary>
    /// A cleared cell hits the removable objects on its four sides, not across a wall. A crystal
    /// takes one hit per action (_isCrystlHited) and breaks after timesForDestroyCrystal hits;
    /// each hit is a sub-crystal. Mushrooms and other removables break at once.
    /// </summary>
    public void DestroyRemovableObjects(int x, int y)
    {
        // Example: if timesForDestroyCrystal is 3, a crystal next to cleared cells takes one hit
        // per action. On the third action its counter reaches 3, resets to 0, currentCrystalCount
        // goes up by one and the crystal is destroyed.
        MathTools.IntVector2[] sides = { new MathTools.IntVector2(x + 1, y), new MathTools.IntVector2(x - 1, y), new MathTools.IntVector2(x, y + 1), new MathTools.IntVector2(x, y - 1) };
        foreach (MathTools.IntVector2 side in sides)
        {
            // Skips sides that are off the grid, behind a wall, empty, or not named Removable.
            if (!side.CheckBounds(_model.level.levelWidth, _model.level.levelHeight) || Map.WallBetween(x, y, side.x, side.y) ||
                _model._map[side.x, side.y] == null || !_model._map[side.x, side.y].name.Contains("Removable"))
                continue;

            if (_model._map[side.x, side.y].name.Contains("Crystal"))
            {
                if (_model._isCrystlHited[side.x, side.y])
                    continue;
                _model._isCrystlHited[side.x, side.y] = true;
                _model._hitCrystal[side.x, side.y]++;

                // The sub-crystal count goes down only while it is positive, so it never drops
                // below zero.
                if (countOfSubCrystal > 0)
                {
                    countOfSubCrystal--;
                    LevelLauncher.ins.UpdateSubCrystalText(countOfSubCrystal, QuestsManager.ins._countOfSubCrystal);
                }

                if (_model._hitCrystal[side.x, side.y] < timesForDestroyCrystal)
                    continue;
                _model._hitCrystal[side.x, side.y] = 0;
                currentCrystalCount++;
            }

            // Non-crystal removables reach here at once, and crystals only on their breaking hit.
            Destroy(_model._map[side.x, side.y]);
            _model._map[side.x, side.y] = null;
        }
    }

    /// <summary>
    /// Hits the walls on the four edges of a cleared cell, each wall once per action
    /// (allCheckedWallPositions). A plain wall cracks, a cracked wall breaks and a stone wall
    /// stays. A horizontal wall at (x, y) is the edge above the cell and a vertical one the edge
    /// to its left, so the cell below and the cell to the right hold the other two edges.
    /// </summary>
    public void DestroyRemovableWalls(MathTools.IntVector2 position)
    {
        // Every wall name contains Wall, so the cell's own entry is always tested. The cell below
        // is hit only for a horizontal-type name and the cell to the right only for a
        // vertical-type one. Clearing (3,5) checks (3,5), (3,4) and (4,5).
        HitWall(position.x, position.y, "Wall");
        HitWall(position.x, position.y - 1, "Hor");
        HitWall(position.x + 1, position.y, "Ver");
    }

    private void HitWall(int x, int y, string part)
    {
        // Stone walls never change, and a wall already hit in this action is skipped.
        if (!new MathTools.IntVector2(x, y).CheckBounds(_model.level.levelWidth, _model.level.levelHeight) || _pathWall[x, y] == null ||
            !_pathWall[x, y].Contains(part) || _pathWall[x, y].Contains("Stone") || allCheckedWallPositions[x, y])
            return;
        allCheckedWallPositions[x, y] = true;

        // The second hit removes the object and clears the grid entry, so the edge no longer
        // counts as a wall.
        if (_pathWall[x, y].Contains("Crack"))
        {
            Destroy(_pathWallObjects[x, y]);
            _pathWallObjects[x, y] = null;
            _pathWall[x, y] = null;
            return;
        }

        // A Hor&Ver wall cracks as one: child 0 is its horizontal part and child 1 its
        // vertical part.
        _pathWall[x, y] = _pathWall[x, y].Replace("Wall", "WallCrack");
        // The object's name is kept equal to the grid string, which now has the WallCrack prefix
        // that CheckDraggingPath compares against.
        _pathWallObjects[x, y].name = _pathWall[x, y];
        if (_pathWall[x, y].Contains("Hor&Ver"))
        {
            _pathWallObjects[x, y].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = wallHorCrack;
            _pathWallObjects[x, y].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = wallVerCrack;
        }
        else
        {
            // A single-part wall picks its cracked sprite from whether the name contains
            // Horizontal.
            _pathWallObjects[x, y].GetComponent<SpriteRenderer>().sprite = _pathWall[x, y].Contains("Horizontal") ? wallHorCrack : wallVerCrack;
        }
    }

    /// <summary>
    /// The zoony trapped in a growing mushroom was cleared, so the mushroom goes with it and the
    /// cell is free. Map drops the cell from its own list.
    /// </summary>
    private void ApplyAnimationDestroyGrowingObjects(int x, int y)
    {
        // Destroys the growth left in the main grid, frees the cell and zeroes its growth timer.
        Destroy(_model._map[x, y]);
        _model._map[x, y] = null;
        _model._timerForGrowingObjects[x, y] = 0;
    }

    /// <summary>
    /// Does the same for slime: it destroys the slime object, frees the cell and zeroes its slime
    /// timer.
    /// </summary>
    private void ApplyAnimationDestroySlimeObjects(int x, int y)
    {
        Destroy(_model._map[x, y]);
        _model._map[x, y] = null;
        _model._timerForSlime[x, y] = 0;
    }

    /// <summary>
    /// Ends an action: crystals and walls can be hit again by the next one.
    /// </summary>
    public void ResetArrayIsCrystlHited()
    {
        // Array.Clear resets every element of the two-dimensional flag arrays to false, because
        // Length counts all their elements.
        System.Array.Clear(_model._isCrystlHited, 0, _model._isCrystlHited.Length);
        System.Array.Clear(allCheckedWallPositions, 0, allCheckedWallPositions.Length);
    }
}
