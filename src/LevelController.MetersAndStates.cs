/*
 * Runs a level's turn cycle as a chain of state methods that share _model's map arrays, selection
 * fields, spawn counters, newZooniesPosition and the startPlay flag. StatePutting spawns new
 * zoonies one at a time and then, after a 1.25 s pause, hands off to StateMatchingAfterPutting;
 * the matching states pass any match to OnMatched, and every path without a match ends in
 * StateChosing, which waits for the player's input. StateMoving and StateMatching handle a
 * player's move. AddMeter fills six colour meters from matched zoonies and makes a zuper button
 * usable once its meter is full. The win and loss states switch panels and report the result, and
 * a win also saves player progress and may unlock a new zuper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class LevelController : MonoBehaviour
{
	/// <summary>
	/// Each zoony's name must end in a letter from A to F, which picks its meter (A green, B red, C
	/// purple, D blue, E white, F brown); any other last letter leaves every meter unchanged. A
	/// meter gains its colour's point value only while below 1. With meterPointGreen at 0.25, four
	/// A zoonies bring green to 1.0, and a fifth adds nothing.
	/// </summary>
	public void AddMeter(List<GameObject> zoonies)
	{
		foreach (GameObject zoony in zoonies)
		{
			switch (zoony.name.Substring(zoony.name.Length - 1))
			{
			case "A":
				if (this.greenMeter.fillAmount < 1f)
				{
					this.greenMeter.fillAmount += this.meterPointGreen;
				}
				// The isXFilled flag latches, so the fill report, the container animation and the
				// button activation happen once per level, even if more matches of that colour
				// follow.
				if (this.greenMeter.fillAmount >= 1f && !this.isGreenFilled)
				{
					this.isGreenFilled = true;
					GAManager.ins.ZuperMeterFilled("Green", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerGreen.SetActive(true);
					this.zuperContainerGreen.GetComponent<Animator>().SetBool("value", true);
					this.greenZuperButton.interactable = true;
					// Children are found by index: child 1 is shown and child 4 hidden. Reordering
					// the button's children changes which objects toggle.
					this.greenZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.greenZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			case "B":
				if (this.redMeter.fillAmount < 1f)
				{
					this.redMeter.fillAmount += LevelController.ins.meterPointRed;
				}
				if (this.redMeter.fillAmount >= 1f && !this.isRedFilled)
				{
					this.isRedFilled = true;
					GAManager.ins.ZuperMeterFilled("Red", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerRed.SetActive(true);
					this.zuperContainerRed.GetComponent<Animator>().SetBool("value", true);
					this.redZuperButton.interactable = true;
					this.redZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.redZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			case "C":
				if (this.purpleMeter.fillAmount < 1f)
				{
					this.purpleMeter.fillAmount += this.meterPointPurple;
				}
				if (this.purpleMeter.fillAmount >= 1f && !this.isPurpleFilled)
				{
					this.isPurpleFilled = true;
					GAManager.ins.ZuperMeterFilled("Purple", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerPurple.SetActive(true);
					this.zuperContainerPurple.GetComponent<Animator>().SetBool("value", true);
					this.purpleZuperButton.interactable = true;
					this.purpleZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.purpleZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			case "D":
				if (this.blueMeter.fillAmount < 1f)
				{
					this.blueMeter.fillAmount += this.meterPointBlue;
				}
				if (this.blueMeter.fillAmount >= 1f && !this.isBlueFilled)
				{
					this.isBlueFilled = true;
					GAManager.ins.ZuperMeterFilled("Blue", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerBlue.SetActive(true);
					this.zuperContainerBlue.GetComponent<Animator>().SetBool("value", true);
					this.blueZuperButton.interactable = true;
					this.blueZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.blueZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			case "E":
				if (this.whiteMeter.fillAmount < 1f)
				{
					this.whiteMeter.fillAmount += this.meterPointWhite;
				}
				if (this.whiteMeter.fillAmount >= 1f && !this.isWhiteFilled)
				{
					this.isWhiteFilled = true;
					GAManager.ins.ZuperMeterFilled("White", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerWhite.SetActive(true);
					this.zuperContainerWhite.GetComponent<Animator>().SetBool("value", true);
					this.whiteZuperButton.interactable = true;
					this.whiteZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.whiteZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			case "F":
				if (this.brownMeter.fillAmount < 1f)
				{
					this.brownMeter.fillAmount += this.meterPointBrown;
				}
				if (this.brownMeter.fillAmount >= 1f && !this.isBrownFilled)
				{
					this.isBrownFilled = true;
					GAManager.ins.ZuperMeterFilled("Brown", MapController.mapNumber, MapController.levelNumberVase);
					this.zuperContainerBrown.SetActive(true);
					this.zuperContainerBrown.GetComponent<Animator>().SetBool("value", true);
					this.brownZuperButton.interactable = true;
					this.brownZuperButton.transform.GetChild(1).gameObject.SetActive(true);
					this.brownZuperButton.transform.GetChild(4).gameObject.SetActive(false);
				}
				break;
			}
		}
	}

	public int GetCurrentMana()
	{
		return this.currentMana;
	}

	public int GetCurrentCrystalCount()
	{
		return this.currentCrystalCount;
	}

	/// <summary>
	/// Spawns the level's zoonyCountSpawnAfterMatch zoonies through the normal putting chain.
	/// </summary>
	private void CreateZoonyAfterMatch()
	{
		this.StatePutting(this._model.level.zoonyCountSpawnAfterMatch);
	}

	/// <summary>
	/// Order matters: the state is set before any UI changes. The mana animation and particle run
	/// only when canvasUpperUi exists. Progress is stored with 3 stars, a zuper unlock is checked
	/// (which may save on its own), and the player file is saved last so that it holds both
	/// changes.
	/// </summary>
	private void StateWin()
	{
		this.SetState(LevelController.State.Win);
		UI_Manager_script.ins.TurnOffAllMenus();
		UI_Manager_script.ins.TurnOffPausePanel();
		UI_Manager_script.ins.TurnOnBlackPanel();
		this.winPanel.SetActive(true);
		UI_Manager_script.ins.ShowQuestsInPostLevel();
		this.canvasUIGamePlay.SetActive(false);
		if (this.canvasUpperUi != null)
		{
			this.canvasUpperUi.transform.GetChild(0).gameObject.SetActive(true);
			base.StartCoroutine(UIData.ins.SetTotalManaAnimation(this._model.points));
			// The spawned particle object is destroyed 2.5 seconds after it is created.
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("Particals/Particle_manaGain_for_Mana_PostLevel", typeof(GameObject))), 2.5f);
		}
		GnoodiAnimation.ins.StartAnimation();
		GAManager.ins.LevelComplete(MapController.mapNumber, MapController.levelNumberVase);
		XLManager.ins.PushWinState(this.currentMana, 1);
		UIData.ins.SetHeartText(this.playerInfo.info.hearts);
		PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(this._model.level.mapID, this._model.level.levelID, 3);
		this.CheckUnlockNewZuper();
		this._model._playerInfo.GetComponent<PlayerInfoManager>().SaveLocalFile();
	}

	/// <summary>
	/// Returns at once when all six zupers are already unlocked. Otherwise it walks zupersColor and
	/// vaseNumber as parallel arrays, index for index. The first entry whose colour is still locked
	/// and whose vaseNumber equals the current levelNumberVase unlocks that colour, records its
	/// name, sets unlockNewZuper, saves and stops, so one win unlocks at most one zuper. Example:
	/// colours {"green","red"}, vases {3,7}, level 7 with red locked: i=0 fails on the vase, and
	/// i=1 unlocks red.
	/// </summary>
	private void CheckUnlockNewZuper()
	{
		Debug.Log("CheckUnlockNewZuper before");
		if (this.playerInfo.info.zzLevelData.isGreenUnLocked && this.playerInfo.info.zzLevelData.isRedUnLocked && this.playerInfo.info.zzLevelData.isPurpleUnLocked && this.playerInfo.info.zzLevelData.isBlueUnLocked && this.playerInfo.info.zzLevelData.isBrownUnLocked && this.playerInfo.info.zzLevelData.isWhiteUnLocked)
		{
			return;
		}
		Debug.Log("CheckUnlockNewZuper after");
		bool unlocked = false;
		for (int i = 0; i < MapController.ins.unlockZuperData.zupersColor.Length; i++)
		{
			// Colours are compared as lowercase strings; an entry with any other spelling is
			// skipped.
			switch (MapController.ins.unlockZuperData.zupersColor[i])
			{
			case "green":
				if (!this.playerInfo.info.zzLevelData.isGreenUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isGreenUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			case "red":
				if (!this.playerInfo.info.zzLevelData.isRedUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isRedUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			case "purple":
				if (!this.playerInfo.info.zzLevelData.isPurpleUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isPurpleUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			case "blue":
				if (!this.playerInfo.info.zzLevelData.isBlueUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isBlueUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			case "white":
				if (!this.playerInfo.info.zzLevelData.isWhiteUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isWhiteUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			case "brown":
				if (!this.playerInfo.info.zzLevelData.isBrownUnLocked && MapController.ins.unlockZuperData.vaseNumber[i] == MapController.levelNumberVase)
				{
					this.playerInfo.info.zzLevelData.isBrownUnLocked = true;
					unlocked = true;
					this.playerInfo.info.nameOfNewZuper = MapController.ins.unlockZuperData.zupersColor[i];
				}
				break;
			}
			if (unlocked)
			{
				this.playerInfo.info.unlockNewZuper = true;
				this._model._playerInfo.GetComponent<PlayerInfoManager>().SaveLocalFile();
				break;
			}
		}
	}

	/// <summary>
	/// Input stops at once, and the loss screen follows one second later. Invoke calls the method
	/// by its string name, so renaming StateLoose would not produce a compile error.
	/// </summary>
	public void GoToStateLoose()
	{
		this.startPlay = false;
		base.Invoke("StateLoose", 1f);
	}

	/// <summary>
	/// Reached only through Invoke by name. It reports the failure, starts the lose music
	/// coroutine, and replaces every menu with the loose panel.
	/// </summary>
	private void StateLoose()
	{
		this.SetState(LevelController.State.Loose);
		GAManager.ins.LevelFailed(MapController.mapNumber, MapController.levelNumberVase);
		base.StartCoroutine(SoundManager.ins.PlayLoseMusic());
		UI_Manager_script.ins.TurnOffAllMenus();
		UI_Manager_script.ins.TurnOffPausePanel();
		UI_Manager_script.ins.TurnOnBlackPanel();
		this.loosePanel.SetActive(true);
		UI_Manager_script.ins.ShowQuestsInRetryLevel();
		GnoodiAnimation.ins.StartAnimation();
	}

	/// <summary>
	/// Maps index 0–9 to sortingOrder 21 − 2·index; for example, index 3 gives 15. This matches the
	/// per-row base used by SmothSortingLayerWhenIdle. An index outside 0–9 leaves the order
	/// unchanged, but indexLayer still increments.
	/// </summary>
	private void SmothSortingLayerWhenMoving(int index)
	{
		switch (index)
		{
		case 0:
			this._model._selectedZoonyRenderer.sortingOrder = 21;
			break;
		case 1:
			this._model._selectedZoonyRenderer.sortingOrder = 19;
			break;
		case 2:
			this._model._selectedZoonyRenderer.sortingOrder = 17;
			break;
		case 3:
			this._model._selectedZoonyRenderer.sortingOrder = 15;
			break;
		case 4:
			this._model._selectedZoonyRenderer.sortingOrder = 13;
			break;
		case 5:
			this._model._selectedZoonyRenderer.sortingOrder = 11;
			break;
		case 6:
			this._model._selectedZoonyRenderer.sortingOrder = 9;
			break;
		case 7:
			this._model._selectedZoonyRenderer.sortingOrder = 7;
			break;
		case 8:
			this._model._selectedZoonyRenderer.sortingOrder = 5;
			break;
		case 9:
			this._model._selectedZoonyRenderer.sortingOrder = 3;
			break;
		}
		this.indexLayer++;
	}

	/// <summary>
	/// Each column restarts at 21 and drops by 2 per row, so row j gets base 21 − 2j. A vertical
	/// wall over an occupied cell gets that base, or base + 1 when the occupant's name contains
	/// "Sleeping". Combined walls adjust only child 1, and only if there is more than one child.
	/// Example: row 2 gives base 17, or 18 next to a sleeping occupant.
	/// </summary>
	private void SmothSortingLayerWhenIdle()
	{
		int sortingOrder = 21;
		for (int i = 0; i < this._model.level.levelWidth; i++)
		{
			sortingOrder = 21;
			for (int j = 0; j < this._model.level.levelHeight; j++)
			{
				if (this._pathWallObjects[i, j] != null)
				{
					if (this._pathWallObjects[i, j].name.Contains("WallVertical") || this._pathWallObjects[i, j].name.Contains("WallCrackVertical"))
					{
						// Wall cells with no occupant keep whatever order they already had.
						if (this._model._map[i, j] != null)
						{
							if (this._model._map[i, j].name.Contains("Sleeping"))
							{
								this._pathWallObjects[i, j].gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
							}
							else
							{
								this._pathWallObjects[i, j].gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
							}
						}
					}
					else if ((this._pathWallObjects[i, j].name.Contains("WallHor&Ver") || this._pathWallObjects[i, j].name.Contains("WallCrackHor&Ver")) && this._model._map[i, j] != null)
					{
						if (this._model._map[i, j].name.Contains("Sleeping"))
						{
							if (this._pathWallObjects[i, j].transform.childCount > 1)
							{
								this._pathWallObjects[i, j].transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
							}
						}
						else if (this._pathWallObjects[i, j].transform.childCount > 1)
						{
							this._pathWallObjects[i, j].transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
						}
					}
				}
				// The decrement runs for every row, walled or not, so the base depends only on j.
				sortingOrder -= 2;
			}
		}
	}

	/// <summary>
	/// Entering the choosing state: a full board shows boardFilled and schedules the loss after 1
	/// s. Growing objects and slime resume their coroutines. startPlay becomes true only when no
	/// tutorial is playing and no menu popup is open.
	/// </summary>
	public void StateChosing()
	{
		if (!this.CheckAvailablePositionOnMap())
		{
			this.startPlay = false;
			base.Invoke("StateLoose", 1f);
			UI_Manager_script.ins.boardFilled.SetActive(true);
			return;
		}
		if (this._map._growingObjectCreated.Count > 0)
		{
			base.StartCoroutine(this._map.ContinueOnGrowingObject());
		}
		if (this._map._slimeCreated.Count > 0)
		{
			base.StartCoroutine(this._map.ContinueOnSlime());
		}
		this.SetState(LevelController.State.Chosing);
		if (!TutorialManager.ins.isTutorialPlaying && !this.isMenuPopUp)
		{
			this.startPlay = true;
		}
		this.SmothSortingLayerWhenIdle();
		// True only if no map cell holds a name containing "Zoony" without "Sleeping". The break
		// leaves only the inner loop, which does not change the result.
		bool noAwakeZoony = true;
		for (int i = 0; i < this._model.level.levelWidth; i++)
		{
			for (int j = 0; j < this._model.level.levelHeight; j++)
			{
				if (this._model._map[i, j] != null && this._model._map[i, j].name.Contains("Zoony") && !this._model._map[i, j].name.Contains("Sleeping"))
				{
					noAwakeZoony = false;
					break;
				}
			}
		}
		// Neither loss check returns, so the selection restore below still runs while the delayed
		// StateLoose is pending.
		if (this._model.Energy <= 0)
		{
			this.startPlay = false;
			base.Invoke("StateLoose", 1f);
		}
		// The move limit applies only when the quest sets _countOfMove above 0. hookPowerUI[13]
		// appears only if the quest is still incomplete, and this loss waits 2 s instead of 1.
		if (QuestsManager.ins._countOfMove > 0 && this.countOfMoves <= 0)
		{
			if (!QuestsManager.ins.IsCompleted)
			{
				LevelLauncher.ins.hookPowerUI[13].SetActive(true);
			}
			this.startPlay = false;
			base.Invoke("StateLoose", 2f);
		}
		this._model._selectedZoony = null;
		this._model._selectedZoonyScript = null;
		// Restores a zoony tapped during putting. If a growing object or slime in that cell has
		// reached timer 2, the pending selection is dropped. Otherwise the cell's content becomes
		// the selection, which can be null, and its position is stored either way.
		if (this.selectingWhilePutting)
		{
			if (this._model._mapOfGrowingObjects[this.cellPositionWhilePutting.x, this.cellPositionWhilePutting.y] != null)
			{
				if (this._model._timerForGrowingObjects[this.cellPositionWhilePutting.x, this.cellPositionWhilePutting.y] == 2)
				{
					this._model._selectedZoonyWhileMoving = null;
					this.isZoonySelected = false;
				}
			}
			else if (this._model._mapOfSlime[this.cellPositionWhilePutting.x, this.cellPositionWhilePutting.y] != null)
			{
				if (this._model._timerForSlime[this.cellPositionWhilePutting.x, this.cellPositionWhilePutting.y] == 2)
				{
					this._model._selectedZoonyWhileMoving = null;
					this.isZoonySelected = false;
				}
			}
			else
			{
				this._model._selectedZoony = this._model._map[this.cellPositionWhilePutting.x, this.cellPositionWhilePutting.y];
				if (this._model._selectedZoony != null)
				{
					this._model._selectedZoonyTransform = this._model._selectedZoony.transform;
					this._model._selectedZoonyScript = this._model._selectedZoony.GetComponent<ZoonyMovementAnimation>();
					this._model._selectedZoonyRenderer = this._model._selectedZoony.GetComponent<Renderer>();
					this._model._selectedZonnySkeletonAnimation = this._model._selectedZoony.GetComponent<SkeletonAnimation>();
					this._model._selectedZoonyTransform = this._model._selectedZoony.transform;
					Debug.Log("Test Select Zoony When Putting");
				}
				this._model._selectedZoonyPositionOnMap = this.cellPositionWhilePutting;
			}
			this.selectingWhilePutting = false;
		}
		// Restores a zoony tapped during a move, under the same timer-2 rule. The remembered zoony
		// is used only if the target cell still holds a name containing "Zoony"; the remembered
		// reference is cleared in both cases.
		if (this.selectingZoonyWhenMoving)
		{
			if (this._model._mapOfGrowingObjects[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y] != null)
			{
				if (this._model._timerForGrowingObjects[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y] == 2)
				{
					this._model._selectedZoonyWhileMoving = null;
					this.isZoonySelected = false;
				}
			}
			else if (this._model._mapOfSlime[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y] != null)
			{
				if (this._model._timerForSlime[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y] == 2)
				{
					this._model._selectedZoonyWhileMoving = null;
					this.isZoonySelected = false;
				}
			}
			else
			{
				if (this._model._map[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y] != null && this._model._map[this.cellPositionWhileMoving.x, this.cellPositionWhileMoving.y].name.Contains("Zoony") && this._model._selectedZoonyWhileMoving != null)
				{
					this._model._selectedZoony = this._model._selectedZoonyWhileMoving;
					this._model._selectedZoonyScript = this._model._selectedZoonyWhileMoving.GetComponent<ZoonyMovementAnimation>();
					this._model._selectedZoonyPositionOnMap = this._model._selectedZoonyPositionOnMapWhileMoving;
					this._model._selectedZoonyRenderer = this._model._selectedZoony.GetComponent<Renderer>();
					this._model._selectedZonnySkeletonAnimation = this._model._selectedZoony.GetComponent<SkeletonAnimation>();
					this._model._selectedZoonyTransform = this._model._selectedZoony.transform;
				}
				this._model._selectedZoonyWhileMoving = null;
			}
			this.selectingZoonyWhenMoving = false;
		}
		// When every zoony is asleep, three more are spawned so the player has something to move.
		if (noAwakeZoony)
		{
			this.StatePutting(3);
		}
	}

	/// <summary>
	/// Each move costs one Energy and, under a move-limited quest, one countOfMoves, and the move
	/// text is refreshed. Growing-object and slime timers advance once per move, and these timers
	/// feed the timer-2 checks in StateChosing.
	/// </summary>
	private void StateMoving()
	{
		this.SetState(LevelController.State.Moving);
		this.StopPointerSelected();
		this._model.Energy--;
		if (QuestsManager.ins._countOfMove > 0)
		{
			this.countOfMoves--;
			LevelLauncher.ins.UpdateMoveText(this.countOfMoves, QuestsManager.ins._countOfMove);
		}
		this._map.IncreaseTimerOfGrowingObject();
		this._map.IncreaseTimerOfSlime();
	}

	private void StopPointerSelected()
	{
		this._model._pointerSelected.SetActive(false);
	}

	/// <summary>
	/// Two passes: cells named "Multicolor" are tried first, then all other movable pieces; walls,
	/// nonWalkable, Immovable, Removable and growing objects are skipped. The first match hands off
	/// to OnMatched with a callback that re-enters this method, so the scan restarts from the top
	/// after each match resolves. StateChosing is reached only when no cell matches.
	/// </summary>
	private void StateMatchingOnStart()
	{
		this.SetState(LevelController.State.MatchingOnStart);
		this.indexOfNewTransformForManaMovemen++;
		for (int i = 0; i < this._model.level.levelWidth; i++)
		{
			for (int j = 0; j < this._model.level.levelHeight; j++)
			{
				if (this._model._map[i, j] != null && !this._model._map[i, j].name.Contains("Wall") && this._model._map[i, j].name != "nonWalkable" && !this._model._map[i, j].name.Contains("Immovable") && !this._model._map[i, j].name.Contains("Removable") && !this._model._map[i, j].name.Contains("MushroomGrowing") && !this._model._map[i, j].name.Contains("SlimeGrowing") && this._model._map[i, j].name.Contains("Multicolor"))
				{
					this._model._selectedZoonyPositionOnMap = new MathTools.IntVector2(i, j);
					if (this._matchingAlgorythm.Match())
					{
						this.OnMatched(delegate()
						{
							this.StateMatchingOnStart();
						}, true);
						return;
					}
				}
			}
		}
		for (int k = 0; k < this._model.level.levelWidth; k++)
		{
			for (int l = 0; l < this._model.level.levelHeight; l++)
			{
				if (this._model._map[k, l] != null && !this._model._map[k, l].name.Contains("Wall") && this._model._map[k, l].name != "nonWalkable" && !this._model._map[k, l].name.Contains("Immovable") && !this._model._map[k, l].name.Contains("Removable") && !this._model._map[k, l].name.Contains("MushroomGrowing") && !this._model._map[k, l].name.Contains("SlimeGrowing") && !this._model._map[k, l].name.Contains("Multicolor"))
				{
					this._model._selectedZoonyPositionOnMap = new MathTools.IntVector2(k, l);
					if (this._matchingAlgorythm.Match())
					{
						this.OnMatched(delegate()
						{
							this.StateMatchingOnStart();
						}, true);
						return;
					}
				}
			}
		}
		this.StateChosing();
	}

	/// <summary>
	/// Requires _model._selectedZoony to be set, because its ZoonyAnimation is restarted first.
	/// When a match occurs, OnMatched gets a null continuation.
	/// </summary>
	private void StateMatching()
	{
		this._model._selectedZoony.GetComponent<ZoonyAnimation>().ReStart();
		this.SetState(LevelController.State.Matching);
		if (this._matchingAlgorythm.Match())
		{
			this.indexOfNewTransformForManaMovemen++;
			this.OnMatched(null, true);
			return;
		}
		// Without a match the combo resets and its bonus is paid; a quest it completes ends the
		// level, otherwise a new batch of zoonies spawns.
		this._model._combo = 0;
		this.CalculateCombo();
		if (this.CheckQuest())
		{
			// If the move limit is used up on the winning move, hookPowerUI[12] is shown alongside
			// the win.
			if (QuestsManager.ins._countOfMove > 0 && this.countOfMoves <= 0)
			{
				LevelLauncher.ins.hookPowerUI[12].SetActive(true);
			}
			this.StartFinishLevelAnimationForAllZoonies();
			// The win screen waits timeToShowWinScreen seconds so the finish animations can play.
			base.Invoke("StateWin", this.timeToShowWinScreen);
			return;
		}
		this.StatePutting(this._model.level.zoonyCountSpawn);
	}

	/// <summary>
	/// Places one zoony per call and calls itself with count − 1; at count 1 it waits 1.25 s and
	/// then checks the new cells for matches. The first loop is a dry run on copies of the counters
	/// to estimate the cells needed. Example: count 3, counterForImmo 1, interval 5 gives i=0 → 0,
	/// i=1 reserves a cell and resets (5 → 4), i=2 → 3, so neededPositions = 1 + 3 = 4. Slime is
	/// not included in this estimate.
	/// </summary>
	private void StatePutting(int count)
	{
		int neededPositions = 0;
		int immovableCounter = this.counterForImmo;
		int removableCounter = this.counterForRemo;
		int growingObjCounter = this.counterForGrowingObj;
		int slimeCounter = this.counterForSlime;
		for (int i = 0; i < count; i++)
		{
			if (this._model.level.checkForImmovable && immovableCounter == 0)
			{
				immovableCounter = this._model.level.numberForImmovableForSpawn;
				neededPositions++;
			}
			if (this._model.level.checkForRemovable && removableCounter == 0)
			{
				removableCounter = this._model.level.numberForRemovableForSpawn;
				neededPositions++;
			}
			if (this._model.level.checkForGrowingObj && growingObjCounter == 0)
			{
				growingObjCounter = this._model.level.numberForGrowingObjForSpawn;
				neededPositions++;
			}
			immovableCounter--;
			removableCounter--;
			growingObjCounter--;
		}
		neededPositions += count;
		// This check triggers only when no cell is free; a demand above a nonzero free count does
		// not stop spawning.
		if (neededPositions > this.NumberOfAvailablePositionOnMap() && this.NumberOfAvailablePositionOnMap() == 0)
		{
			UI_Manager_script.ins.boardFilled.SetActive(true);
			this.startPlay = false;
			base.Invoke("StateLoose", 3f);
			return;
		}
		if (!this.CheckAvailablePositionOnMap())
		{
			UI_Manager_script.ins.boardFilled.SetActive(true);
			this.startPlay = false;
			base.Invoke("StateLoose", 3f);
			return;
		}
		bool skipPutting = false;
		this.SetState(LevelController.State.Putting);
		// Each special object spawns when its live counter has reached 0 and is then reset to the
		// level's interval. Each spawn is guarded by a free-cell check that ends the level if the
		// board is full. The removable object is created by a coroutine, so it may finish after
		// this call has moved on.
		if (this._model.level.checkForImmovable && this.counterForImmo == 0)
		{
			if (this.NumberOfAvailablePositionOnMap() == 0)
			{
				UI_Manager_script.ins.boardFilled.SetActive(true);
				this.startPlay = false;
				base.Invoke("StateLoose", 3f);
				return;
			}
			this._map.CreateRandomImmovable();
			this.counterForImmo = this._model.level.numberForImmovableForSpawn;
		}
		if (this._model.level.checkForRemovable && this.counterForRemo == 0)
		{
			if (this.NumberOfAvailablePositionOnMap() == 0)
			{
				UI_Manager_script.ins.boardFilled.SetActive(true);
				this.startPlay = false;
				base.Invoke("StateLoose", 3f);
				return;
			}
			base.StartCoroutine(this._map.CreateRandomRemovable());
			this.counterForRemo = this._model.level.numberForRemovableForSpawn;
		}
		if (this._model.level.checkForGrowingObj && this.counterForGrowingObj == 0)
		{
			if (this.NumberOfAvailablePositionOnMap() == 0)
			{
				UI_Manager_script.ins.boardFilled.SetActive(true);
				this.startPlay = false;
				base.Invoke("StateLoose", 3f);
				return;
			}
			this._map.CreateRandomGrowingObject();
			this.counterForGrowingObj = this._model.level.numberForGrowingObjForSpawn;
		}
		if (this._model.level.checkForSlime && this.counterForSlime == 0)
		{
			if (this.NumberOfAvailablePositionOnMap() == 0)
			{
				UI_Manager_script.ins.boardFilled.SetActive(true);
				this.startPlay = false;
				base.Invoke("StateLoose", 3f);
				return;
			}
			this._map.CreateRandomSlime();
			this.counterForSlime = this._model.level.numberForSlimeForSpawn;
		}
		if (skipPutting)
		{
			skipPutting = false;
			this.StateChosing();
			return;
		}
		if (this.NumberOfAvailablePositionOnMap() == 0)
		{
			UI_Manager_script.ins.boardFilled.SetActive(true);
			this.startPlay = false;
			base.Invoke("StateLoose", 3f);
			return;
		}
		// Free cells are those whose map slot is null. Random.Range with ints excludes its upper
		// bound, so the index falls inside the list.
		List<MathTools.IntVector2> freeCells = new List<MathTools.IntVector2>();
		for (int i = 0; i < this._model.level.levelWidth; i++)
		{
			for (int j = 0; j < this._model.level.levelHeight; j++)
			{
				if (this._model._map[i, j] == null)
				{
					freeCells.Add(new MathTools.IntVector2(i, j));
				}
			}
		}
		int index = UnityEngine.Random.Range(0, freeCells.Count);
		int attempts = 0;
		// With nonAdjacentSpawn, the cell is re-rolled while CheckAdjacentZoony rejects nextColor.
		// After 10 re-rolls the last pick is used anyway.
		if (this._model.level.nonAdjacentSpawn)
		{
			while (!this._map.CheckAdjacentZoony(freeCells[index].x, freeCells[index].y, this._model.nextColor))
			{
				index = UnityEngine.Random.Range(0, freeCells.Count);
				attempts++;
				if (attempts == 10)
				{
					break;
				}
			}
		}
		// Recorded so StateMatchingAfterPutting can test it. The zoony takes the precomputed
		// nextColor, gets the cell's y as its third argument, and plays "Spawn"; then the
		// following colour is drawn.
		this.newZooniesPosition.Add(freeCells[index]);
		this._model._map[freeCells[index].x, freeCells[index].y] = this._map.CreateZoonyDuringGame(this._map.CellToWorld(freeCells[index], this._model.offset), this._model.nextColor, freeCells[index].y);
		UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("Particals/PFX_Prefab_Spawn_ALK", typeof(GameObject)), this._model._map[freeCells[index].x, freeCells[index].y].transform.position, this._model._map[freeCells[index].x, freeCells[index].y].transform.rotation), 2.5f);
		this._model._map[freeCells[index].x, freeCells[index].y].GetComponent<SkeletonAnimation>().AnimationName = "Spawn";
		this._model.nextColor = this._map.NextThreeColor();
		UnityEngine.Vector3 localScale = this._model._thisClone.transform.localScale;
		// Every placed zoony decrements all four live counters, so the intervals count spawned
		// zoonies and not turns.
		if (count == 1)
		{
			this.counterForImmo--;
			this.counterForRemo--;
			this.counterForGrowingObj--;
			this.counterForSlime--;
			base.StartCoroutine(this.DelayedAction(1.25f, delegate()
			{
				this.StateMatchingAfterPutting();
			}));
			return;
		}
		this.counterForImmo--;
		this.counterForRemo--;
		this.counterForGrowingObj--;
		this.counterForSlime--;
		this.StatePutting(count - 1);
	}

	/// <summary>
	/// Works through newZooniesPosition as a queue: each entry is removed as it is examined, and
	/// i-- keeps the index at 0. A cell emptied by an earlier match is simply dropped. A match
	/// hands off to OnMatched, whose callback re-enters this method to continue with the remaining
	/// entries; once they run out, control goes to StateChosing.
	/// </summary>
	private void StateMatchingAfterPutting()
	{
		this.SetState(LevelController.State.Matching);
		this.indexOfNewTransformForManaMovemen++;
		for (int i = 0; i < this.newZooniesPosition.Count; i++)
		{
			if (this._model._map[this.newZooniesPosition[i].x, this.newZooniesPosition[i].y] == null)
			{
				this.newZooniesPosition.RemoveAt(i);
				i--;
			}
			else
			{
				this._model._selectedZoonyPositionOnMap = this.newZooniesPosition[i];
				this.newZooniesPosition.RemoveAt(i);
				i--;
				if (this._matchingAlgorythm.Match())
				{
					this.OnMatched(new Action(this.StateMatchingAfterPutting), true);
					return;
				}
			}
		}
		this.newZooniesPosition.Clear();
		this.StateChosing();
	}

	/// <summary>
	/// Free cells are counted through _map.FreeCells(); CheckAvailablePositionOnMap is true when
	/// this count is above zero.
	/// </summary>
	public int NumberOfAvailablePositionOnMap()
	{
		return this._map.FreeCells().Count;
	}

	public bool CheckAvailablePositionOnMap()
	{
		return this.NumberOfAvailablePositionOnMap() > 0;
	}

	/// <summary>
	/// Only records the state; there are no side effects or transition checks.
	/// </summary>
	private void SetState(LevelController.State newState)
	{
		this._state = newState;
	}

	/// <summary>
	/// Cleans up and hides both panels before loading "_MainMap". Unity applies LoadScene on the
	/// next frame, so _onWinAction runs while this scene is still loaded.
	/// </summary>
	public void OnWinButton()
	{
		Debug.Log("LevelController : OnWinButton");
		this.CleanLevel();
		this.winPanel.SetActive(false);
		this.loosePanel.SetActive(false);
		SceneManager.LoadScene("_MainMap");
		if (this._onWinAction != null)
		{
			this._onWinAction();
		}
	}

	/// <summary>
	/// Does the same cleanup as the win button but loads no scene and runs no callback.
	/// </summary>
	public void OnLooseButton()
	{
		Debug.Log("LevelController : OnLooseButton");
		this.CleanLevel();
		this.winPanel.SetActive(false);
		this.loosePanel.SetActive(false);
	}

	/// <summary>
	/// Delegates directly to QuestsManager.ins.CheckQuest.
	/// </summary>
	public bool CheckTypeOfQuest()
	{
		return QuestsManager.ins.CheckQuest();
	}
}
