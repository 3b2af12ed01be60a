/*
 * Turns a finished match into mana feedback and combo scoring. For each match it spawns a
 * short-lived "target" object near the middle of the matched tiles and a particle on every tile,
 * toggles the mana animator, and drives the black/white canvas fades, combo text and long-match
 * animations. CalculateComboForSP runs per match: it adds base mana from a size table and, from
 * the second set on, recomputes the combo bonus in _model. CalculateCombo then pays that bonus
 * out, starts the combo particle coroutine and resets the shared counters. Many delayed steps are
 * scheduled with Invoke by method-name string, so renaming those methods breaks the calls without
 * any compile error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static MathTools;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public partial class LevelController : MonoBehaviour
{
    /***
    * ประกาศ method InstantiateManaParticles()
    */
    public void InstantiateManaParticles(int type)
    {
        // Both timers are started before the switch, so they fire two seconds later even when type
        // matches no case.
        Invoke("PlysJarSound", 2f);

        Invoke("PlayGMManaAnimation", 2f);
        
        int xPosition = 0;
        int newTransformX = 0;

        int yPosition = 0;
        int newTransformY = 0;
        
        // Stays 0 if no position matches the chosen coordinate, so the target then anchors on the
        // first matched tile.
        int indexOfNewTransform = 0;
        // Types 0, 2 and 3 anchor on the middle x column of the match and differ only in the
        // offset added. Type 1 anchors on the highest row.
        switch (type)
        {
            case 0:
                // The index found in allMatchedPositions is reused to index allMatchedList, so
                // both lists must hold the same tiles in the same order. With no matched positions
                // the array is empty, and reading index -1 below throws.
                var xAxis = new int[_matchingAlgorythm.allMatchedPositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = _matchingAlgorythm.allMatchedPositions[i].x;
                }
        
                // Sorting puts the middle value at the centre of the array, which is the value the
                // median pick below reads.
                System.Array.Sort(xAxis);
        
                // For an even count the lower of the two middle values is taken. For example, x
                // values 3,1,4,2 sort to 1,2,3,4, and index 4/2-1 = 1 gives x = 2.
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    // Several tiles can share the chosen x. The first one in list order becomes
                    // the anchor.
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    // For an odd count the exact middle is used: sorted 1,2,3 gives index 1 and x
                    // = 2.
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                GameObject newTrans;
                // With an odd count the anchor tile is the centre, so the target sits one unit
                // above it. With an even count the centre lies between two columns, so the target
                // is also shifted half a unit right.
                if (xAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x + 0.5f, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }

                    // The name takes the counter's current value. Only
                    // InstantiateManaParticlesForZZ advances the counter.
                    newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                    newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    // The prefab is loaded from Resources on each pass of the loop. Every copy is
                    // scheduled for destruction after timeToDestroyManaParticle seconds.
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                                       
                }

                // The target object is removed after timeToDestroyManaPos seconds.
                Destroy(newTrans, timeToDestroyManaPos);
                break;
            case 1:
                // Vertical case: the target goes above the topmost matched row instead of a
                // median.
                var yAxis = new int[_matchingAlgorythm.allMatchedPositions.Count];
                for (int i = 0; i < yAxis.Length; i++)
                {
                    yAxis[i] = _matchingAlgorythm.allMatchedPositions[i].y;
                }
        
                System.Array.Sort(yAxis);
                
                // The last element of the ascending array is the largest y. For example, y values
                // 2,5,3 give 5.
                newTransformY = yAxis.Length - 1;
                yPosition = yAxis[newTransformY];

                for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                {
                    if (_matchingAlgorythm.allMatchedPositions[i].y == yPosition)
                    {
                        indexOfNewTransform = i;
                        break;
                    }
                }


                newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                    
                }

                // This case uses a fixed 10 seconds rather than timeToDestroyManaPos.
                Destroy(newTrans, 10f);
                break;
            case 2:
                // Same median-x anchor as type 0. Here the target is placed one unit to the left.
                xAxis = new int[_matchingAlgorythm.allMatchedPositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = _matchingAlgorythm.allMatchedPositions[i].x;
                }
        
                System.Array.Sort(xAxis);
        
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                // Odd count: one left and one up. Even count: one left and one and a half up.
                if (xAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x - 1f, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x - 1f, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1.5f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }

                    newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                    newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                                       
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            case 3:
                // Same median-x anchor. Here the target is placed to the right.
                xAxis = new int[_matchingAlgorythm.allMatchedPositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = _matchingAlgorythm.allMatchedPositions[i].x;
                }
        
                System.Array.Sort(xAxis);
        
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < _matchingAlgorythm.allMatchedPositions.Count; i++)
                    {
                        if (_matchingAlgorythm.allMatchedPositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                // Odd count: one right and one up. Even count: one and a half right and half up.
                if (xAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x+1f, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 1f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, new Vector2(_matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.x + 1.5f, _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.position.y + 0.5f), _matchingAlgorythm.allMatchedList[indexOfNewTransform].transform.rotation);
                }

                    newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                    newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                    
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            // No object is spawned here, but the jar sound and animation Invokes are already
            // scheduled.
            default:
                break;
        }
    }

    /// <summary>
    /// Lazily caches the Animator on GMMana's first child, clears its Idle flag and shows the
    /// second child. This relies on GMMana keeping that child order.
    /// </summary>
    public void PlayGMManaAnimation()
    {
        // The flag is set before any work, so readers see the animation as playing from this call
        // on.
        isGMManaAnimationPlayed = true;
        if (GMManaAnimator == null)
        {
            GMManaAnimator = GMMana.transform.GetChild(0).GetComponent<Animator>();
        }
        GMManaAnimator.SetBool("Idle", false);
        GMMana.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirror of PlayGMManaAnimation: restores Idle, hides the second child and clears the flag
    /// last.
    /// </summary>
    public void TurnOffGMManaAnimation()
    {
        if (GMManaAnimator == null)
        {
            GMManaAnimator = GMMana.transform.GetChild(0).GetComponent<Animator>();
        }
        GMManaAnimator.SetBool("Idle", true); 
        GMMana.transform.GetChild(1).gameObject.SetActive(false);
        isGMManaAnimationPlayed = false;
    }

    /***
    * ประกาศ method CheckTilePositionForManaParticles()
    */
    private void CheckTilePositionForManaParticles(List<IntVector2> allTilePos)
    {
        // allTilePositions is rebuilt from scratch on each call. InstantiateManaParticlesForZZ
        // reads the result.
        allTilePositions.Clear();
        // Slot 0 holds the first index whose cell contains a Zoony and slot 1 the last one. -1
        // means not found.
        int[] indexOfFirstAndLastPlayableTile = {-1,-1};
        for (int i = 0; i < allTilePos.Count; i++)
        {
            // A cell counts if any of the three layers (main map, growing objects, slime) holds an
            // object whose name contains "Zoony". Each null check guards the name read on that
            // same layer.
            if ((_model._map[allTilePos[i].x,allTilePos[i].y] != null && _model._map[allTilePos[i].x,allTilePos[i].y].name.Contains("Zoony")) || (_model._mapOfGrowingObjects[allTilePos[i].x,allTilePos[i].y] != null && _model._mapOfGrowingObjects[allTilePos[i].x,allTilePos[i].y].name.Contains("Zoony")) || (_model._mapOfSlime[allTilePos[i].x,allTilePos[i].y] != null&& _model._mapOfSlime[allTilePos[i].x,allTilePos[i].y].name.Contains("Zoony")))
            {
                if (indexOfFirstAndLastPlayableTile[0] == -1)
                {
                    indexOfFirstAndLastPlayableTile[0] = i;
                }
                else
                {
                    // Overwritten on every later hit, so it ends as the last matching index, not
                    // the second.
                    indexOfFirstAndLastPlayableTile[1] = i;
                }
            }
        }

        // Copies the inclusive span from the first to the last Zoony cell, including non-Zoony
        // cells between them. For example, hits at indices 1 and 4 of six positions copy indices 1
        // to 4. A single hit copies only that cell; no hit leaves the list empty.
        for (int i = 0; i < allTilePos.Count; i++)
        {
            if (indexOfFirstAndLastPlayableTile[0] != -1 && indexOfFirstAndLastPlayableTile[1] != -1)
            {
                if (i >= indexOfFirstAndLastPlayableTile[0] && i <= indexOfFirstAndLastPlayableTile[1])
                {
                    allTilePositions.Add(allTilePos[i]);
                }
            }
            else if (indexOfFirstAndLastPlayableTile[0] != -1)
            {
                if (i == indexOfFirstAndLastPlayableTile[0])
                {
                    allTilePositions.Add(allTilePos[i]);
                }
            }
        }
    }

    /***
    * ประกาศ method InstantiateManaParticlesForZZ()
    * ZZ = Zoony+Zoony
    */
    public void InstantiateManaParticlesForZZ(int type)
    {
        // Only the animation timer is scheduled here; no jar sound Invoke is made.
        Invoke("PlayGMManaAnimation", 2f);

        // Advanced before use, so each call names its target with a new number.
        indexOfNewTransformForManaMovemen++;
        int xPosition = 0;
        int newTransformX = 0;

        int yPosition = 0;
        int newTransformY = 0;
        
        int indexOfNewTransform = 0;
        switch (type)
        {
            case 0:
                // Works on the span chosen by CheckTilePositionForManaParticles. If that list is
                // empty, index -1 is read below and throws.
                var xAxis = new int[allTilePositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = allTilePositions[i].x;
                }
        
                System.Array.Sort(xAxis);
        
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                // Grid cells are turned into world space with _model.offset. The target uses
                // identity rotation instead of copying a tile's rotation.
                Vector3 worldPosTile = _map.CellToWorld(allTilePositions[indexOfNewTransform],_model.offset);
                GameObject newTrans;
                if (xAxis.Length%2 != 0)
                {
                    // Same offsets as type 0 of InstantiateManaParticles: one up, plus half right
                    // for an even count.
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + Vector3.up, Quaternion.identity);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + Vector3.up + (Vector3.right*0.5f), Quaternion.identity);
                }

                newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                newTrans.SetActive(true);

                // The particles still follow _matchingAlgorythm.allMatchedList, not
                // allTilePositions.
                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                                       
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            case 1:
                // Unlike type 1 of InstantiateManaParticles, this case uses the median row rather
                // than the highest one.
                var yAxis = new int[allTilePositions.Count];
                for (int i = 0; i < yAxis.Length; i++)
                {
                    yAxis[i] = allTilePositions[i].y;
                }
        
                System.Array.Sort(yAxis);
        
                if (yAxis.Length%2 == 0)
                {
                    newTransformY = yAxis.Length / 2 - 1;
                    yPosition = yAxis[newTransformY];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].y == yPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformY = yAxis.Length / 2;
                    yPosition = yAxis[newTransformY];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].y == yPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                // parX is a whole-unit horizontal shift based on the anchor's column. For x below
                // 4 it is 4 - x (x = 1 gives 3). Otherwise it is 4 - (x + 1) (x = 4 gives -1, x =
                // 6 gives -3).
                int parX = 0;

                if (allTilePositions[indexOfNewTransform].x < 4)
                {
                    parX = 4 - allTilePositions[indexOfNewTransform].x;
                }
                else
                {
                    parX = 4 - (allTilePositions[indexOfNewTransform].x+1);
                }
                
                worldPosTile = _map.CellToWorld(allTilePositions[indexOfNewTransform],_model.offset);
                // Odd count: shifted sideways only. Even count: also raised half a unit to sit
                // between the two middle rows.
                if (yAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + (Vector3.right * parX), Quaternion.identity);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + (Vector3.up*0.5f) + (Vector3.right * parX), Quaternion.identity);
                }

                newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                    
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            case 2:
                // Median-x anchor with the target placed to the left.
                xAxis = new int[allTilePositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = allTilePositions[i].x;
                }
        
                System.Array.Sort(xAxis);
        
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                worldPosTile = _map.CellToWorld(allTilePositions[indexOfNewTransform],_model.offset);
                
                // Odd count: one up and one left. Even count: one and a half up and one left.
                if (xAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + Vector3.up + Vector3.left, Quaternion.identity);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + (Vector3.up*1.5f) + Vector3.left, Quaternion.identity);
                }

                newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                                       
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            case 3:
                // Median-x anchor with the target placed to the right.
                xAxis = new int[allTilePositions.Count];
                for (int i = 0; i < xAxis.Length; i++)
                {
                    xAxis[i] = allTilePositions[i].x;
                }
        
                System.Array.Sort(xAxis);
        
                if (xAxis.Length%2 == 0)
                {
                    newTransformX = xAxis.Length / 2 - 1;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }
                else
                {
                    newTransformX = xAxis.Length / 2;
                    xPosition = xAxis[newTransformX];
        
                    for (int i = 0; i < allTilePositions.Count; i++)
                    {
                        if (allTilePositions[i].x == xPosition)
                        {
                            indexOfNewTransform = i;
                            break;
                        }
                    }
                }

                worldPosTile = _map.CellToWorld(allTilePositions[indexOfNewTransform],_model.offset);

                // Odd count: one up and one right. Even count: half up and one and a half right.
                if (xAxis.Length%2 != 0)
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile+ Vector3.up + Vector3.right, Quaternion.identity);
                }
                else
                {
                    newTrans = Instantiate(newTransformForManaMovement, worldPosTile + (Vector3.up*0.5f) + (Vector3.right*1.5f), Quaternion.identity);
                }

                
                newTrans.name = "target" + indexOfNewTransformForManaMovemen;
                newTrans.SetActive(true);

                foreach (GameObject tile in _matchingAlgorythm.allMatchedList)
                {
                    Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_work02_ALK", typeof(GameObject)), tile.transform.position,tile.transform.rotation), timeToDestroyManaParticle);                    
                }

                Destroy(newTrans, timeToDestroyManaPos);
                break;
            default:
                break;
        }
    }

    /***
     * ประกาศ method GetAnimationCanvas_FX_Black()
     */
    IEnumerator GetAnimationCanvas_FX_Black(int zooniesCount)
    {
        // Coroutine: sets the ZoonyCount parameter, waits timeForCanvaeFadeOut seconds, then for a
        // nonzero count restarts itself with 0. The 0 pass ends after its wait, so the chain is at
        // most two deep.
        if (!canvasFXBlack.activeInHierarchy)
        {
            canvasFXBlack.SetActive(true);
        }

        // Cancels a pending turn-off so a new positive count is not cut short by an older
        // schedule. The turn-off is rescheduled after the wait.
        if (zooniesCount > 0)
        {
            CancelInvoke("TurnOffGMManaAnimation");
        }
        
        canvasFXBlack.GetComponent<Animator>().SetInteger("ZoonyCount", zooniesCount);
        yield return new WaitForSeconds(timeForCanvaeFadeOut);

        // Any nonzero value, negative included, takes this path. That path resets the parameter to
        // 0 and schedules the turn-off 4.5 seconds later.
        if (zooniesCount != 0)
        {
            StartCoroutine(GetAnimationCanvas_FX_Black(0));
        
            Invoke("TurnOffGMManaAnimation", 4.5f);
        }
    }

    /***
     * ประกาศ method GetAnimationCanvas_FX_White()
     */
    void GetAnimationCanvas_FX_White(int value)
    {
        // Only a positive value activates the canvas. Zero or below just sets the parameter on
        // whatever state the canvas is in.
        if (value > 0)
        {
            canvasFXWhite.SetActive(true);
        }
        canvasFXWhite.GetComponent<Animator>().SetInteger("whiteFade", value);
    }

    /***
     * ประกาศ method GetAnimationComboBurstText()
     */
    void GetAnimationComboBurstText(int numberOfText)
    {
        // The sound plays when GetSound is false.
        if(!SoundManager.ins.GetSound)
        {
            PFX_P_BonusScoreFX_00.GetComponent<AudioSource>().Play();
        }
        // Deactivating and then reactivating the first child makes its content start again even if
        // it was already showing.
        PFX_P_BonusScoreFX_00.transform.GetChild(0).gameObject.SetActive(false);
        PFX_P_BonusScoreFX_00.transform.GetChild(0).gameObject.SetActive(true);

        // Counts 2 to 7 map to txt_FX_01 to txt_FX_06, that is count minus 1. Every count of 8 or
        // more uses txt_FX_07. Counts below 2 set no trigger.
        if (numberOfText == 2)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_01");
        }
        else if (numberOfText == 3)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_02");
        }
        else if (numberOfText == 4)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_03");
        }
        else if (numberOfText == 5)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_04");
        }
        else if (numberOfText == 6)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_05");
        }
        else if (numberOfText == 7)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_06");
        }
        else if (numberOfText >= 8)
        {
            PFX_P_BonusScoreFX_00.transform.GetChild(1).GetComponent<Animator>().SetTrigger("txt_FX_07");
        }
    }

    /***
     * ประกาศ method GetAnimationLongMatchBonus()
     */
    void GetAnimationLongMatchBonus(int zooniesCount)
    {
        // Counts 4 to 9 map to longmatch1 to longmatch6, that is count minus 3. Ten or more use
        // longmatch7. Counts below 4 set no trigger.
        if (zooniesCount == 4)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch1");
        }
        else if (zooniesCount == 5)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch2");
        }
        else if (zooniesCount == 6)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch3");
        }
        else if (zooniesCount == 7)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch4");
        }
        else if (zooniesCount == 8)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch5");
        }
        else if (zooniesCount == 9)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch6");
        }
        else if (zooniesCount >= 10)
        {
            LongMatchBonus.GetComponent<Animator>().SetTrigger("longmatch7");
        }
    }

    /***
    * ประกาศ method CalculateComboEachMatch()
    */
    private void CalculateComboEachMatch()
    {
        // From the second set on, the next-Zoony panel slides left, unless the state is
        // StarPowerRx, and the multiplier display is shown. MoveZoonyNextUIToRight performs the
        // matching slide back.
        if(_model._sets >= 2)
        {
            if (_actionState == ActionState.StarPowerRx)
            {
                
            }
            else
            {
                nextZooniesPanel.GetComponent<Animator>().Play("LevelUI_MoveNextZoonyToLeftTest");
            }
            
            comboMultiplierAnimation.SetActive(true);
        }
        // Sets 2, 3, 4 and 5+ give combo levels 1 to 4 and triggers combo1 to combo4. The bonus
        // formula is the same in every branch.
        if (_model._sets == 2)
        {
            _model._combo = 1;

            // Bonus is the extra over the base mana already collected. For example, 75 base mana
            // with ComboMultiplier 1.5 gives ceil(112.5) = 113, minus 75 = 38.
            _model._sumOfComboMultiplier = Mathf.CeilToInt(_model._countOfManaInEachSet * _model.ComboMultiplier);
            _model._sumOfComboMultiplier -= _model._countOfManaInEachSet;
            comboMultiplierAnimation.GetComponent<Animator>().SetTrigger("combo1");
        }
        else if (_model._sets == 3)
        {
            _model._combo = 2;
            _model._sumOfComboMultiplier = Mathf.CeilToInt(_model._countOfManaInEachSet * _model.ComboMultiplier);
            _model._sumOfComboMultiplier -= _model._countOfManaInEachSet;
            comboMultiplierAnimation.GetComponent<Animator>().SetTrigger("combo2");
        }
        else if (_model._sets == 4)
        {
            _model._combo = 3; 
            _model._sumOfComboMultiplier = Mathf.CeilToInt(_model._countOfManaInEachSet * _model.ComboMultiplier);
            _model._sumOfComboMultiplier -= _model._countOfManaInEachSet;
            comboMultiplierAnimation.GetComponent<Animator>().SetTrigger("combo3");
        }
        else if (_model._sets >= 5)
        {
            _model._combo = 4;
            _model._sumOfComboMultiplier = Mathf.CeilToInt(_model._countOfManaInEachSet * _model.ComboMultiplier);
            _model._sumOfComboMultiplier -= _model._countOfManaInEachSet;
            comboMultiplierAnimation.GetComponent<Animator>().SetTrigger("combo4");
        }

        // With fewer than two sets nothing above recomputes the bonus, so this shows the stored
        // value, which CalculateCombo resets to 0.
        TextContainerObj.transform.GetChild(2).GetComponent<Text>().text = _model._sumOfComboMultiplier.ToString();
    }

    /***
    * ประกาศ method CalculateCombo()
    */
    private void CalculateCombo()
    {
        // Ends a combo chain: pays out the bonus and resets the per-chain counters. A single set
        // gets no bonus and no burst text.
        if(_model._sets > 1)
        {
            GetAnimationComboBurstText(_model._sets);
        }

        if(_model._sets > 1)
        {
            StartCoroutine(InstantiateManaParticles());
            // Only the bonus is added here. The base mana was added per match in
            // CalculateComboForSP, so the total becomes ceil(base × multiplier). In the 75 / 1.5
            // example, 75 + 38 = 113.
            currentMana += _model._sumOfComboMultiplier;
            points = _model._sumOfComboMultiplier;
       
            LevelLauncher.ins.UpdateManaCountText(points);
            SetPoints();
        }
        // The reset must come after the payout, because the payout reads _sumOfComboMultiplier and
        // _sets.
        _model._sets = 0;
        _model._countOfManaInEachSet = 0;
        _model._sumOfComboMultiplier = 0;

        // Pushes the reset set count of 0 to the combo animator before the multiplier display is
        // hidden.
        comboObj.GetComponent<Animator>().SetInteger("sets", _model._sets);
        comboMultiplierAnimation.SetActive(false);
    }

    /***
    * ประกาศ method InstantiateManaParticles()
    */
    IEnumerator InstantiateManaParticles()
    {
        // Invoke delays count from the moment of each call. This gives the animation at 0.85 s and
        // the jar sound at 1 s. After the 0.25 s yield, the panel move lands at 1.5 s and the
        // turn-off at 3.25 s from the start.
        Invoke("PlayGMManaAnimation", .85f);
        Invoke("PlysJarSound", 1f);

        // Restarts the bonus effect's first child, in the same way as in
        // GetAnimationComboBurstText.
        PFX_P_BonusScoreFX_00.transform.GetChild(0).gameObject.SetActive(false);
        PFX_P_BonusScoreFX_00.transform.GetChild(0).gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);
        // The combo particle spawns at comboObj's current position and is removed after 2.5
        // seconds.
        Destroy(Instantiate(Resources.Load("Particals/Particle_manaGain_for_combo", typeof(GameObject)), comboObj.transform.position,comboObj.transform.rotation), 2.5f);

        Invoke("MoveZoonyNextUIToRight", 1.25f);

        Invoke("TurnOffGMManaAnimation", 3f);
    }

    /***
    * ประกาศ method MoveZoonyNextUIToRight()
    */
    void MoveZoonyNextUIToRight()
    {
        // In the StarPowerRx state the panel is left where it is, matching the skipped left slide
        // in CalculateComboEachMatch.
        if (_actionState == ActionState.StarPowerRx)
        {
            
        }
        else
        {
            nextZooniesPanel.GetComponent<Animator>().Play("LevelUI_MoveZoonyNextToRightTest");
            
        }
        
    }

    /***
    * ประกาศ method CalculateComboForSP()
    */
    private void CalculateComboForSP()
    {
        // Counts this match as one more set in the current chain before anything reads the count.
        _model._sets += 1;
        
        // The combo counter object appears only from the second set, and is activated only if it
        // is not already visible.
        if(_model._sets > 1)
        {
            if (!comboObj.activeInHierarchy)
            {
                comboObj.SetActive(true);
            }
            comboObj.GetComponent<Animator>().SetInteger("sets", _model._sets);
        }

        // The set count is always written to the first text child, even for the first set.
        TextContainerObj.transform.GetChild(0).GetComponent<Text>().text = "x" + _model._sets.ToString();
        // Base mana grows with match size: 10, 20, 30, then +15, +20, +25 and so on, with each
        // step 5 larger. For example, 5 tiles give 65 and 10 tiles give 240.
        int listCount = _matchingAlgorythm.allMatchedList.Count;
        // Zero matched tiles hit no branch. Mana is unchanged and points keeps its previous value,
        // which is still passed on below.
        if (listCount == 1)
        {
            currentMana += 10;
            _model._countOfManaInEachSet += 10;
            points = 10;
        }
        else if (listCount == 2)
        {
            currentMana += 20;
            _model._countOfManaInEachSet += 20;
            points = 20;
        }
        else if (listCount == 3)
        {
            currentMana += 30;
            _model._countOfManaInEachSet += 30;
            points = 30;
        }
        else if (listCount == 4)
        {
            currentMana += 45;
            _model._countOfManaInEachSet += 45;
            points = 45;
        }
        else if (listCount == 5)
        {
            currentMana += 65;
            _model._countOfManaInEachSet += 65;
            points = 65;
        }
        else if (listCount == 6)
        {
            currentMana += 90;
            _model._countOfManaInEachSet += 90;
            points = 90;
        }
        else if (listCount == 7)
        {
            currentMana += 120;
            _model._countOfManaInEachSet += 120;
            points = 120;
        }
        else if (listCount == 8)
        {
            currentMana += 155;
            _model._countOfManaInEachSet += 155;
            points = 155;
        }
        else if (listCount == 9)
        {
            currentMana += 195;
            _model._countOfManaInEachSet += 195;
            points = 195;
        }
        else if (listCount == 10)
        {
            currentMana += 240;
            _model._countOfManaInEachSet += 240;
            points = 240;
        }
        else if (listCount == 11)
        {
            currentMana += 290;
            _model._countOfManaInEachSet += 290;
            points = 290;
        }
        else if (listCount == 12)
        {
            currentMana += 345;
            _model._countOfManaInEachSet += 345;
            points = 345;
        }
        else if (listCount == 13)
        {
            currentMana += 405;
            _model._countOfManaInEachSet += 405;
            points = 405;
        }
        else if (listCount == 14)
        {
            currentMana += 470;
            _model._countOfManaInEachSet += 470;
            points = 470;
        }
        else if (listCount == 15)
        {
            currentMana += 540;
            _model._countOfManaInEachSet += 540;
            points = 540;
        }
        else if (listCount == 16)
        {
            currentMana += 615;
            _model._countOfManaInEachSet += 615;
            points = 615;
        }
        else if (listCount >= 17)
        {
            currentMana += 615;
            _model._countOfManaInEachSet += 615;
            points = 615;
        }

        // Energy rises by one per matched tile, separate from the mana table.
        _model.Energy += listCount;

        // Must follow the table, because the bonus is computed from the updated
        // _countOfManaInEachSet.
        CalculateComboEachMatch();


        // Reports only this match's base mana, not the running bonus.
        LevelLauncher.ins.UpdateManaCountText(points);
        SetPoints();
    }
}
