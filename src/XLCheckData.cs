/*
 * Checks one map's saved progress against that map's ordered level ids, both locally and in the
 * "private" cloud domain, and repairs whatever disagrees. CheckLocalDatabase rebuilds the local
 * lists through FixLocalData. CheckServerDatabase starts three independent asynchronous reads (map
 * progress, LastPlay, ZZLevelData), and a missing or mismatched value is rewritten from local
 * data. Each read or rewrite that succeeds sets its own done flag. Update polls the three flags
 * every frame and, once all are set, sends the collected dataTest entries to the "Status" key. A
 * request that fails in any other way leaves its flag unset, so no report follows for that round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CotcSdk;

public class XLCheckData : MonoBehaviour
{
    /// <summary>
    /// Set by each Awake, so the most recently awakened instance is the one other classes reach,
    /// such as XLController calling CheckServerDatabase through it.
    /// </summary>
    public static XLCheckData ins;
    private string _databaseStatus;
    /// <summary>
    /// One flag per server check. Each is set only inside the success callback of a read, or of the
    /// write that recreates the value, and Update reads and resets them.
    /// </summary>
    private bool isMapDone, isLastPlayDone, isZZLevelDataDone;
    /// <summary>
    /// Keys used are LocalMapData, ServerMapData, LastPlay and ZZLevelData. A key logged again
    /// keeps its latest entry.
    /// </summary>
    public Dictionary<string, string> dataTest = new Dictionary<string, string>();

    private void Awake()
    {
        ins = this;
    }

    void Update()
    {
        // The three requests can finish in any order, so the report waits until all three have
        // succeeded.
        if (isMapDone && isLastPlayDone && isZZLevelDataDone)
        {
            LabelUserThatHasMapEdited();
            // Clearing the flags makes the report fire once per round, and another
            // CheckServerDatabase call is needed to set them again. Nothing in this class clears
            // dataTest, so a later report carries earlier entries too.
            isMapDone = isLastPlayDone = isZZLevelDataDone = false;
        }
    }

    /// <summary>
    /// Returns the integer before the first underscore of a star entry, ignoring the star count
    /// after it. Example: "12_3" yields 12. A string with no underscore is parsed whole, so "12"
    /// also yields 12. A string that starts with an underscore, or has non-digits before it, makes
    /// int.Parse throw.
    /// </summary>
    public int GetIdFromStars(string str)
    {
        string level = string.Empty;

        // Scans one character at a time and stops at the first underscore, so characters after it
        // are never read.
        for (int i = 0; i < str.Length; i++)
        {
            if (str.Substring(i, 1) != "_")
            {
                level += str.Substring(i, 1);
                continue;
            }
            else
            {
                break;
            }
        }

        return int.Parse(level);
    }

    /// <summary>
    /// Rebuilds local progress as a clean prefix of the map's level ids, keeping how many levels
    /// were open and whether all of them were completed. Example: 4 open and 3 completed gives
    /// open = ids[0..3], and completed and stars = ids[0..2], each star entry "id_3". The open
    /// count must not exceed levelsID.Count, or indexing throws.
    /// </summary>
    private void FixLocalData(int mapNumber)
    {
        Debug.Log("FixLocalData");
        // The entry is timestamped and reaches the server only through LabelUserThatHasMapEdited,
        // after a full server round completes.
        dataTest["LocalMapData"] = "Wrong " + System.DateTime.Now.ToString();
        // Read before the lists are cleared, since the rebuild needs the old counts.
        int _nbOpen = PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count;
        int _nbCompleted = PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count;
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Clear();
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Clear();
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Clear();
        // Zero open levels still rebuild one. With 0 open and 0 completed, the loop runs once for
        // ids[0] and, since 0 is not equal to 1, opens it without completing it.
        if (_nbOpen == 0) _nbOpen = 1;
        for (int i = 0; i < _nbOpen; i++)
        {
            PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]);
            // The last opened level is the one being played, so it is neither completed nor
            // starred, unless every open level was completed.
            if (i < _nbOpen - 1 || _nbCompleted == _nbOpen)
            {
                PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]);
                PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i] + "_3");
            }
        }
        // Persists the rebuilt lists, so the repaired state survives a restart.
        PlayerInfoManager.ins.SaveLocalFile();
    }

    /// <summary>
    /// Accepts two shapes of local progress and calls FixLocalData for anything else. When every
    /// level id is open, completed and stars must have the same count, and all three must follow
    /// levelsID in order. When fewer are open, open must be non-empty, and completed and stars must
    /// each hold exactly one entry fewer, again as an in-order prefix of levelsID. Example: with 10
    /// ids, 4 open, 3 completed and 3 stars pass only if they are ids[0..3] and ids[0..2]. An open
    /// count above levelsID.Count matches neither branch and leaves the data unchanged.
    /// </summary>
    public void CheckLocalDatabase(int mapNumber)
    {
        Debug.Log("CheckLocalDatabase");
        bool _open = true;
        bool _completed = true;
        bool _stars = true;
        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == MapController.ins.mapsAndLevelsId[mapNumber].levelsID.Count)
        {
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
            {
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _open = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _completed = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    // Stars are compared by level id only, through GetIdFromStars, so "7_1" and
                    // "7_3" both match id 7 and the number of stars earned is not checked.
                    if (GetIdFromStars(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _stars = false;
                        break;
                    }
                }
                // A single mismatch in any of the three lists triggers one full rebuild rather
                // than a partial fix.
                if (!_open || !_completed || !_stars) FixLocalData(mapNumber);
            }
            else
            {
                FixLocalData(mapNumber);
            }
        }
        else if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count < MapController.ins.mapsAndLevelsId[mapNumber].levelsID.Count)
        {
            // An empty open list fails this test, because 0 - 1 never equals a count, and goes to
            // FixLocalData, which opens the first level.
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count > 0 && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
            {
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _open = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _completed = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    if (GetIdFromStars(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        _stars = false;
                        break;
                    }
                }
                if (!_open || !_completed || !_stars) FixLocalData(mapNumber);
            }
            else
            {
                FixLocalData(mapNumber);
            }
        }
    }

    public void CheckServerDatabase(int mapNumber)
    {
        // Without a connection no request is sent, so no flag is set and Update sends no report.
        if (!XLManager.ins.CheckConnection())
        {
            return;
        }
        // The three pulls run concurrently, and only Update's flag check joins them.
        PullLastLevelPlayed();
        PullZZLevelData();
        PullMapDataAndCheckIsEqualToLocal(mapNumber);
    }

    /// <summary>
    /// Reads the server copy of one map, keyed "Map_" plus the 1-based number, so index 0 reads
    /// "Map_1". Each stored list is compared with the local counts and with the map's level ids.
    /// Stored lists are objects keyed "Level_1" to "Level_n", in the order ReCreateMap writes them.
    /// Any difference deletes the stored map and rewrites it from local data, while a full match
    /// sets isMapDone directly.
    /// </summary>
    public void PullMapDataAndCheckIsEqualToLocal(int mapNumber)
    {
        Debug.Log("PullMapDataAndCheckIsEqualToLocal");
        string mapName = "Map_" + (mapNumber + 1).ToString();

        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName).Done(getUserValueRes =>
        {
            Debug.Log("Map data get: " + getUserValueRes.ToString());
            Bundle mapBundle = getUserValueRes["result"];
            Bundle LevelsBundle = mapBundle[mapName];
            // All three start true, so a list that is not stored never fails a loop check; its
            // absence is judged by the Has tests instead.
            bool _open, _completed, _stars;
            _open = _completed = _stars = true;
            if (LevelsBundle.Has("LevelsOpened"))
            {
                Debug.Log("Has LevelsOpened");
                Bundle LevelsOpenedBundle = LevelsBundle["LevelsOpened"];
                var LevelsOpenedBundleList = LevelsOpenedBundle.AsDictionary();
                // Counts are compared with the local list, but each value is compared with
                // levelsID by position, so Level_1 must hold ids[0], Level_2 must hold ids[1], and
                // so on.
                if (LevelsOpenedBundleList.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count)
                {
                    for (int i = 0; i < LevelsOpenedBundleList.Count; i++)
                    {
                        // A missing Level_ key, such as a gap in the numbering, counts as a
                        // mismatch.
                        if (LevelsOpenedBundleList.ContainsKey("Level_" + (i + 1).ToString()))
                        {
                            if (LevelsOpenedBundleList["Level_" + (i + 1).ToString()].AsInt(0) != (MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]))
                            {
                                _open = false;
                                break;
                            }
                        }
                        else
                        {
                            _open = false;
                            break;
                        }
                    }
                }
                else
                {
                    Debug.Log("Delete Map because listOpen != local open");
                    // DeleteMapUserAndRecreateIt takes the 1-based number, hence mapNumber + 1.
                    // Each return after a delete leaves isMapDone for ReCreateMap to set.
                    DeleteMapUserAndRecreateIt(mapNumber + 1);
                    return;
                }
                if (!_open)
                {
                    Debug.Log("Delete Map because listOpen wrong");
                    DeleteMapUserAndRecreateIt(mapNumber + 1);
                    return;
                }
                // Completed and stars are checked only when at least one of them is stored, and
                // the stars list is checked only inside the completed branch.
                if (LevelsBundle.Has("LevelsCompleted") || LevelsBundle.Has("LevelsStars"))
                {
                    if (LevelsBundle.Has("LevelsCompleted"))
                    {
                        Debug.Log("Has LevelsCompleted");
                        Bundle LevelsCompletedBundle = LevelsBundle["LevelsCompleted"];
                        var LevelsCompletedBundleList = LevelsCompletedBundle.AsDictionary();
                        if (LevelsCompletedBundleList.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count)
                        {
                            for (int i = 0; i < LevelsCompletedBundleList.Count; i++)
                            {
                                if (LevelsCompletedBundleList.ContainsKey("Level_" + (i + 1).ToString()))
                                {
                                    if (LevelsCompletedBundleList["Level_" + (i + 1).ToString()].AsInt(0) != (MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]))
                                    {
                                        _completed = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    _completed = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Delete Map because listComplete != local complete");
                            DeleteMapUserAndRecreateIt(mapNumber + 1);
                            return;
                        }
                        if (!_completed)
                        {
                            Debug.Log("Delete Map because listComplete wrong");
                            DeleteMapUserAndRecreateIt(mapNumber + 1);
                            return;
                        }
                        if (LevelsBundle.Has("LevelsStars"))
                        {
                            Debug.Log("Has LevelsStars");
                            Bundle LevelsStarsBundle = LevelsBundle["LevelsStars"];
                            var LevelsStarsBundleList = LevelsStarsBundle.AsDictionary();
                            if (LevelsStarsBundleList.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
                            {
                                for (int i = 0; i < LevelsStarsBundleList.Count; i++)
                                {
                                    if (LevelsStarsBundleList.ContainsKey("Level_" + (i + 1).ToString()))
                                    {
                                        if (GetIdFromStars(LevelsStarsBundleList["Level_" + (i + 1).ToString()]) != (MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]))
                                        {
                                            _stars = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        _stars = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log("Delete Map because listStars != local stars");
                                DeleteMapUserAndRecreateIt(mapNumber + 1);
                                return;
                            }
                            if (!_stars)
                            {
                                Debug.Log("Delete Map because listStars wrong");
                                DeleteMapUserAndRecreateIt(mapNumber + 1);
                                return;
                            }
                        }
                        else if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count > 0)
                        {
                            Debug.Log("Delete Map because listStars does not exist");
                            DeleteMapUserAndRecreateIt(mapNumber + 1);
                            return;
                        }
                    }
                }
                else
                {
                    // With neither completed nor stars stored, the copy is accepted only when at
                    // most one level is open.
                    if (LevelsOpenedBundleList.Count > 1)
                    {
                        Debug.Log("Delete Map because listStars does not exist");
                        DeleteMapUserAndRecreateIt(mapNumber + 1);
                        return;
                    }
                }
            }
            else
            {
                Debug.Log("Delete Map because ListOpen does not exist");
                DeleteMapUserAndRecreateIt(mapNumber + 1);
                return;
            }

            // Reached only when no check failed, because every failing path returns after starting
            // a delete.
            isMapDone = true;
        }, ex =>
        {
            Debug.Log(mapName + "does not exist");
            CotcException e = (CotcException)ex;
            // Only KeyNotFound leads to a rewrite. Since nothing is stored, the delete is skipped
            // and ReCreateMap is called with the 0-based index. Any other error leaves isMapDone
            // unset.
            if (e.ServerData["name"].AsString() == "KeyNotFound")
            {
                dataTest["ServerMapData"] = "Map_" + (mapNumber + 1).ToString() + " NotExist " + System.DateTime.Now.ToString();
                ReCreateMap(mapNumber);
            }
        });
    }

    /// <summary>
    /// Takes the 1-based map number. The dataTest entry is recorded before the login check, so it
    /// appears even when nothing is deleted. ReCreateMap is called only from the delete callback,
    /// so the new value is written after the old one is gone. Passing mapNumber - 1 converts back
    /// to the 0-based index, so "Map_1" is rebuilt from index 0.
    /// </summary>
    public void DeleteMapUserAndRecreateIt(int mapNumber)
    {
        Debug.Log("DeleteMapUserAndRecreateIt");
        dataTest["ServerMapData"] = "Map_" + mapNumber.ToString() + " Wrong" + System.DateTime.Now.ToString();
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        string mapName = "Map_" + mapNumber.ToString();

        XLCloudFeatures.gamer.GamerVfs.Domain("private").DeleteValue(mapName).Done(deleteUserValueRes =>
        {
            Debug.Log("User data deleted: " + deleteUserValueRes.ToString());
            Debug.Log("Recreate Map Database ***");
            ReCreateMap(mapNumber - 1);
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            Debug.LogError("Could not delete user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// Writes the local lists for the 0-based index to "Map_" plus index + 1. Each list becomes an
    /// object keyed "Level_1" onward in list order, the shape PullMapDataAndCheckIsEqualToLocal
    /// reads. Empty lists are left out, and the pull treats them as absent keys. Stars keep their
    /// string form, which is why the pull reads them through GetIdFromStars. Nothing is written
    /// when the player has no local maps.
    /// </summary>
    public void ReCreateMap(int mapNumber)
    {
        Debug.Log("ReCreateMap");
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        Bundle mapData = Bundle.CreateObject();
        if (PlayerInfoManager.ins.playerInfo.info.maps.Count <= 0)
        {
            return;
        }
        string mapName = "Map_" + (mapNumber + 1).ToString();
        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count > 0)
        {
            Bundle LevelsOpened = Bundle.CreateObject();
            for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
            {
                LevelsOpened["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i]);
            }
            mapData["LevelsOpened"] = LevelsOpened;
        }
        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count > 0)
        {
            Bundle LevelsCompleted = Bundle.CreateObject();
            for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
            {
                LevelsCompleted["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i]);
            }
            mapData["LevelsCompleted"] = LevelsCompleted;
        }
        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count > 0)
        {
            Bundle LevelsStars = Bundle.CreateObject();
            for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
            {
                LevelsStars["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]);
            }
            mapData["LevelsStars"] = LevelsStars;
        }

        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, mapData).Done(setUserValueRes =>
        {
            Debug.Log("Map Recreated : " + setUserValueRes.ToString());
            Debug.Log("UpdateTheMainMap from Map Recreated");
            // A successful rewrite counts the same as a matching map, so the round can still
            // complete.
            isMapDone = true;
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// Only the existence of LastPlay is checked; its content is not compared with local data.
    /// </summary>
    public void PullLastLevelPlayed()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("LastPlay").Done(getUserValueRes =>
        {
            isLastPlayDone = true;
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            // A missing key is filled from local data, and that write sets the flag. The log below
            // runs for every error, KeyNotFound included.
            if (error.ServerData["name"].AsString() == "KeyNotFound")
            {
                dataTest["LastPlay"] = "NotExist " + System.DateTime.Now.ToString();
                CopyLastLevelPlayed();
            }
            Debug.Log("XL Could not set user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// Uploads the local last map and level under MapId and LevelId. On success it sets
    /// isLastPlayDone in place of the read.
    /// </summary>
    public void CopyLastLevelPlayed()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        Bundle LastMapPlayed = Bundle.CreateObject(
            "MapId", PlayerInfoManager.ins.playerInfo.info.lastMapPlayed,
            "LevelId", PlayerInfoManager.ins.playerInfo.info.lastLevelPlayed
        );
        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("LastPlay", LastMapPlayed).Done(setUserValueRes =>
        {
            Debug.Log("Copy LastPlay data set: " + setUserValueRes.ToString());
            isLastPlayDone = true;
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// As with LastPlay, only existence is checked. A missing ZZLevelData is created from local
    /// values, and other errors leave the flag unset.
    /// </summary>
    public void PullZZLevelData()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("ZZLevelData").Done(getUserValueRes =>
        {
            Debug.Log("ZZLevelData exist");
            isZZLevelDataDone = true;
        }, ex =>
        {
            Debug.Log("ZZLevelData not exist");
            CotcException error = (CotcException)ex;
            if (error.ServerData["name"].AsString() == "KeyNotFound")
            {
                dataTest["ZZLevelData"] = "NotExist " + System.DateTime.Now.ToString();
                CopyZZLevelData();
            }
        });
    }

    public void CopyZZLevelData()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        // Builds one object per colour (Green, Red, Purple, Blue, White, Brown), each holding an
        // unlocked flag and a value taken from the local zzLevelData.
        Bundle ZZLevelData = Bundle.CreateObject();
        Bundle Green = Bundle.CreateObject();
        Green["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isGreenUnLocked;
        Green["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.greenZuper;
        ZZLevelData["Green"] = Green;
        Bundle Red = Bundle.CreateObject();
        Red["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isRedUnLocked;
        Red["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.redZuper;
        ZZLevelData["Red"] = Red;
        Bundle Purple = Bundle.CreateObject();
        Purple["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isPurpleUnLocked;
        Purple["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.purpleZuper;
        ZZLevelData["Purple"] = Purple;
        Bundle Blue = Bundle.CreateObject();
        Blue["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBlueUnLocked;
        Blue["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.blueZuper;
        ZZLevelData["Blue"] = Blue;
        Bundle White = Bundle.CreateObject();
        White["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isWhiteUnLocked;
        White["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.whiteZuper;
        ZZLevelData["White"] = White;
        Bundle Brown = Bundle.CreateObject();
        Brown["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBrownUnLocked;
        Brown["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.brownZuper;
        ZZLevelData["Brown"] = Brown;

        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("ZZLevelData", ZZLevelData).Done(setUserValueRes =>
        {
            Debug.Log("Init ZZLeveldata: " + setUserValueRes.ToString());
            isZZLevelDataDone = true;
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// Sends every dataTest entry as a field of one "Status" object, replacing whatever Status held
    /// before. Update calls it once all three flags are set.
    /// </summary>
    public void LabelUserThatHasMapEdited()
    {
        Debug.Log("LabelUserThatHasMapEdited");
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }
        // An empty dictionary means no check found anything missing or wrong, so no Status is
        // written.
        if (dataTest.Count <= 0)
        {
            Debug.Log("No error");
            return;
        }
        Bundle data = Bundle.CreateObject();
        foreach (var item in dataTest)
        {
            Debug.Log(item.Key);
            data[item.Key] = item.Value;
        }
        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("Status", data).Done(setUserValueRes =>
        {
            Debug.Log("MapEdited set: " + setUserValueRes.ToString());
        }, ex =>
        {
            CotcException error = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + error.ErrorCode + " (" + error.ErrorInformation + ")");
        });
    }
}
