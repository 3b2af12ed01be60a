/*
 * Keeps one manager across scenes. It loads the PlayerInfo and DefaultData assets from Resources
 * and fills playerInfo from two stores: mana, hearts and gold come from PlayerPrefs, and the rest
 * of the progress comes from a BinaryFormatter file under Application.persistentDataPath. Awake
 * calls AwakeFunction, which calls LoadLocalFile; on first run that copies the defaults and writes
 * the file. The Update and Add methods edit playerInfo and report changes through XLManager.ins.
 * The progress methods check each map's open, completed and stars lists against
 * MapController.ins.mapsAndLevelsId and rebuild them with FixLocalData when they disagree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

    public class PlayerInfoManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to awake; later instances destroy themselves rather than
        /// replace it.
        /// </summary>
        public static PlayerInfoManager ins;

        /// <summary>
        /// Both are overwritten in Awake with assets from Resources; defaultData is only read, as
        /// the source of first-run values.
        /// </summary>
        public PlayerInfo playerInfo;
        public PlayerInfo defaultData;

        public bool isBackToMap;
        
        /// <summary>
        /// Save, load and delete all build the path from this name, so changing it hides an
        /// existing save from LoadLocalFile.
        /// </summary>
        public string fileName = "fileData";

        /// <summary>
        /// BindToType resolves each type named in the stream and throws SerializationException for
        /// any type that doesn't resolve or isn't in AllowedTypes, which ends Deserialize.
        /// </summary>
        private sealed class SaveFileBinder : SerializationBinder
        {
            /// <summary>
            /// Lists Info and the types reachable from the fields SaveLocalFile stores; a field of
            /// a new class type added to these classes must be listed here, or loading throws.
            /// </summary>
            private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
            {
                typeof(Info), typeof(ZZLevelData), typeof(Maps), typeof(TestMaps),
                typeof(List<int>), typeof(List<string>), typeof(List<Maps>), typeof(List<TestMaps>),
                typeof(Maps[]), typeof(TestMaps[]), typeof(int[]), typeof(string[])
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);

                if (type == null || !AllowedTypes.Contains(type))
                {
                    throw new SerializationException("Unexpected type in save file: " + typeName);
                }

                return type;
            }
        }

        private void Awake()
        {
            Debug.Log("PlayerInfoManager : Awake");

            // Destroy is deferred to the end of the frame, so a duplicate returns at once and
            // leaves the shared data alone.
            if (ins == null)
            {
                DontDestroyOnLoad(gameObject);
                ins = this;
            }
            else if (ins != this)
            {
                Destroy(gameObject);
                return;
            }

            // Both assets are loaded from Resources on the kept instance's Awake. Edits made at
            // runtime last for the session only; the file and PlayerPrefs are what persist between
            // launches.
            playerInfo = Resources.Load("PlayerInfo/PlayerInfo") as PlayerInfo;
            // The as cast yields null for a missing asset, and AwakeFunction then fails on
            // playerInfo.info.
            defaultData = Resources.Load("PlayerInfo/DefaultData") as PlayerInfo;
            
            AwakeFunction();
        }

        /// <summary>
        /// With useTesMapsOption set, generated test progress is written to the file first and
        /// LoadLocalFile then reads it back; clearing the flag makes a second call in the same
        /// session load without regenerating.
        /// </summary>
        public void AwakeFunction()
        {
            Debug.Log("PlayerInfoManager : AwakeFunction");
            
            if (playerInfo.info.useTesMapsOption)          // Only for test
            {
                Debug.Log("test");
                // SaveOptional reads MapController.ins.levels, so MapController must have awoken
                // before this branch runs.
                SaveOptional();
                SaveLocalFile();
                playerInfo.info.useTesMapsOption = false;
            }
            
            LoadLocalFile();
        }

        /// <summary>
        /// For each of the keys mana, heart and gold, seeds PlayerPrefs from defaultData when the
        /// key is missing, then copies the stored value into playerInfo; SaveLocalFile writes the
        /// same keys.
        /// </summary>
        private void PlayerPrefsManager()
        {
            Debug.Log("PlayerPrefsManager");

            if (!PlayerPrefs.HasKey("mana"))
            {
                PlayerPrefs.SetInt("mana", defaultData.info.mana);
                playerInfo.info.mana = PlayerPrefs.GetInt("mana");
            }
            else
            {
                playerInfo.info.mana = PlayerPrefs.GetInt("mana");
            }

            if (!PlayerPrefs.HasKey("heart"))
            {
                PlayerPrefs.SetInt("heart", defaultData.info.hearts);
                playerInfo.info.hearts = PlayerPrefs.GetInt("heart");
            }
            else
            {
                playerInfo.info.hearts = PlayerPrefs.GetInt("heart");
            }

            if (!PlayerPrefs.HasKey("gold"))
            {
                PlayerPrefs.SetInt("gold", defaultData.info.gold);
                playerInfo.info.gold = PlayerPrefs.GetInt("gold");
            }
            else
            {
                playerInfo.info.gold = PlayerPrefs.GetInt("gold");
            }
        }

        /// <summary>
        /// Replaces maps with one empty Maps per testMaps entry, then fills map i with the first
        /// numberOfLevelsOpen entries of MapController.ins.levels, each open, completed and given 3
        /// stars. Every map draws from the same levels list, and a count above levels.Count leaves
        /// that map empty. Example: testMaps [{2}], where GetLevelNumberForVase gives 4 and 5 for
        /// the first two levels, yields open [4,5], completed [4,5] and stars ["4_3","5_3"].
        /// </summary>
        private void SaveOptional()
        {
            playerInfo.info.maps = new System.Collections.Generic.List<Maps>();

            for (var i = 0; i < playerInfo.info.testMaps.Count; i++)
            {
                Debug.Log("Add map");
                playerInfo.info.maps.Add(new Maps());
                playerInfo.info.maps[i].open = new System.Collections.Generic.List<int>();
                playerInfo.info.maps[i].completed = new System.Collections.Generic.List<int>();
                playerInfo.info.maps[i].stars = new System.Collections.Generic.List<string>();
            }

            Debug.Log(playerInfo.info.testMaps.Count);

            for (var i = 0; i < playerInfo.info.testMaps.Count; i++)
            {
                Debug.Log(playerInfo.info.testMaps[i].numberOfLevelsOpen);

                for (var j = 0; j < playerInfo.info.testMaps[i].numberOfLevelsOpen; j++)
                {
                    if (playerInfo.info.testMaps[i].numberOfLevelsOpen <= MapController.ins.levels.Count)
                    {
                        playerInfo.info.maps[i].open.Add(MapController.ins.GetLevelNumberForVase(MapController.ins.levels[j].name));
                        playerInfo.info.maps[i].completed.Add(MapController.ins.GetLevelNumberForVase(MapController.ins.levels[j].name));
                        playerInfo.info.maps[i].stars.Add(MapController.ins.GetLevelNumberForVase(MapController.ins.levels[j].name) + "_3");
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the file; PlayerPrefs and playerInfo stay as they are, and the next
        /// LoadLocalFile takes its first-run branch.
        /// </summary>
        public void DeleteFile()
        {
            Debug.Log("DeleteFile");

            var destination = Application.persistentDataPath + "/" + fileName;

            if (File.Exists(destination))
            {
                File.Delete(destination);
            }
        }

        /// <summary>
        /// File.Create truncates any existing file. Only the fields copied into gSaveFile reach it;
        /// the file's mana, gold and hearts stay 0, because currency goes to PlayerPrefs above and
        /// LoadLocalFile ignores those fields.
        /// </summary>
        public void SaveLocalFile()
        {
            Debug.Log("SaveLocalFile");
            
            PlayerPrefs.SetInt("mana", playerInfo.info.mana);
            PlayerPrefs.SetInt("gold", playerInfo.info.gold);
            PlayerPrefs.SetInt("heart", playerInfo.info.hearts);
            
            var destination = Application.persistentDataPath + "/" + fileName;

            var formatter = new BinaryFormatter();
            var file = File.Create(destination);
        
            var gSaveFile = new Info();

            gSaveFile.lastMapPlayed = playerInfo.info.lastMapPlayed;
            gSaveFile.lastLevelPlayed = playerInfo.info.lastLevelPlayed;

            gSaveFile.unlockNewZuper = playerInfo.info.unlockNewZuper;
            gSaveFile.nameOfNewZuper = playerInfo.info.nameOfNewZuper;

            gSaveFile.zzLevelData = playerInfo.info.zzLevelData;

            gSaveFile.maps = playerInfo.info.maps;
        
            formatter.Serialize(file, gSaveFile);
            file.Close();

            // XLManager.ins must exist at the first save, which can happen inside Awake;
            // WasOffline is set here but never cleared in this class.
            if (XLManager.ins.CheckConnection() == false)
            {
                PlayerPrefs.SetInt("WasOffline", 1);
            }

        }

        /// <summary>
        /// PlayerPrefsManager runs first, so currency comes from PlayerPrefs on either branch; the
        /// file then supplies only the fields SaveLocalFile wrote.
        /// </summary>
        public void LoadLocalFile()
        {
            PlayerPrefsManager();

            Debug.Log("LoadLocalFile");

            var destination = Application.persistentDataPath + "/" + fileName;

            if (File.Exists(destination))
            {
                Debug.Log("File existsed");
                // A type outside the binder's set makes Deserialize throw; nothing here catches
                // it, so the exception leaves LoadLocalFile and any Awake that called it.
                var formatter = new BinaryFormatter { Binder = new SaveFileBinder() };
                using var file = File.Open(destination, FileMode.Open);
                var gLoadFile = (Info) formatter.Deserialize(file);
                file.Close();

                playerInfo.info.lastMapPlayed = gLoadFile.lastMapPlayed;
                playerInfo.info.lastLevelPlayed = gLoadFile.lastLevelPlayed;

                playerInfo.info.unlockNewZuper = gLoadFile.unlockNewZuper;
                playerInfo.info.nameOfNewZuper = gLoadFile.nameOfNewZuper;

                playerInfo.info.zzLevelData = gLoadFile.zzLevelData;

                playerInfo.info.maps = gLoadFile.maps;
            }
            else
            {
                Debug.Log("No file found");
                Debug.Log("Create New File");
                // On first run defaults are copied and the file is written, so the next launch
                // takes the file branch. Currency already kept in PlayerPrefs is read back over the
                // defaults.
                SetInitData();
                PlayerPrefsManager();

                SaveLocalFile();
            }
        }

        /// <summary>
        /// zzLevelData is copied value by value into the existing object, so
        /// playerInfo.info.zzLevelData must be non-null; each default map's three lists must also
        /// be non-null for the copy at the end.
        /// </summary>
        public void SetInitData()
        {
            Debug.Log("SetInitData");

            playerInfo.info.mana = defaultData.info.mana;
            playerInfo.info.gold = defaultData.info.gold;
            playerInfo.info.hearts = defaultData.info.hearts;

            playerInfo.info.lastMapPlayed = defaultData.info.lastMapPlayed;
            playerInfo.info.lastLevelPlayed = defaultData.info.lastLevelPlayed;

            playerInfo.info.unlockNewZuper = defaultData.info.unlockNewZuper;
            playerInfo.info.nameOfNewZuper = defaultData.info.nameOfNewZuper;

            playerInfo.info.zzLevelData.greenZuper = defaultData.info.zzLevelData.greenZuper;
            playerInfo.info.zzLevelData.redZuper = defaultData.info.zzLevelData.redZuper;
            playerInfo.info.zzLevelData.purpleZuper = defaultData.info.zzLevelData.purpleZuper;
            playerInfo.info.zzLevelData.blueZuper = defaultData.info.zzLevelData.blueZuper;
            playerInfo.info.zzLevelData.whiteZuper = defaultData.info.zzLevelData.whiteZuper;
            playerInfo.info.zzLevelData.brownZuper = defaultData.info.zzLevelData.brownZuper;
            playerInfo.info.zzLevelData.isGreenUnLocked = defaultData.info.zzLevelData.isGreenUnLocked;
            playerInfo.info.zzLevelData.isRedUnLocked = defaultData.info.zzLevelData.isRedUnLocked;
            playerInfo.info.zzLevelData.isBlueUnLocked = defaultData.info.zzLevelData.isBlueUnLocked;
            playerInfo.info.zzLevelData.isPurpleUnLocked = defaultData.info.zzLevelData.isPurpleUnLocked;
            playerInfo.info.zzLevelData.isWhiteUnLocked = defaultData.info.zzLevelData.isWhiteUnLocked;
            playerInfo.info.zzLevelData.isBrownUnLocked = defaultData.info.zzLevelData.isBrownUnLocked;

            // maps is copied list by list, so later edits to playerInfo's maps leave defaultData's
            // lists as they are.
            playerInfo.info.maps = defaultData.info.maps.ConvertAll(m => new Maps { open = new List<int>(m.open), completed = new List<int>(m.completed), stars = new List<string>(m.stars) });
        }

        /// <summary>
        /// Adds value as a delta. XLManager is told only when desc differs from string.Empty, which
        /// a null desc also does, and desc itself isn't passed on. Nothing is saved here; the new
        /// total reaches PlayerPrefs on the next SaveLocalFile.
        /// </summary>
        public void UpdateMana(int value, string desc = "")
        {
            playerInfo.info.mana += value;

            if (desc != string.Empty)
            {
                XLManager.ins.PushMana(value);
            }
        }

        /// <summary>
        /// Gold is replaced rather than added to, and nothing is pushed.
        /// </summary>
        public void UpdateGold(int value)
        {
            playerInfo.info.gold = value;
        }

        public void UpdateHeart(int value, string desc = "")
        {
            playerInfo.info.hearts += value;

            if (desc != string.Empty)
            {
                XLManager.ins.PushHeart(value, desc);
            }
        }

        /// <summary>
        /// PushLastLevelPlayed takes level before map, the reverse of these parameters.
        /// </summary>
        public void UpdateLastLevelPlayed(int map, int level)
        {
            playerInfo.info.lastMapPlayed = map;
            playerInfo.info.lastLevelPlayed = level;
            XLManager.ins.PushLastLevelPlayed(level, map);
        }

        /// <summary>
        /// The zuper setters store absolute counts, push nothing, and reach the file only on the
        /// next SaveLocalFile.
        /// </summary>
        public void UpdateGreenZuper(int value)
        {
            playerInfo.info.zzLevelData.greenZuper = value;
        }

        public void UpdateRedZuper(int value)
        {
            playerInfo.info.zzLevelData.redZuper = value;
        }

        public void UpdatePurpleZuper(int value)
        {
            playerInfo.info.zzLevelData.purpleZuper = value;
        }

        public void UpdateBlueZuper(int value)
        {
            playerInfo.info.zzLevelData.blueZuper = value;
        }

        public void UpdateWhiteZuper(int value)
        {
            playerInfo.info.zzLevelData.whiteZuper = value;
        }

        public void UpdateBrownZuper(int value)
        {
            playerInfo.info.zzLevelData.brownZuper = value;
        }

        /// <summary>
        /// mapID is 1-based. The level is added only when CheckLocalDatabaseForOpenLevel passes and
        /// levelID isn't already open, and the file is saved before XLManager is told; a failed
        /// check changes nothing.
        /// </summary>
        public void AddNewOpenLevel(int mapID, int levelID)
        {
            if (CheckLocalDatabaseForOpenLevel(mapID - 1))
            {                                                                               // если данные корректны...
                if (!playerInfo.info.maps[mapID - 1].open.Contains(levelID))
                {
                    playerInfo.info.maps[mapID - 1].open.Add(levelID);

                    SaveLocalFile();
                    XLManager.ins.PushNewOpenLevel(mapID, levelID);       // ...отправляй и сохраняй локально
                }
            }
        }

        /// <summary>
        /// Takes a 0-based map index. It passes only when the map has open levels, open, completed
        /// and stars have equal counts, and entry i of each list equals
        /// MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i], with stars compared by their
        /// parsed id. Example: levelsID [10,11,12] with open [10,11], completed [10,11] and stars
        /// ["10_3","11_1"] passes; open [10,12] fails at i = 1. An empty maps list returns false;
        /// otherwise mapNumber must index both maps and mapsAndLevelsId.
        /// </summary>
        public bool CheckLocalDatabaseForOpenLevel(int mapNumber)
        {
            Debug.Log("CheckLocalDatabaseForOpenLevel before pushing");

            var open = true;
            var completed = true;
            var rank = true;

            if ((playerInfo.info.maps.Count > 0) && (playerInfo.info.maps[mapNumber].open.Count > 0) &&
                (playerInfo.info.maps[mapNumber].open.Count == playerInfo.info.maps[mapNumber].completed.Count) &&
                (playerInfo.info.maps[mapNumber].open.Count == playerInfo.info.maps[mapNumber].stars.Count))
            {

                for (var i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    if (playerInfo.info.maps[mapNumber].open[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        open = false;
                        break;
                    }
                }

                for (var i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (playerInfo.info.maps[mapNumber].completed[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        completed = false;
                        break;
                    }
                }

                for (var i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    if (GetLevelIdForRankSystem(playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                    {
                        rank = false;
                        break;
                    }
                }
            }
            else return false;
            
            return open && completed && rank;
        }

        /// <summary>
        /// Appends levelID to completed once and pushes it; stars and the file are left untouched,
        /// and no consistency check runs.
        /// </summary>
        public void AddNewCompletedLevel(int mapID, int levelID)
        {
            if (playerInfo.info.maps[mapID - 1].completed.Count == 0 || (playerInfo.info.maps[mapID - 1].completed.Count > 0 && !playerInfo.info.maps[mapID - 1].completed.Contains(levelID)))
            {
                playerInfo.info.maps[mapID - 1].completed.Add(levelID);

                XLManager.ins.PushNewCompletedLevel(mapID, levelID);
            }
        }

        /// <summary>
        /// starCount is stored after the "_" and compared as the star count.
        /// </summary>
        public void AddCompletedAndUpdateStarLevel(int mapID, int levelID, int starCount)
        {
            Debug.Log("AddCompleteAndUpdateStarLevel");

            // Looks up levelID by the id part of each stars entry. If it is found, the entry is
            // rewritten and pushed whenever the stored count differs, lower or higher: "12_3" with
            // starCount 2 becomes "12_2". If it isn't found, the level is appended to completed
            // and stars.
            var starLevelID_CurrentCount = starCount;
            var starLevelID_LocalCount = 0;

            var exist = false;
            var index = 0;
            for (var i = 0; i < playerInfo.info.maps[mapID - 1].stars.Count; i++)
            {
                if (GetLevelIdForRankSystem(playerInfo.info.maps[mapID - 1].stars[i]) == levelID)
                {
                    exist = true;
                    starLevelID_LocalCount = GetStar(playerInfo.info.maps[mapID - 1].stars[i]);
                    index = i;
                    break;
                }
            }

            if (exist)
            {
                if (starLevelID_LocalCount != starLevelID_CurrentCount)
                {
                    playerInfo.info.maps[mapID - 1].stars[index] = levelID + "_" + starCount;
                    XLManager.ins.PushNewRankLevel(mapID, levelID, levelID + "_" + starCount);
                }
            }
            else
            {
                // A new completion expects exactly one open level still unfinished. Otherwise
                // FixLocalData rebuilds the map first, and if that rebuild already lists levelID
                // as completed, nothing is added or pushed.
                if (CheckLocalDatabaseForCompletedLevel(mapID - 1))  // если данные корректны...
                {
                    Debug.Log("Data correct to push");

                    if (!playerInfo.info.maps[mapID - 1].completed.Contains(levelID) && !playerInfo.info.maps[mapID - 1].stars.Contains(levelID + "_" + starCount))
                    {
                        playerInfo.info.maps[mapID - 1].completed.Add(levelID);
                        playerInfo.info.maps[mapID - 1].stars.Add(levelID + "_" + starCount);
                        XLManager.ins.PushNewCompletedAndRankLevel(mapID, levelID, levelID + "_" + starCount);
                    }
                }
                else
                {
                    Debug.Log("Data does not correct to push");

                    FixLocalData(mapID - 1);

                    Debug.Log("Data fixed, pushing");

                    if (!playerInfo.info.maps[mapID - 1].completed.Contains(levelID) && !playerInfo.info.maps[mapID - 1].stars.Contains(levelID + "_" + starCount))
                    {
                        playerInfo.info.maps[mapID - 1].completed.Add(levelID);
                        playerInfo.info.maps[mapID - 1].stars.Add(levelID + "_" + starCount);
                        XLManager.ins.PushNewCompletedAndRankLevel(mapID, levelID, levelID + "_" + starCount);
                    }
                }
            }
        }

        /// <summary>
        /// Expects open to hold exactly one more entry than completed and stars. With one open
        /// level, it only compares open[0] with the map's first level id; with more, each list is
        /// compared by position as in CheckLocalDatabaseForOpenLevel. Example: levelsID [10,11,12]
        /// with open [10,11,12], completed [10,11] and stars ["10_3","11_2"] passes; completed
        /// [10,11,12] fails the count test.
        /// </summary>
        public bool CheckLocalDatabaseForCompletedLevel(int mapNumber)
        {
            Debug.Log("CheckLocalDatabaseForCompletedLevel before pushing");

            var open = true;
            var completed = true;
            var rank = true;

            if ((playerInfo.info.maps.Count > 0) && (playerInfo.info.maps[mapNumber].open.Count > 0) &&
                ((playerInfo.info.maps[mapNumber].open.Count - 1) == playerInfo.info.maps[mapNumber].completed.Count) &&
                ((playerInfo.info.maps[mapNumber].open.Count - 1) == playerInfo.info.maps[mapNumber].stars.Count))
            {

                if ((playerInfo.info.maps[mapNumber].open.Count == 1) && playerInfo.info.maps[mapNumber].completed.Count == 0 && (playerInfo.info.maps[mapNumber].stars.Count == 0))
                {
                    if (playerInfo.info.maps[mapNumber].open[0] == MapController.ins.mapsAndLevelsId[mapNumber].levelsID[0])
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else if ((playerInfo.info.maps[mapNumber].open.Count > 1) && playerInfo.info.maps[mapNumber].completed.Count > 0 &&
                         (playerInfo.info.maps[mapNumber].stars.Count > 0))
                {
                    for (var i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++)
                    {
                        if (playerInfo.info.maps[mapNumber].open[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                        {
                            open = false;
                            break;
                        }
                    }

                    for (var i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++)
                    {
                        if (playerInfo.info.maps[mapNumber].completed[i] != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                        {
                            completed = false;
                            break;
                        }
                    }

                    for (var i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++)
                    {
                        if (GetLevelIdForRankSystem(playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
                        {
                            rank = false;
                            break;
                        }
                    }
                }
            }
            else return false;


            return open && completed && rank;
        }

        /// <summary>
        /// Keeps only the open count, with a minimum of one, and rebuilds the map from
        /// mapsAndLevelsId. The first openCount ids become open, and all but the last are also
        /// completed with 3 stars, dropping earlier star counts. Example: 3 open with levelsID
        /// [10,11,12,13] gives open [10,11,12], completed [10,11] and stars ["10_3","11_3"].
        /// openCount must not exceed the length of levelsID.
        /// </summary>
        public void FixLocalData(int mapNumber)
        {
            Debug.Log("FixLocalData");

            var openCount = playerInfo.info.maps[mapNumber].open.Count;

            playerInfo.info.maps[mapNumber].open.Clear();
            playerInfo.info.maps[mapNumber].completed.Clear();
            playerInfo.info.maps[mapNumber].stars.Clear();

            if (openCount == 0)
            {
                openCount = 1;
            }

            for (var i = 0; i < openCount; i++)
            {
                playerInfo.info.maps[mapNumber].open.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]);
                if (i < openCount - 1)
                {
                    playerInfo.info.maps[mapNumber].completed.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i]);
                    playerInfo.info.maps[mapNumber].stars.Add(MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i] + "_3");
                }
            }
        }


        /// <summary>
        /// Parses the text before the first underscore: "12_3" gives 12, and a string with no
        /// underscore is parsed whole. An empty or non-numeric prefix, as in "_3", makes int.Parse
        /// throw FormatException.
        /// </summary>
        public int GetLevelIdForRankSystem(string str)
        {
            var resultString = string.Empty;

            for (var i = 0; i < str.Length; i++)
            {
                if (str.Substring(i, 1) != "_")
                {
                    resultString += str.Substring(i, 1);
                }
                else break;
            }

            return int.Parse(resultString);
        }


        /// <summary>
        /// Reads only the last character, so "12_3" gives 3 and star counts must be single digits.
        /// </summary>
        public int GetStar(string str)
        {
            return int.Parse(str.Substring(str.Length - 1, 1));
        }
        
    }
