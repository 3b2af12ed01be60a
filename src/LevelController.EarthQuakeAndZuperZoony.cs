/*
 * Runs the six coloured power helpers of the level. SetActionState opens a power when its meter is
 * full, or closes it when that colour's helper is already shown. InstantiateZuperZoony then spawns
 * the helper, while HilightZuperZoony and EnableAnimationForUIWhenUsingZZ swap the button
 * highlights and slide the UI panels. The shared state is _actionState, the helper
 * currentZuperZoony and its SkeletonAnimation currentZuperZoonySA; several coroutines null-check
 * the helper because it can be destroyed during their waits. The brown power is carried out by
 * EarthQuake, which reshuffles every zoony, resets the brown meter and hands the helper to
 * DestroyZuperZoony. That method, or SetActionStateToDefault, brings _actionState back to
 * Matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

using Firebase;
using Firebase.Analytics;

public partial class LevelController : MonoBehaviour
{    
    #region EarthQuake

    /// <summary>
    /// Coroutine for the brown power. The zoonies shake for one second, the helper plays its
    /// release animation, and after 0.3 seconds more the sound and camera shake start. Then every
    /// zoony is removed and re-created at random free cells, the brown meter is reset, the helper
    /// is closed, and StateMatchingOnStart runs half a second later.
    /// </summary>
    public IEnumerator EarthQuake()
    {
        // Cleared at once. SetActionState's brown case also clears it rather than starting
        // SetSpecialZoonyTrue.
        _model._specialZoony = false;
        GAManager.ins.ZuperUsed("Brown", MapController.mapNumber, MapController.levelNumberVase);
        // Counts one use against the level's special-move limit; CheckCountOfSpecialMove decides
        // whether the launcher display is updated.
        CheckCountOfSpecialMove();

        StartEarthQuakeAnimationForAllZoonies();

        // The one-second wait lets the shake play before the zoonies are replaced. The helper can
        // be closed during it, hence the null checks that follow.
        yield return new WaitForSeconds(1f);

        if(currentZuperZoony != null)
        {
            // SetAnimation replaces whatever plays on track 0, so the looping Idle02 queued at
            // spawn is cut off rather than finished.
            currentZuperZoonySA.state.SetAnimation(0, "ZuperRelease", false);
        }
        yield return new WaitForSeconds(0.3f);

        // The sound plays only when GetSound is false and, as for the release animation above,
        // only while the helper is still there: a second press may have closed it during the waits.
        if (currentZuperZoony != null && !SoundManager.ins.GetSound)
        {
            currentZuperZoony.GetComponent<ZuperAudioSourceManager>().zuperAudio.PlayOneShot(SoundManager.ins.brownZuper);
        }

        //Make camera move
        if (sizeOfCamera == 1)
        { 
            // Each camera size has its own shake trigger. Size 4 only logs, and any other size
            // does nothing, so the camera stays still.
            cameraObj.GetComponent<Animator>().SetTrigger("EarthQuake_1");
        }
        else if (sizeOfCamera == 2)
        {
            cameraObj.GetComponent<Animator>().SetTrigger("EarthQuake_2");
        }
        else if (sizeOfCamera == 3)
        {
            cameraObj.GetComponent<Animator>().SetTrigger("EarthQuake_3");
        }
        else if(sizeOfCamera == 4)
        {
            Debug.Log("EarthQuake_4");
        }

        // The board is rebuilt in three passes: gather and remove every zoony, list the empty
        // cells, then refill. All zoonies must be gone before the empty-cell pass so that their
        // own cells count as candidates.
        int countOfCurrentZoonies = 0;
        List<MathTools.IntVector2> freeCells = new List<MathTools.IntVector2>();
        List<char> colors = new List<char>();
        // Only objects whose name contains Zoony are moved. Any other object stays where it is,
        // and its cell is never offered as free.
        for (int x = 0; x < _model.level.levelWidth; x++)
        {
            for (int y = 0; y < _model.level.levelHeight; y++)
            {
                //To get colors and count
                if (_model._map[x, y] != null && _model._map[x, y].name.Contains("Zoony"))
                {
                    countOfCurrentZoonies++;
                    // The colour key is the last character of the initial skin name; it is handed
                    // back unchanged to CreateZoonyDuringGame for the new zoony.
                    colors.Add(_model._map[x, y].GetComponent<SkeletonAnimation>().initialSkinName[_model._map[x, y].GetComponent<SkeletonAnimation>().initialSkinName.Length - 1]);
                    // Unity's Destroy takes effect only at the end of the frame, so the cell is
                    // nulled right away for the free-cell pass below.
                    Destroy(_model._map[x, y].gameObject);
                    _model._map[x, y] = null;
                }
            }
        }

        //To get positions
        for (int i = 0; i < _model.level.levelWidth; i++)
        {
            for (int j = 0; j < _model.level.levelHeight; j++)
            {
                if (_model._map[i, j] == null)
                {
                    // Free cells include cells that were empty before the quake. Example: a 4x4
                    // board with 3 zoonies and 13 empty cells gives 16 candidates for 3 zoonies.
                    // Every removed zoony freed one cell, so freeCells never runs short in the
                    // refill loop.
                    freeCells.Add(new MathTools.IntVector2(i, j));
                }
            }
        }

        //Spown new Zooniess
        for (int i = 0; i < countOfCurrentZoonies; i++)
        {
            // The integer overload of Random.Range excludes its upper bound, so both indices
            // always fall inside their lists while these are non-empty.
            int randomPositionIndex = UnityEngine.Random.Range(0, freeCells.Count);
            int randomColorIndex = UnityEngine.Random.Range(0, colors.Count);
            _model._map[freeCells[randomPositionIndex].x, freeCells[randomPositionIndex].y] = _map.CreateZoonyDuringGame(_map.CellToWorld(freeCells[randomPositionIndex], _model.offset), colors[randomColorIndex], freeCells[randomPositionIndex].y);

            // Both picks are removed, so positions and colours are drawn without replacement and
            // the new board holds the same colour mix. Example: colours [A, B, A] give two A
            // zoonies and one B at three fresh random cells.
            freeCells.RemoveAt(randomPositionIndex);
            colors.RemoveAt(randomColorIndex);
        }

        // The meter and button must be reset before DestroyZuperZoony runs. That coroutine later
        // switches _actionState back to Matching, and TurnOffZuperzuperContainer picks its colour
        // from _actionState. A helper closed during the waits is gone and its close sets the state
        // back itself, so DestroyZuperZoony, which reads the helper's name, is left out.
        TurnOffZuperzuperContainer();
        if (currentZuperZoony != null)
            StartCoroutine(DestroyZuperZoony());

        //For matching
        StartCoroutine(DelayedAction(0.5f, delegate
        {
            // StateMatchingOnStart runs half a second after the refill, whether or not
            // DestroyZuperZoony has closed the helper by then.
            StateMatchingOnStart();
        }));
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Every zoony, sleeping ones too, shakes until the quake replaces it.
    /// </summary>
    private void StartEarthQuakeAnimationForAllZoonies()
    {
        PlayAnimationForAllZoonies("earthquake", true, true);
    }

    /// <summary>
    /// Resets only the meter, filled flag, container animator and button of the colour matching the
    /// current _actionState; Matching or any other state changes nothing. On each button, child 1
    /// is hidden and child 4 shown, so the child order under every button must stay fixed.
    /// </summary>
    private void TurnOffZuperzuperContainer()
    {
        switch(_actionState)
        {
            case ActionState.EarthQuake:
                {
                    brownMeter.fillAmount = 0;
                    isBrownFilled = false;
                    zuperContainerBrown.GetComponent<Animator>().SetBool("value", false);
                    brownZuperButton.interactable = false;
                    brownZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    brownZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
            case ActionState.Multicolor:
                {
                    isWhiteFilled = false;
                    whiteMeter.fillAmount = 0;
                    zuperContainerWhite.GetComponent<Animator>().SetBool("value", false);
                    whiteZuperButton.interactable = false;
                    whiteZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    whiteZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
            case ActionState.RemoveColumn:
                {
                    isBlueFilled = false;
                    blueMeter.fillAmount = 0;
                    zuperContainerBlue.GetComponent<Animator>().SetBool("value", false);
      
                    blueZuperButton.interactable = false;
                    blueZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    blueZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
            case ActionState.RemoveDiagonal:
                {
                    greenMeter.fillAmount = 0;
                    isGreenFilled = false;
                    zuperContainerGreen.GetComponent<Animator>().SetBool("value", false);

                    greenZuperButton.interactable = false;
                    greenZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    greenZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
            case ActionState.RemoveRow:
                {

                    redMeter.fillAmount = 0;
                    isRedFilled = false;
                    zuperContainerRed.GetComponent<Animator>().SetBool("value", false);

                    redZuperButton.interactable = false;
                    redZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    redZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
            case ActionState.WakeUpSleeping:
                {
                    purpleMeter.fillAmount = 0;
                    isPurpleFilled = false;
                    zuperContainerPurple.GetComponent<Animator>().SetBool("value", false);

                    purpleZuperButton.interactable = false;
                    purpleZuperButton.transform.GetChild(1).gameObject.SetActive(false);
                    purpleZuperButton.transform.GetChild(4).gameObject.SetActive(true);

                    break;
                }
        }
    }

    /// <summary>
    /// Turns every highlight and every button's child 2 animator off first, then lights only the
    /// colour matching _actionState, so at most one colour is highlighted. In Matching none stays
    /// lit, and every button animator replays Refresh.
    /// </summary>
    private void HilightZuperZoony()
    {
        Debug.Log("HilightZuperZoony");
        hilightGreen.SetActive(false);
        hilightRed.SetActive(false);
        hilightPurple.SetActive(false);
        hilightBlue.SetActive(false);
        hilightWhite.SetActive(false);
        hilightBrown.SetActive(false);

        brownZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);
        whiteZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);
        blueZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);
        greenZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);
        redZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);
        purpleZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 0);

        switch (_actionState)
        {
            case ActionState.Matching:
                {
                    
                    Debug.Log("case ActionState.Matching");
                    greenZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");
                    redZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");
                    purpleZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");
                    blueZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");
                    whiteZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");
                    brownZuperButton.transform.GetChild(2).GetComponent<Animator>().Play("Refresh");

                    break;
                }
            case ActionState.EarthQuake:
                {
                    hilightBrown.SetActive(true);
                    brownZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    break;
                }
            case ActionState.Multicolor:
                {
                    hilightWhite.SetActive(true);
                    whiteZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    break;
                }
                
            case ActionState.RemoveColumn:
                {
                    hilightBlue.SetActive(true);
                    blueZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    break;
                }
            case ActionState.RemoveDiagonal:
                {
                    hilightGreen.SetActive(true);
                    greenZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    break;
                }
            case ActionState.RemoveRow:
                {
                    redZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    hilightRed.SetActive(true);
                    break;
                }
            case ActionState.WakeUpSleeping:
                {
                    hilightPurple.SetActive(true);
                    purpleZuperButton.transform.GetChild(2).GetComponent<Animator>().SetInteger("actionState", 1);
                    break;
                }
        }

    }
   
    /// <summary>
    /// Handler for the power buttons. Codes are 1 red, 2 blue, 3 green, 4 white, 5 brown and 6
    /// purple; these match the meter each case checks and the codes DestroyZuperZoony assigns. A
    /// press with its meter below full stops after clearing the drag path, and a press on the
    /// colour whose helper is open closes that helper. Otherwise the code goes into powerName and,
    /// unless the quest's special-move count is -1, is cast to ActionState to open the helper.
    /// </summary>
    public void SetActionState(int newState)
    {
        // The dragged path is cleared and its highlight objects destroyed on every call, before
        // any meter check, so even a refused press drops a path in progress.
        _model._pathDraggedPostions.Clear();
        if (_model._highlightedPathDragged.Count > 0)
        {
            for (int i = 0; i < _model._highlightedPathDragged.Count; i++)
            {
                Destroy(_model._highlightedPathDragged[i]);
            }
        }
        _model._highlightedPathDragged.Clear();

        switch (newState)
        {
            case 1:
                {
                    if (redMeter.fillAmount < 1)
                        return;
                    // A second press on the same colour toggles its helper off. A helper of a
                    // different colour is left open here for InstantiateZuperZoony to replace.
                    if (DisableCurrentZuperZoony("Red"))
                        return;
                    // The flag turns on only after SetSpecialZoonyTrue's 0.5-second wait.
                    StartCoroutine(SetSpecialZoonyTrue(true));
                    break;
                }
            case 2://Destroy column
                {
                    if (blueMeter.fillAmount < 1)
                        return;
                    if (DisableCurrentZuperZoony("Blue"))
                        return;
                    StartCoroutine(SetSpecialZoonyTrue(true));
                    break;
                }
            case 3://Destroy diagonal
                {
                    if (greenMeter.fillAmount < 1)
                        return;
                    if (DisableCurrentZuperZoony("Green"))
                        return;
                    StartCoroutine(SetSpecialZoonyTrue(true));
                    break;
                }
            case 4://Multicolor
                {
                    if (whiteMeter.fillAmount < 1)
                        return;
                    if (DisableCurrentZuperZoony("White"))
                        return;
                    StartCoroutine(SetSpecialZoonyTrue(true));
                    break;
                }
            case 5://EarthQuake
                {
                    if (brownMeter.fillAmount < 1)
                        return;
                    if (DisableCurrentZuperZoony("Brown"))
                        return;
                    // Brown clears the flag at once instead of setting it later.
                    _model._specialZoony = false;
                    break;
                }
            case 6://Hypnotized
                {
                    if (purpleMeter.fillAmount < 1)
                        return;
                    if (DisableCurrentZuperZoony("Purple"))
                        return;
                    StartCoroutine(SetSpecialZoonyTrue(true));
                    currentSleepingObjects = GameObject.FindGameObjectsWithTag("SleepingZoony");
                    // Caps the sleeping count at purpleZuper: 5 tagged sleepers with purpleZuper 3
                    // give 3, and 2 sleepers give 2.
                    if (currentSleepingObjects.Length < playerInfo.info.zzLevelData.purpleZuper)
                    {
                        countOfCurrentSleepingZoonies = currentSleepingObjects.Length;
                    }
                    else
                        countOfCurrentSleepingZoonies = playerInfo.info.zzLevelData.purpleZuper;

                    // Only the count is kept; the array of found objects is dropped.
                    currentSleepingObjects = null;
                    break;
                }
        }
        // powerName is recorded even on the -1 branch below. DestroyZuperZoony compares it with
        // the code of the helper it is closing.
        powerName = newState;

        // A special-move count of -1 opens no power: countOfUseSM is set to -2, play stops and
        // StateLoose runs after one second. Meters and any open helper are left as they are.
        if(QuestsManager.ins._countOfSpecialZuper == -1)
        {
            countOfUseSM = -2;
            Debug.Log("Dont use Special Moves");
            startPlay = false;
            Invoke("StateLoose", 1f);
        }
        else
        {
            SoundManager.ins.PlayOpenUI();
            // Positions, selections and particles left from an earlier power are cleared before
            // the new state takes over.
            allPositionsAvailable.Clear();
            allPositionsSelected.Clear();
            allParticals.Clear();
            multicolorPos.Clear();
            // The code is cast directly, so its enum value is what picks the prefab in
            // InstantiateZuperZoony, the highlight in HilightZuperZoony and the meter in
            // TurnOffZuperzuperContainer.
            _actionState = (ActionState)newState;
            _model._zzHelperZoony.SetActive(true);

            //hiden action
            ZZHelperZoonyAnimation.ins.StartAnimation(newState);

            HilightZuperZoony();
            EnableAnimationForUIWhenUsingZZ();
            // The helper appears after InstantiateZuperZoony's 0.3-second delay, and that
            // coroutine reads _actionState at that point, not now.
            StartCoroutine(InstantiateZuperZoony());

            // A selected zoony is dropped unless a move is under way.
            if (_state != State.Moving)
            {
                _model._selectedZoony = null;
                _model._selectedZoonyScript = null;
            }
        }
    }

    /// <summary>
    /// Returns true only when a helper exists and its clone name matches color. In that case it
    /// starts the slide-out, plays the close sound and schedules SetActionStateToDefault. A helper
    /// of another colour, or no helper, returns false and changes nothing.
    /// </summary>
    private bool DisableCurrentZuperZoony(string color)
    {
        bool returnBool = false;
        if (currentZuperZoony == null)
            return false;
        switch (currentZuperZoony.name)
        {
            case "ZZ_Green(Clone)":
                {
                    if (color == "Green")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;

                }
            case "ZZ_Red(Clone)":
                {
                    if (color == "Red")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;
                }
            case "ZZ_Purple(Clone)":
                {
                    if (color == "Purple")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;
                }
            case "ZZ_Blue(Clone)":
                {
                    if (color == "Blue")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;
                }
            case "ZZ_White(Clone)":
                {
                    if (color == "White")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;
                }
            case "ZZ_Brown(Clone)":
                {
                    if (color == "Brown")
                    {
                        DestroyCurrenZuperZoony();
                        returnBool = true;
                    }
                    break;
                }
        }
        if(returnBool == true)
        {
            // The 0.5-second Invoke delay outlasts the 0.3-second Destroy. By then
            // currentZuperZoony compares equal to null, so SetActionStateToDefault returns the
            // state to Matching.
            SoundManager.ins.PlayCloseUI();
            // As a tap outside the board does: the power state resets once the helper is gone.
            Invoke("SetActionStateToDefault", 0.5f);
        }
        return returnBool;
    }

    /// <summary>
    /// Counts only when the quest sets a positive limit. countOfUseSM always drops by one, but the
    /// launcher display is refreshed only if the count was positive before: 2 becomes 1 and shows
    /// 1, while 0 becomes -1 with no update.
    /// </summary>
    private void CheckCountOfSpecialMove()
    {
        if (QuestsManager.ins._countOfSpecialZuper > 0)
        {
            if (countOfUseSM <= 0)
            {
                countOfUseSM--;
            }
            else
            {
               
                countOfUseSM--;
                LevelLauncher.ins.UpdateSpecialMove(countOfUseSM, QuestsManager.ins._countOfSpecialZuper);

            }
        }
    }

    //Animation
    private void DestroyCurrenZuperZoony()
    {
        // Ends the helper animation for the current state's code, while _actionState still holds
        // the power being closed.
        ZZHelperZoonyAnimation.ins.EndAnimation((int)_actionState);
        _model._specialZoony = false;
        // Looping is switched off so SlideOut plays once. The object is removed 0.3 seconds later,
        // after which the field compares equal to null.
        currentZuperZoonySA.loop = false;
        currentZuperZoonySA.AnimationName = "SlideOut";

        ////Time delay - 0.3
        Destroy(currentZuperZoony, 0.3f);
    }

    /// <summary>
    /// Returns to Matching only once the helper is gone. While one still exists, the state is kept
    /// and the highlight and panels are simply refreshed for it.
    /// </summary>
    public void SetActionStateToDefault()
    {
        if (currentZuperZoony == null)
        {
            ZZHelperZoonyAnimation.ins.isEnable = false;
            _actionState = ActionState.Matching;
        }
        HilightZuperZoony();
       
        EnableAnimationForUIWhenUsingZZ();
    }

    /// <summary>
    /// Matching slides the panels back in and, half a second later, may shift the next-zoony panel;
    /// any power state slides them out.
    /// </summary>
    private void EnableAnimationForUIWhenUsingZZ()
    {
        if (_actionState == ActionState.Matching)
        {

            scorePanel.GetComponent<Animator>().Play("LevelUI_Score_Right");
            powerPanel.GetComponent<Animator>().Play("LevelUI_Scale_In");
            nextZooniesPanel.GetComponent<Animator>().Play("LevelUI_Scale_In");

            Invoke("EnableAnimationForUIWhenUsingZZ2", 0.5f);
        }
        else
        {
            powerPanel.GetComponent<Animator>().Play("LevelUI_Scale_Out");
            nextZooniesPanel.GetComponent<Animator>().Play("LevelUI_Scale_Out");
            scorePanel.GetComponent<Animator>().Play("LevelUI_Score_Left");
        }
    }
    private void EnableAnimationForUIWhenUsingZZ2()
    {
        // The shift happens only when there are two or more sets.
        if (_model._sets >= 2)
        {
            nextZooniesPanel.GetComponent<Animator>().Play("LevelUI_MoveNextZoonyToLeftTest");
        }
    }
    /// <summary>
    /// Sets the flag after 0.5 seconds, whatever happened to the helper in between.
    /// </summary>
    IEnumerator SetSpecialZoonyTrue(bool value)
    {
        yield return new WaitForSeconds(0.5f);
        _model._specialZoony = value;
    }

    /// <summary>
    /// Spawns the helper prefab for the colour of _actionState, read after a 0.3-second wait;
    /// Matching spawns nothing. With no helper open, a new one is created. If one is open, the old
    /// one slides out and is destroyed 0.3 seconds later while the new one is created at once, so
    /// the two overlap briefly. After a further 0.3 seconds, a helper that was not closed meanwhile
    /// queues Idle01 once and then loops Idle02.
    /// </summary>
    public IEnumerator InstantiateZuperZoony()
    {
        yield return new WaitForSeconds(0.3f);
        switch (_actionState)
        {
            case ActionState.EarthQuake:
                {
                    // oneTabForEarth is set on a first spawn and when a helper of another
                    // colour is replaced.
                    oneTabForEarth = true;
                    if (currentZuperZoony == null)
                    {
                        // The clone's name, such as ZZ_Brown(Clone), is what
                        // DisableCurrentZuperZoony and DestroyZuperZoony switch on, so prefab
                        // names and those cases must agree.
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Brown", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        // Unity's overloaded null check is true once the helper has been destroyed
                        // during the wait, so no animation is queued on a removed object.
                        if (currentZuperZoony != null)
                        {
                            // AddAnimation with delay 0 queues after the current entry, so Idle02
                            // starts looping when Idle01 ends.
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        // Destroy receives the old object itself, so reassigning the field on the
                        // next line neither cancels the destroy nor redirects it to the new
                        // helper.
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Brown", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;

                }
            case ActionState.Multicolor:
                {
                    if (currentZuperZoony == null)
                    {
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_White", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_White", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;
                }

            case ActionState.RemoveColumn:
                {
                    if (currentZuperZoony == null)
                    {
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Blue", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        // For a first blue helper, no wait precedes this check, so the idle
                        // animations are queued straight after spawning.
                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Blue", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;
                }
            case ActionState.RemoveDiagonal:
                {
                    if (currentZuperZoony == null)
                    {
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Green", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Green", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;
                }
            case ActionState.RemoveRow:
                {
                    if (currentZuperZoony == null)
                    {
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Red", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Red", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();

                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;
                }
            case ActionState.WakeUpSleeping:
                {
                    if (currentZuperZoony == null)
                    {
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Purple", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    else
                    {
                        currentZuperZoonySA.AnimationName = "SlideOut";
                        Destroy(currentZuperZoony, 0.3f);
                        currentZuperZoony = (GameObject)Instantiate(Resources.Load("Prefabs/ZZ_Purple", typeof(GameObject)));

                        currentZuperZoonySA = currentZuperZoony.GetComponent<SkeletonAnimation>();
                        ChangePositionForZuper();

                        yield return new WaitForSeconds(0.3f);

                        if (currentZuperZoony != null)
                        {
                            currentZuperZoonySA.state.AddAnimation(0, "Idle01", false, 0);
                            currentZuperZoonySA.state.AddAnimation(0, "Idle02", true, 0);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Moves the new helper down by 1 unit when the camera's local y is -0.55, and by 1.5 when it
    /// is -0.35. The comparison is exact, so any other y leaves the prefab's own position.
    /// </summary>
    private void ChangePositionForZuper()
    {
        if(cameraObj.transform.localPosition.y == -0.55f)
        {
            if(currentZuperZoony != null)
                currentZuperZoony.transform.localPosition = new Vector3(currentZuperZoony.transform.localPosition.x, currentZuperZoony.transform.localPosition.y - 1, currentZuperZoony.transform.localPosition.z);

        }else if(cameraObj.transform.localPosition.y == -0.35f)
        {
            if (currentZuperZoony != null)
                currentZuperZoony.transform.localPosition = new Vector3(currentZuperZoony.transform.localPosition.x, currentZuperZoony.transform.localPosition.y - 1.5f, currentZuperZoony.transform.localPosition.z);

        }
    }

    /// <summary>
    /// Reads the helper's name to pick a wait and a power code: brown 1 s, red 1.5 s, green and
    /// purple 2 s, blue and white 2.3 s. The helper closes only if powerName still equals that
    /// code. Example: after a quake the brown code 5 waits one second; if red was pressed
    /// meanwhile, powerName is 1 and the red helper stays open. The caller must pass a live helper,
    /// since its name is read at once. An unmatched name gives a zero wait and keeps the previous
    /// currentPowerName.
    /// </summary>
    public IEnumerator DestroyZuperZoony()
    {
        float time = 0;
        switch (currentZuperZoony.name)
        {
            case "ZZ_Green(Clone)":
                {
                    time = 2f;
                    currentPowerName = 3;
                    break;

                }
            case "ZZ_Red(Clone)":
                {
                    time = 1.5f;
                    currentPowerName = 1;
                    break;
                }
            case "ZZ_Purple(Clone)":
                {
                    time = 2f;
                    currentPowerName = 6;
                    break;
                }
            case "ZZ_Blue(Clone)":
                {
                    time = 2.3f;
                    currentPowerName = 2;
                    break;
                }
            case "ZZ_White(Clone)":
                {
                    time = 2.3f;
                    currentPowerName = 4;
                    break;
                }
            case "ZZ_Brown(Clone)":
                {
                    time = 1f;
                    currentPowerName = 5;
                    break;
                }
        }
        yield return new WaitForSeconds(time);
        if(powerName == currentPowerName)
        {
            
            // The helper may already have been closed by a second press during the wait.
            if(currentZuperZoony != null)
            {
                currentZuperZoonySA.loop = false;
                currentZuperZoonySA.AnimationName = "SlideOut";
                ZZHelperZoonyAnimation.ins.EndAnimation((int)_actionState);
                ////Time delay - 0.3
                Destroy(currentZuperZoony, 0.3f);
            }
            
            yield return new WaitForSeconds(0.5f);
            // Matching returns 0.5 seconds after the slide-out starts, once the 0.3-second destroy
            // has run; the panels slide back 1.5 seconds after that.
            _actionState = ActionState.Matching;
            HilightZuperZoony();
            
            yield return new WaitForSeconds(1.5f);
            EnableAnimationForUIWhenUsingZZ();
        }   
        
    }
    #endregion

}
