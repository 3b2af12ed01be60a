/*
 * Sets up a level and turns mouse input into actions on the grid. Init centres the grid and copies
 * the quest counters. It resets the scores, shows or grays out each zuper button and starts
 * filling the field; StartPlay then defers the first matching state. UpdateControls maps the
 * pointer to a cell and branches on _actionState and several flags: taps go to CheckInputMouse,
 * held drags build a zuper selection, a target highlight or a move path, and releases carry out
 * the action. A tap inside the grid records startPosition, which a later zuper release in
 * UpdateControls reads, so the tap has to come before the release.
 */
using System;
using UnityEngine;
using static MathTools;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Spine.Unity;

public partial class LevelController : MonoBehaviour
{
	/// <summary>
	/// Prepares the model, the quest counters and the zuper buttons, then starts filling the field.
	/// _model.level must already hold its grid and zoonyColors when this is called.
	/// </summary>
	public void Init(Action onWinAction)
	{
		// Centres the grid in an 8 by 10 cell area. For example, a grid 6 wide and 7 high gives an
		// offset of (1, 1.5, 0); a grid larger than the area gives a negative offset.
		_model.offset = new Vector3(
			(8 - _model.level.grid.GetLength(0)) / 2f, 
			(10 - _model.level.grid.GetLength(1)) / 2f, 0f);

		// Copies the three quest counters before QuestsManager.ins.Restart runs below, so they
		// hold the values from before the restart.
		countOfMoves = QuestsManager.ins._countOfMove;
		countOfUseSM = QuestsManager.ins._countOfSpecialZuper;
		countOfSubCrystal = QuestsManager.ins._countOfSubCrystal;

		// Stores the win callback and builds the matcher over the same _model instance, so both
		// share the board state.
		_onWinAction = onWinAction;
		_matchingAlgorythm = new MatchingAlgorythm(_model);
		Reset();
		QuestsManager.ins.Restart();
		// Index i of zoonyColors selects a button: 0 green, 1 red, 2 purple, 3 blue, 4 white, 5
		// brown. Indices above 5 match no case and are ignored.
		for (int i = 0; i < _model.level.zoonyColors.Length; i++)
		{
			switch (i)
			{
			case 0:
				// If the player has unlocked the colour but this level does not use it, the gray
				// button shows marker child 0. If the colour is locked, the gray button shows
				// marker child 1. Otherwise the coloured button is shown.
				if(playerInfo.info.zzLevelData.isGreenUnLocked){
					if(!_model.level.zoonyColors[i]){
						greenZuper.SetActive(false);
						grayGreenZuper.SetActive(true);
						grayGreenZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						greenZuper.SetActive(true);
					}
				}else{
					greenZuper.SetActive(false);
					grayGreenZuper.SetActive(true);
					grayGreenZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}	
				break;
			case 1:
				if(playerInfo.info.zzLevelData.isRedUnLocked){
					if(!_model.level.zoonyColors[i]){
						redZuper.SetActive(false);
						grayRedZuper.SetActive(true);
						grayRedZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						redZuper.SetActive(true);
					}
				}else{
					redZuper.SetActive(false);
					grayRedZuper.SetActive(true);
					grayRedZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}	
				break;
			case 2:
				if(playerInfo.info.zzLevelData.isPurpleUnLocked){
					if(!_model.level.zoonyColors[i]){
						purpleZuper.SetActive(false);
						grayPurpleZuper.SetActive(true);
						grayPurpleZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						purpleZuper.SetActive(true);
					}
				}else{
					purpleZuper.SetActive(false);
					grayPurpleZuper.SetActive(true);
					grayPurpleZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}	
				break;
			case 3:
				if(playerInfo.info.zzLevelData.isBlueUnLocked){
					if(!_model.level.zoonyColors[i]){
						blueZuper.SetActive(false);
						grayBlueZuper.SetActive(true);
						grayBlueZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						blueZuper.SetActive(true);
					}
				}else{
					blueZuper.SetActive(false);
					grayBlueZuper.SetActive(true);
					grayBlueZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}
				break;
			case 4:
				if(playerInfo.info.zzLevelData.isWhiteUnLocked){
					if(!_model.level.zoonyColors[i]){
						whiteZuper.SetActive(false);
						grayWhiteZuper.SetActive(true);
						grayWhiteZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						whiteZuper.SetActive(true);
					}
				}else{
					whiteZuper.SetActive(false);
					grayWhiteZuper.SetActive(true);
					grayWhiteZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}		
				break;
			case 5:
				if(playerInfo.info.zzLevelData.isBrownUnLocked){
					if(!_model.level.zoonyColors[i]){
						brownZuper.SetActive(false);
						grayBrownZuper.SetActive(true);
						grayBrownZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
					}else{
						brownZuper.SetActive(true);
					}
				}else{
					brownZuper.SetActive(false);
					grayBrownZuper.SetActive(true);
					grayBrownZuper.transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
				}		
				break;
			}
		}
		// FillTheField runs as a coroutine, so the next lines run after its first yield, not after
		// the field is full.
		StartCoroutine(_map.FillTheField(_model.level.zoonyCount, true));
		_model.nextColor = _map.NextThreeColor();
		SmothSortingLayerWhenIdle();
		// Marks the level as set up; this is set even if the fill coroutine is still running.
		_model.levelInited = true;
	}

	/// <summary>
	/// Hands DelayedAction a 1.25 second delay and a callback that calls StateMatchingOnStart, so
	/// the first matching pass is not run from inside this call.
	/// </summary>
	public void StartPlay()
	{
		Debug.Log("StartPlay");
		StartCoroutine(DelayedAction(1.25f, () => {
			StateMatchingOnStart();
		}));
	}

	/// <summary>
	/// Clears the scores and quests, then destroys every object on the board. The _map array keeps
	/// its references to the destroyed objects.
	/// </summary>
	void CleanLevel()
	{
		Reset();
		QuestsManager.ins.Restart();
		// Walks both dimensions of _model._map and skips empty cells, so a partly filled board is
		// fine.
		for (int j = 0; j < _model._map.GetLength(0); j++)
		{
			for (int k = 0; k < _model._map.GetLength(1); k++)
			{
				if (_model._map[j, k] != null)
				{
					Destroy(_model._map[j, k]);
				}
			}
		}
	}

	/// <summary>
	/// Sets the score, combo and mana counters back to zero and Energy to 100. Both Init and
	/// CleanLevel call it before QuestsManager.ins.Restart.
	/// </summary>
	void Reset()
	{
		_model._combo = 0;
		_model.Energy = 100;
		_model.points = 0;
		_model._sets = 0;
		_model._countOfManaInEachSet = 0;
		_model._sumOfComboMultiplier = 0;
	}

	/// <summary>
	/// Handles the pointer for this call. Several blocks can fire in the same call, and their order
	/// matters: the zuper release block returns early, which stops the drag and move blocks that
	/// come after it.
	/// </summary>
	void UpdateControls()
	{
		// No input is handled before play starts or while a menu pop-up is open.
		if (!startPlay || isMenuPopUp)
		{
			return;
		}
		// A press is handled as a tap on the cell under the pointer. Cells outside the grid are
		// passed on too, and CheckInputMouse treats them as a cancel.
		if (Input.GetMouseButtonDown(0))
		{
			IntVector2 cellPosition = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
			CheckInputMouse(cellPosition);
		}
		// Holding the button after a zoony has been selected switches to the target-by-drag mode
		// handled further down.
		if (Input.GetMouseButton(0) && isZoonySelected)
		{
			testSelectByDrag = true;
		}
		// While a zuper is armed, the held pointer extends a selection that must stay inside the
		// grid.
		if (Input.GetMouseButton(0) && _model._specialZoony)
		{
			if (_actionState == ActionState.RemoveRow)
			{
				IntVector2 cellPos = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
				if (allPositionsSelected.Count > 0)
				{
					if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
					{
						// A row selection grows only along the same y, one cell left or right of
						// the last selected cell. This lets the drag also step back onto a cell it
						// has already selected.
						if (allPositionsSelected[allPositionsSelected.Count - 1].y == cellPos.y)
						{
							if (allPositionsSelected[allPositionsSelected.Count - 1].x == cellPos.x + 1 || allPositionsSelected[allPositionsSelected.Count - 1].x == cellPos.x - 1)
							{
								// Once the selection count reaches the red zuper limit, only cells
								// already in the selection are passed on. This stops the row
								// growing any further.
								if (allPositionsSelected.Count < playerInfo.info.zzLevelData.redZuper)
								{
									ShowDraggingZoonyPartical(cellPos);
								}
								else if (allPositionsSelected.Contains(cellPos))
								{
									ShowDraggingZoonyPartical(cellPos);
								}
							}
						}
					}
				}
				else if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
				{
					ShowDraggingZoonyPartical(cellPos);
				}
			}
			if (_actionState == ActionState.RemoveColumn)
			{
				IntVector2 cellPos = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
				if (allPositionsSelected.Count > 0)
				{
					if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
					{
						// Works like the row case with the axes swapped: same x, one step in y,
						// and capped by the blue zuper value.
						if (allPositionsSelected[allPositionsSelected.Count - 1].x == cellPos.x)
						{
							if (allPositionsSelected[allPositionsSelected.Count - 1].y == cellPos.y + 1 || allPositionsSelected[allPositionsSelected.Count - 1].y == cellPos.y - 1)
							{
								if (allPositionsSelected.Count < playerInfo.info.zzLevelData.blueZuper)
								{
									ShowDraggingZoonyPartical(cellPos);
								}
								else if (allPositionsSelected.Contains(cellPos))
								{
									ShowDraggingZoonyPartical(cellPos);
								}
							}
						}
					}
				}
				else if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
				{
					ShowDraggingZoonyPartical(cellPos);
				}
			}
			// A diagonal selection accepts a cell only if it lies exactly Count steps from the
			// first cell and one step past the last cell, in one of four diagonal directions.
			if (_actionState == ActionState.RemoveDiagonal)
			{
				IntVector2 cellPos = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
				if (allPositionsSelected.Count > 0)
				{
					if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
					{
						// Example: first (2,2), two cells selected, last (3,3). Then (4,4) matches
						// the second clause, because 2+2 = 4 and 3+1 = 4 on both axes.
						if ((allPositionsSelected[0].x - allPositionsSelected.Count == cellPos.x && allPositionsSelected[0].y - allPositionsSelected.Count == cellPos.y && allPositionsSelected[allPositionsSelected.Count - 1].x - 1 == cellPos.x && allPositionsSelected[allPositionsSelected.Count - 1].y - 1 == cellPos.y) 
							|| (allPositionsSelected[0].x + allPositionsSelected.Count == cellPos.x && allPositionsSelected[0].y + allPositionsSelected.Count == cellPos.y && allPositionsSelected[allPositionsSelected.Count - 1].x + 1 == cellPos.x && allPositionsSelected[allPositionsSelected.Count - 1].y + 1 == cellPos.y)
							|| (allPositionsSelected[0].x - allPositionsSelected.Count == cellPos.x && allPositionsSelected[0].y + allPositionsSelected.Count == cellPos.y && allPositionsSelected[allPositionsSelected.Count - 1].x - 1 == cellPos.x && allPositionsSelected[allPositionsSelected.Count - 1].y + 1 == cellPos.y) 
							|| (allPositionsSelected[0].x + allPositionsSelected.Count == cellPos.x && allPositionsSelected[0].y - allPositionsSelected.Count == cellPos.y && allPositionsSelected[allPositionsSelected.Count - 1].x + 1 == cellPos.x && allPositionsSelected[allPositionsSelected.Count - 1].y - 1 == cellPos.y))
						{
							if (allPositionsSelected.Count < playerInfo.info.zzLevelData.greenZuper)
							{
								ShowDraggingZoonyPartical(cellPos);
							}
							else if (allPositionsSelected.Contains(cellPos))
							{
								ShowDraggingZoonyPartical(cellPos);
							}
						}
						else if (allPositionsSelected.Contains(cellPos) && allPositionsSelected.IndexOf(cellPos) < allPositionsSelected.Count - 1)
						{
							// Moving back onto an earlier cell of the diagonal drops only the
							// newest particle and position. A longer backtrack therefore shrinks
							// the selection one cell per call.
							Destroy(allParticals[allParticals.Count - 1]);
							allParticals.RemoveAt(allParticals.Count - 1);
							allPositionsSelected.RemoveAt(allPositionsSelected.Count - 1);
						}
					}
				}
				else if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
				{
					ShowDraggingZoonyPartical(cellPos);
				}
			}
		}
		// Releasing with a zuper armed turns the stored startPosition and the release cell into a
		// row, column or diagonal removal.
		if (Input.GetMouseButtonUp(0) && _model._specialZoony)
		{
			GetAnimationCanvas_FX_White(-1);
			IntVector2 releasedCell = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
			if (_actionState == ActionState.RemoveRow)
			{
				Debug.Log("allPositionsSelected.Count " + allPositionsSelected.Count);
				endPosition = releasedCell;
				// The removal runs only if the start cell holds a zoony directly, or holds a
				// MushroomGrowing or SlimeGrowing object whose entry in the growing or slime map
				// is a zoony. Otherwise the zuper goes back to its Idle02 animation.
				if (_model._map[startPosition.x, startPosition.y] != null && (_model._map[startPosition.x, startPosition.y].name.Contains("Zoony") || (_model._map[startPosition.x, startPosition.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[startPosition.x, startPosition.y].name.Contains("Zoony")) || (_model._map[startPosition.x, startPosition.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[startPosition.x, startPosition.y].name.Contains("Zoony"))))
				{
					// RemoveRow takes both x values first and then both y values. RemoveColumn
					// below takes the y values first, and RemoveDiagonal takes start x, y and end
					// x, y.
					RemoveRow(startPosition.x, endPosition.x, startPosition.y, endPosition.y);

				}
				else if (currentZuperZoony != null) {
					currentZuperZoonySA.AnimationName = "Idle02";
				}
				// The zuper drag state is reset whether or not a removal ran, and the return skips
				// the plain drag and move blocks for this release.
				ResetZoonyAfterZuperDragging();
				return;
			}
			if (_actionState == ActionState.RemoveColumn)
			{
				endPosition = releasedCell;
				if (_model._map[startPosition.x, startPosition.y] != null && (_model._map[startPosition.x, startPosition.y].name.Contains("Zoony") || (_model._map[startPosition.x, startPosition.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[startPosition.x, startPosition.y].name.Contains("Zoony")) || (_model._map[startPosition.x, startPosition.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[startPosition.x, startPosition.y].name.Contains("Zoony"))))
				{
					RemoveColumn(startPosition.y, endPosition.y, startPosition.x, endPosition.x);

				}
				else if (currentZuperZoony != null) {
					currentZuperZoonySA.AnimationName = "Idle02";
				}
				ResetZoonyAfterZuperDragging();
				return;
			}
			if (_actionState == ActionState.RemoveDiagonal)
			{
				endPosition = releasedCell;
				if (_model._map[startPosition.x, startPosition.y] != null && (_model._map[startPosition.x, startPosition.y].name.Contains("Zoony") || (_model._map[startPosition.x, startPosition.y].name.Contains("MushroomGrowing") && _model._mapOfGrowingObjects[startPosition.x, startPosition.y].name.Contains("Zoony")) || (_model._map[startPosition.x, startPosition.y].name.Contains("SlimeGrowing") && _model._mapOfSlime[startPosition.x, startPosition.y].name.Contains("Zoony"))))
				{
					RemoveDiagonal(startPosition.x, startPosition.y, endPosition.x, endPosition.y);

				}
				else if (currentZuperZoony != null) {
					currentZuperZoonySA.AnimationName = "Idle02";
				}
				ResetZoonyAfterZuperDragging();
				return;
			}
			// A release while another zuper action is active, such as Multicolor, is consumed here
			// and does nothing else.
			return;
		}
		// In target-by-drag mode the held pointer is marked with one highlight tile on the empty
		// cell under it.
		if (Input.GetMouseButton(0) && testSelectByDrag && !_model._specialZoony)
		{
			IntVector2 cellPos = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
			// Only an empty cell inside the grid can be a target; any other cell clears the path
			// and its highlight.
			if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight && _model._map[cellPos.x, cellPos.y] == null)
			{
				if (_model._pathDraggedPostions.Count > 0)
				{
					if (!_model._pathDraggedPostions.Contains(cellPos))
					{
						// Adds the new cell and then removes the oldest one, so the path and the
						// highlight list each keep one entry, the latest empty cell hovered.
						_model._pathDraggedPostions.Add(cellPos);
						_model._highlightedPathDragged.Add(Instantiate(_model._highLightTile, _map.CellToWorld(_model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1], _model.offset) + Vector3.up * 0.2f, Quaternion.identity));
						_model._highlightedPathDragged[_model._highlightedPathDragged.Count - 1].SetActive(true);
						_model._pathDraggedPostions.RemoveAt(0);
						Destroy(_model._highlightedPathDragged[0]);
						_model._highlightedPathDragged.RemoveAt(0);
					}
				}
				else
				{
					_model._pathDraggedPostions.Add(cellPos);
					_model._highlightedPathDragged.Add(Instantiate(_model._highLightTile, _map.CellToWorld(_model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1], _model.offset) + Vector3.up * 0.2f, Quaternion.identity));
					_model._highlightedPathDragged[_model._highlightedPathDragged.Count - 1].SetActive(true);
				}
			}
			else
			{
				_model._pathDraggedPostions.Clear();
				if (_model._highlightedPathDragged.Count > 0)
				{
					for (int i = 0; i < _model._highlightedPathDragged.Count; i++)
					{
						Destroy(_model._highlightedPathDragged[i]);
					}
				}
				_model._highlightedPathDragged.Clear();
			}
		}
		// When the drag ends, the highlight is removed and the release is treated as a tap on the
		// release cell.
		if (Input.GetMouseButtonUp(0) && testSelectByDrag && !_model._specialZoony)
		{
			_model._pathDraggedPostions.Clear();
			if (_model._highlightedPathDragged.Count > 0)
			{
				for (int j = 0; j < _model._highlightedPathDragged.Count; j++)
				{
					Destroy(_model._highlightedPathDragged[j]);
				}
			}
			_model._highlightedPathDragged.Clear();
			IntVector2 releasedCell = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
			// Releasing on the selected zoony's own cell leaves the selection in place instead of
			// sending the zoony to its own cell.
			if (releasedCell.x != _model._selectedZoonyPositionOnMap.x || releasedCell.y != _model._selectedZoonyPositionOnMap.y)
			{
				CheckInputMouse(releasedCell);
			}
			testSelectByDrag = false;
		}
		// In move-by-drag mode the held pointer builds a path of cells joined by single orthogonal
		// steps, starting from the first cell inside the grid.
		if (Input.GetMouseButton(0) && isMoveByDragging)
		{
			IntVector2 cellPos = Map.CellInArray(Camera.main.ScreenToWorldPoint(Input.mousePosition), _model.offset);
			if (_model._pathDraggedPostions.Count > 0)
			{
				if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight && (_model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].x != cellPos.x || _model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].y != cellPos.y))
				{
					// After the first check adds the cell, the second check compares against that
					// same cell and sees a distance of 0. This keeps one cell from being added
					// twice. Diagonal jumps and longer jumps are skipped, and the path resumes
					// once the pointer is next to its last cell again.
					if (_model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].x == cellPos.x && Mathf.Abs(cellPos.y - _model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].y) == 1)
					{
						_model._pathDraggedPostions.Add(cellPos);
					}
					if (_model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].y == cellPos.y && Mathf.Abs(cellPos.x - _model._pathDraggedPostions[_model._pathDraggedPostions.Count - 1].x) == 1)
					{
						_model._pathDraggedPostions.Add(cellPos);
					}
				}
			}
			else if (cellPos.x >= 0 && cellPos.x < _model.level.levelWidth && cellPos.y >= 0 && cellPos.y < _model.level.levelHeight)
			{
				_model._pathDraggedPostions.Add(cellPos);
			}
		}
		if (Input.GetMouseButtonUp(0) && isMoveByDragging)
		{
			// A path needs at least two cells and must pass CheckDraggingPath before
			// TestDragPositions runs; otherwise both path lists are cleared.
			if (_model._pathDraggedPostions.Count > 1)
			{
				if (CheckDraggingPath(_model._pathDraggedPostions))
				{
					TestDragPositions(_model._pathDraggedPostions);
				}
				else
				{
					_model._pathDraggedPostions.Clear();
					_model._pathSelected.Clear();
				}
			}
			else
			{
				_model._pathDraggedPostions.Clear();
				_model._pathSelected.Clear();
			}
			isMoveByDragging = false;
		}
	}

	/// <summary>
	/// Acts on a single tap. A tap outside the grid cancels any pending zuper pick. A tap inside
	/// either records a zuper start cell or pick, or selects or moves a zoony when no action is
	/// active.
	/// </summary>
	void CheckInputMouse(IntVector2 cellPosition)
	{
		// positionSelected is set before the bounds check, so it also gets a world position for a
		// tap outside the grid.
		positionSelected = _map.CellToWorld(cellPosition, _model.offset);
		if (!cellPosition.CheckBounds(_model.level.levelWidth, _model.level.levelHeight))
		{
			// Cancelling a zuper destroys its zuper zoony. The state goes back to its default
			// after 0.5 seconds through Invoke by method name, so renaming SetActionStateToDefault
			// breaks this silently.
			if (_actionState != ActionState.NoAction)
			{
				if (currentZuperZoony != null)
				{
					DestroyCurrenZuperZoony();
				}
				Invoke("SetActionStateToDefault", 0.5f);
			}

			if (allParticals.Count > 0)
			{
				for (int j = 0; j < allParticals.Count; j++)
				{
					Destroy(allParticals[j]);
				}
				allParticals.Clear();
			}
			if (multicolorPos.Count > 0)
			{
				for (int k = 0; k < multicolorPos.Count; k++)
				{
					// Lowers the sorting order of each picked multicolor or sleeping zoony by 28.
					// Each of those cells must still hold an object, or GetComponent throws.
					_model._map[multicolorPos[k].x, multicolorPos[k].y].GetComponent<Renderer>().sortingOrder -= 28;
				}
			}
			if (sleepingPos.Count > 0)
			{
				for (int l = 0; l < sleepingPos.Count; l++)
				{
					_model._map[sleepingPos[l].x, sleepingPos[l].y].GetComponent<Renderer>().sortingOrder -= 28;
				}
			}
			allParticals.Clear();
			multicolorPos.Clear();
			sleepingPos.Clear();
			newZooniesPosition.Clear();
		}
		else
		{
			// Row, column and diagonal zupers only record the tapped cell here. The release in
			// UpdateControls reads it as startPosition.
			if (_actionState == ActionState.RemoveRow)
			{
				startPosition = cellPosition;
				if (currentZuperZoony != null)
				{
					currentZuperZoonySA.loop = true;
					currentZuperZoonySA.AnimationName = "ZuperSelect";
				}
			}
			else
			{
				if (_actionState == ActionState.RemoveColumn)
				{
					startPosition = cellPosition;
					if (currentZuperZoony != null)
					{
						currentZuperZoonySA.loop = true;
						currentZuperZoonySA.AnimationName = "ZuperSelect";
					}
				}
				else
				{
					if (_actionState == ActionState.RemoveDiagonal)
					{
						startPosition = cellPosition;
						if (currentZuperZoony != null)
						{	
							currentZuperZoonySA.loop = true;
							currentZuperZoonySA.AnimationName = "ZuperSelect";
						}
					}
					else
					{
						// Each tap adds one distinct zoony that is not already multicolor. When
						// the number of picks reaches the white zuper value, for example on the
						// third tap when it is 3, TransformToMulticolor starts. After that,
						// further taps are ignored while the count stays equal.
						if (_actionState == ActionState.Multicolor && _model._specialZoony)
						{
							if (multicolorPos.Count != playerInfo.info.zzLevelData.whiteZuper)
							{
								if (!multicolorPos.Contains(cellPosition) && _model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name.Contains("Zoony") && !_model._map[cellPosition.x, cellPosition.y].name.Contains("Multicolor"))
								{
									if (currentZuperZoony != null)
									{
										currentZuperZoonySA.AnimationName = "ZuperSelect";
									}
									multicolorPos.Add(cellPosition);
									newZooniesPosition.Add(cellPosition);
									ShowSelectedZoonyPartical(cellPosition);
								}
								if (multicolorPos.Count == playerInfo.info.zzLevelData.whiteZuper)
								{
									StartCoroutine(TransformToMulticolor(multicolorPos));
								}
							}
						}
						else
						{
							// Works like the multicolor picks, but it accepts only objects whose
							// name contains Sleeping. It fires once the count matches
							// countOfCurrentSleepingZoonies.
							if (_actionState == ActionState.WakeUpSleeping && _model._specialZoony)
							{
								if (sleepingPos.Count != countOfCurrentSleepingZoonies)
								{
									if (currentZuperZoony != null)
									{
										currentZuperZoonySA.loop = false;
									}
									if (!sleepingPos.Contains(cellPosition) && _model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name.Contains("Sleeping"))
									{
										if (currentZuperZoony != null)
										{	
											currentZuperZoonySA.loop = false;
											currentZuperZoonySA.AnimationName = "ZuperPreSelect";
										}
										sleepingPos.Add(cellPosition);
										ShowSelectedZoonyPartical(cellPosition);
									}
									if (sleepingPos.Count == countOfCurrentSleepingZoonies)
									{
										StartCoroutine(WakeUpSleepingZoony(sleepingPos));
									}
								}
							}
							else
							{
								// oneTabForEarth lets only the first tap start the earthquake. It
								// stays false here until something else sets it back.
								if (_actionState == ActionState.EarthQuake && oneTabForEarth == true)
								{
									oneTabForEarth = false;
									if (currentZuperZoony != null)
									{	
										currentZuperZoonySA.state.SetAnimation(0,"ZuperSelect", false);
									}
									StartCoroutine(EarthQuake());
								}
								if (_actionState == ActionState.NoAction)
								{
									// Tapping a sleeping zoony while no action is active does
									// nothing.
									if (!(_model._map[cellPosition.x, cellPosition.y] != null) || !_model._map[cellPosition.x, cellPosition.y].name.Contains("SleepingZoony"))
									{
										// This branch selects a movable object. A name containing
										// Wall is excluded here but has no do-nothing branch
										// below, so such a cell, like an empty one, reaches the
										// move branch.
										if (_model._map[cellPosition.x, cellPosition.y] != null && !_model._map[cellPosition.x, cellPosition.y].name.Contains("Wall") && _model._map[cellPosition.x, cellPosition.y].name != "nonWalkable" && !_model._map[cellPosition.x, cellPosition.y].name.Contains("Immovable") && !_model._map[cellPosition.x, cellPosition.y].name.Contains("Removable") && !_model._map[cellPosition.x, cellPosition.y].name.Contains("Growing"))
										{
											// Tapping a new zoony while another is selected
											// restarts the old one's idle animation first.
											if (isZoonySelected && _model._selectedZoony != null)
											{
												_model._selectedZoony.GetComponent<ZoonyAnimation>().ReStart();
											}
											// Caches the renderer, skeleton, transform, movement
											// script and cell of the selected zoony so the move
											// and sorting code can use them.
											_model._selectedZoony = _model._map[cellPosition.x, cellPosition.y];
											if (!SoundManager.ins.GetSound) {
												_model._selectedZoony.GetComponent<ZoonyAudioSourceManager>().zoonyAudioSource.PlayOneShot(SoundManager.ins.selectZoonySound);
											}
											_model._selectedZoonyRenderer = _model._selectedZoony.GetComponent<Renderer>();
											_model._selectedZonnySkeletonAnimation = _model._selectedZoony.GetComponent<SkeletonAnimation>();
											_model._selectedZoonyTransform = _model._selectedZoony.transform;
											_model._selectedZoonyScript = _model._selectedZoony.GetComponent<ZoonyMovementAnimation>();
											_model._selectedZoonyPositionOnMap = new IntVector2(cellPosition.x, cellPosition.y);
											_model._selectedZoony.GetComponent<ZoonyAnimation>().Stop();
											StartCoroutine(ChangeSortWhenSelecting(_model._selectedZoony,_model._selectedZoonyRenderer));
											_model._selectedZonnySkeletonAnimation.state.SetAnimation(0, "select", false);
											_model._pathDraggedPostions.Clear();
											isZoonySelected = true;
											_model._pointerSelected.SetActive(true);
										}
										else if (_model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name == "nonWalkable")
										{
											//do nothing
										}
										else if (_model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name.Contains("Immovable"))
										{
											//do nothing
										}
										else if (_model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name.Contains("Removable"))
										{
											//do nothing
										}
										else if (_model._map[cellPosition.x, cellPosition.y] != null && _model._map[cellPosition.x, cellPosition.y].name.Contains("Growing"))
										{
											//do nothing
										}
										else
										{
											// Reached for a target cell. Without a selected zoony
											// there is nothing to move.
											if (_model._selectedZoony == null)
											{
												return;
											}
											isZoonySelected = false;
											_model._nextPosition = _map.CellToWorld(cellPosition, _model.offset);
											// The path starts with the zoony's current world
											// position. The delegate passed to CreatePath holds
											// the no-path reaction: an animation, a sound and a
											// return to the choosing state.
											_model._pathSelected.Add(_map.CellToWorld(_model._selectedZoonyPositionOnMap, _model.offset));
											bool pathFound = CreatePath(_model._selectedZoonyPositionOnMap, cellPosition, delegate
											{
												_model._selectedZoony.GetComponent<ZoonyAnimation>().NoPathAnimation();
												if (!SoundManager.ins.GetSound) {
													_model._selectedZoony.GetComponent<ZoonyAudioSourceManager>().zoonyAudioSource.PlayOneShot(SoundManager.ins.zoonyCanNotMoveSound);
												}
												StateChosing();
											});
											if (pathFound)
											{
												// The selected position becomes the target cell by
												// mapping _nextPosition back through CellInArray.
												// The selected tile is placed there 0.2 units
												// higher, and then the moving state starts.
												_model._selectedZoonyPositionOnMap = Map.CellInArray(_model._nextPosition, _model.offset);
												_model._selectedTile.SetActive(true);
												_model._selectedTile.transform.position = _model._nextPosition + Vector3.up * 0.2f;
												_model._selectedZonnySkeletonAnimation.loop = true;
												ChangeSppedOfZoonyWhenMoving();
												StateMoving();
											
											}
											else
											{
												// When no path is found, the start entry added above
												// is removed, so the next attempt starts from an
												// empty _pathSelected.
												_model._pathSelected.Clear();
											}
										}
									}
									else
									{
										return;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
