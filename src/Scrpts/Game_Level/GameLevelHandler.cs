/*
 * Persists level data as JSON, one file per section per level index, under the folders Grid,
 * Inventory, Shop and LevelData inside the DataHandler root. Save methods create any missing
 * folder, then write data[i] or data[index] to a file whose name ends in that index, so array
 * position and file suffix must stay aligned. Bulk reads fill a 1000-slot array from the
 * non-prefixed folders, while single-level reads try the plain file first, fall back to the
 * Editor_-prefixed copy, and then use defaults. Grid, inventory and shop use Unity's JsonUtility;
 * properties use Newtonsoft's JsonConvert, and each file must be read back with the serializer
 * that wrote it.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

namespace Scrpts.Game_Level
{
    public static class GameLevelHandler
    {
        /// <summary>
        /// Subfolder names under the DataHandler root, one per saved section; editor data puts
        /// EditorName in front, e.g. Editor_Grid.
        /// </summary>
        public const string GameGridPath = "Grid";
        public const string InventoryGridPath = "Inventory";
        public const string ShopGridPath = "Shop";
        public const string LevelDataPath = "LevelData";


        /// <summary>
        /// File names are these bases plus _&lt;index&gt;.json, e.g. GridLevelData_3.json, with
        /// EditorName prefixed for editor data.
        /// </summary>
        public const string GameGridBaseFileName = "GridLevelData";
        public const string InventoryGridBaseFileName = "InventoryLevelData";
        public const string ShopGridBaseFileName = "ShopLevelData";
        public const string LevelDataBaseFileName = "LevelData";

        /// <summary>
        /// A mutable static, so changing it at run time redirects every editor-data folder and file
        /// name used by both saving and reading.
        /// </summary>
        public static string EditorName = "Editor_";

        #region  Save methods

        /// <summary>
        /// Writes grid, inventory and shop files for every array entry to the plain, non-prefixed
        /// folders, since no editorData flag is passed; properties are not written here, and files
        /// with suffixes at or above data.Length are left untouched.
        /// </summary>
        public static void SaveData(this GameLevelData[] data)
        {
            SaveGridData(data);
            SaveInventoryData(data);
            SaveShopData(data);
        }
        public static void SaveData(this GameLevelData[] data, int index)
        {
            // The editor-scene flag, not a parameter, decides whether all four files of this level
            // go to the Editor_-prefixed folders.
            bool editorData = Scenes.IsEditorScene;
            // An index outside the array throws IndexOutOfRangeException before any file is
            // written.
            GameLevelData levelData = data[index];

            SaveGridData(levelData, index, editorData);
            SaveInventoryData(levelData, index, editorData);
            SaveShopData(levelData, index, editorData);
            SaveLevelData(levelData, index, editorData);
        }

        static void SaveGridData(GameLevelData[] data, bool editorData = false)
        {
            // FileExist is true for a file or a directory, so the folder is created only when
            // nothing exists at that path.
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                // With editorData false and i = 2 this is GridLevelData_2.json in Data/Grid; with
                // editorData true it is Editor_GridLevelData_2.json in Data/Editor_Grid.
                string fileName = $"{(editorData ? EditorName : "")}{GameGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + GameGridPath, fileName);

                string json = JsonUtility.ToJson(data[i].gridData);
                // WriteAllText overwrites an existing file, so saving replaces the previous
                // content for that level.
                File.WriteAllText(path, json);
            }
        }

        /// <summary>
        /// Single-level grid write; the index alone sets the file suffix, so it must match the
        /// position the level is later read back from.
        /// </summary>
        static void SaveGridData(GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath));
            }

            string fileName = $"{(editorData ? EditorName : "")}{GameGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + GameGridPath, fileName);

            string json = JsonUtility.ToJson(data.gridData);
            File.WriteAllText(path, json);
        }
        /// <summary>
        /// Inventory counterpart of the bulk grid write, serializing each entry's inventoryData
        /// into the Inventory folder.
        /// </summary>
        static void SaveInventoryData(GameLevelData[] data, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{(editorData ? EditorName : "")}{InventoryGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + InventoryGridPath, fileName);

                string json = JsonUtility.ToJson(data[i].inventoryData);
                File.WriteAllText(path, json);
            }
        }
        /// <summary>
        /// Writes only the inventoryData of the given level to the file suffixed with index.
        /// </summary>
        static void SaveInventoryData(GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath));
            }

            string fileName = $"{(editorData ? EditorName : "")}{InventoryGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + InventoryGridPath, fileName);

            string json = JsonUtility.ToJson(data.inventoryData);
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Shop counterpart of the bulk write, serializing each entry's shopData into the Shop
        /// folder.
        /// </summary>
        static void SaveShopData(GameLevelData[] data, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{(editorData ? EditorName : "")}{ShopGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + ShopGridPath, fileName);

                string json = JsonUtility.ToJson(data[i].shopData);
                File.WriteAllText(path, json);
            }
        }
        /// <summary>
        /// Writes only the shopData of the given level to the file suffixed with index.
        /// </summary>
        static void SaveShopData(GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath));
            }

            string fileName = $"{(editorData ? EditorName : "")}{ShopGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + ShopGridPath, fileName);

            string json = JsonUtility.ToJson(data.shopData);
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Only the per-index save path stores properties; the bulk SaveData has no matching call.
        /// </summary>
        static void SaveLevelData(GameLevelData data, int index,bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + LevelDataPath)))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((editorData ? EditorName : "") + LevelDataPath));
            }

            string fileName = $"{(editorData ? EditorName : "")}{LevelDataBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + LevelDataPath, fileName);

            // Newtonsoft serializes properties, so ReadLevelData must deserialize with JsonConvert
            // as well.
            string json = JsonConvert.SerializeObject(data.properties);
            File.WriteAllText(path, json);
        }
        #endregion

        #region Read methods

        /// <summary>
        /// Returns a 1000-entry array, reading grid, inventory and shop from the plain folders
        /// only; the properties of every entry keep their constructor defaults.
        /// </summary>
        public static GameLevelData[] ReadData()
        {
            // Every slot gets a fresh GameLevelData first, so entries that the reads below skip
            // still have non-null sections.
            GameLevelData[] data = new GameLevelData[1000];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new GameLevelData();
            }

            ReadGridData(ref data);
            ReadInventoryData(ref data);
            ReadShopData(ref data);

            return data;
        }
        /// <summary>
        /// Reads all four sections for one level; editorData true skips the plain files and reads
        /// only the Editor_ copies, while false tries the plain files and falls back per section.
        /// </summary>
        public static GameLevelData ReadData(int index, bool editorData)
        {
            GameLevelData data = new GameLevelData();

            // Each section falls back on its own, so one level can mix a plain grid with an editor
            // shop if only some plain files exist.
            ReadGridData(ref data, index, editorData);
            ReadInventoryData(ref data, index, editorData);
            ReadShopData(ref data, index, editorData);
            ReadLevelData(ref data, index, editorData);


            return data;
        }

        /// <summary>
        /// Bulk grid read; a missing folder or a computed count of zero resets every slot's grid to
        /// a new GameGridData.
        /// </summary>
        static void ReadGridData(ref GameLevelData[] data, bool editorData = false)
        {

            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }

                return;
            }

            // The directory's file count is halved with integer division, so 7 files give 3 and
            // indices 0 to 2 are read, while 1 file gives 0.
            int filesAmount = new DirectoryInfo(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath)).GetFiles().Length / 2;

            if (filesAmount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }

                return;
            }

            // Slots at filesAmount and above are not touched here and keep whatever grid they
            // already had.
            for (int i = 0; i < filesAmount; i++)
            {
                string fileName = $"{(editorData ? EditorName : "")}{GameGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + GameGridPath, fileName);

                // A gap in the numbering, such as _1 missing while _2 exists, logs the counters
                // and gives that slot a default grid instead of stopping the loop.
                if (!DataHandler.FileExist(path))
                {
                    UnityEngine.Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesAmount}");
                    data[i].gridData = new GameGridData();
                    continue;
                }

                // JsonUtility.FromJson builds a new GameGridData from the text and replaces the
                // slot's existing one.
                data[i].gridData = JsonUtility.FromJson<GameGridData>(File.ReadAllText(path));
            }
        }
        /// <summary>
        /// Single grid read with a two-step fallback: plain folder and file first, then the Editor_
        /// copy, then a default GameGridData.
        /// </summary>
        static void ReadGridData(ref GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + GameGridPath)))
            {
                // Recursion goes at most one level deep, because the editor call never recurses
                // and instead assigns a default.
                if(!editorData)
                {
                    ReadGridData(ref data, index, true);
                }
                else
                {
                    data.gridData = new GameGridData();
                }

                return;
            }

            string fileName = $"{(editorData ? EditorName : "")}{GameGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + GameGridPath, fileName);

            // Example: index 2 with Data/Grid present but GridLevelData_2.json absent retries
            // Data/Editor_Grid/Editor_GridLevelData_2.json, and if that is missing too the grid
            // becomes new.
            if (!DataHandler.FileExist(path))
            {

                if (!editorData)
                {
                    ReadGridData(ref data, index, true);
                }
                else
                {
                    data.gridData = new GameGridData();
                }
                return;
            }

            data.gridData = JsonUtility.FromJson<GameGridData>(File.ReadAllText(path));

        }
        /// <summary>
        /// Inventory version of the bulk read, with the same halved file count, gap logging and
        /// reset-on-missing rules as the grid read.
        /// </summary>
        static void ReadInventoryData(ref GameLevelData[] data, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }

                return;
            }

            int filesAmount = new DirectoryInfo(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath)).GetFiles().Length / 2;

            if (filesAmount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }

                return;
            }

            for (int i = 0; i < filesAmount; i++)
            {
                string fileName = $"{(editorData ? EditorName : "")}{InventoryGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + InventoryGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    UnityEngine.Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesAmount}");
                    data[i].inventoryData = new GameInventoryData();
                    continue;
                }

                data[i].inventoryData = JsonUtility.FromJson<GameInventoryData>(File.ReadAllText(path));
            }
        }
        /// <summary>
        /// Inventory version of the single read, falling back from the plain file to the Editor_
        /// file and then to a new GameInventoryData.
        /// </summary>
        static void ReadInventoryData(ref GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + InventoryGridPath)))
            {
                if (!editorData)
                {
                    ReadInventoryData(ref data, index, true);
                }
                else
                {
                    data.inventoryData = new GameInventoryData();
                }

                return;
            }

            string fileName = $"{(editorData ? EditorName : "")}{InventoryGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + InventoryGridPath, fileName);

            if (!DataHandler.FileExist(path))
            {

                if (!editorData)
                {
                    ReadInventoryData(ref data, index, true);
                }
                else
                {
                    data.inventoryData = new GameInventoryData();
                }

                return;
            }

            data.inventoryData = JsonUtility.FromJson<GameInventoryData>(File.ReadAllText(path));
        }

        /// <summary>
        /// Shop version of the bulk read; the count comes from the Shop folder alone, so it can
        /// differ from the grid and inventory counts.
        /// </summary>
        static void ReadShopData(ref GameLevelData[] data, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].shopData = new GameShopData();
                }

                return;
            }

            int filesAmount = new DirectoryInfo(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath)).GetFiles().Length / 2;

            if (filesAmount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].shopData = new GameShopData();
                }

                return;
            }

            for (int i = 0; i < filesAmount; i++)
            {
                string fileName = $"{(editorData ? EditorName : "")}{ShopGridBaseFileName}_{i}.json";
                string path = DataHandler.GetPath((editorData ? EditorName : "") + ShopGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    UnityEngine.Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesAmount}");
                    data[i].shopData = new GameShopData();
                    continue;
                }

                data[i].shopData = JsonUtility.FromJson<GameShopData>(File.ReadAllText(path));
            }
        }
        /// <summary>
        /// Shop version of the single read, with the same plain, then Editor_, then default order.
        /// </summary>
        static void ReadShopData(ref GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + ShopGridPath)))
            {
                if (!editorData)
                {
                    ReadShopData(ref data, index, true);
                }
                else
                {
                    data.shopData = new GameShopData();
                }

                return;
            }

            string fileName = $"{(editorData ? EditorName : "")}{ShopGridBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + ShopGridPath, fileName);

            if (!DataHandler.FileExist(path))
            {
                if (!editorData)
                {
                    ReadShopData(ref data, index, true);
                }
                else
                {
                    data.shopData = new GameShopData();
                }

                return;
            }

            data.shopData = JsonUtility.FromJson<GameShopData>(File.ReadAllText(path));
        }

        /// <summary>
        /// Properties read following the same fallback order as the other sections, ending in a new
        /// GameLevelProperties.
        /// </summary>
        static void ReadLevelData(ref GameLevelData data, int index, bool editorData = false)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((editorData ? EditorName : "") + LevelDataPath)))
            {
                if (!editorData)
                {
                    ReadLevelData(ref data, index, true);
                }
                else
                {
                    data.properties = new GameLevelProperties();
                }

                return;
            }

            string fileName = $"{(editorData ? EditorName : "")}{LevelDataBaseFileName}_{index}.json";
            string path = DataHandler.GetPath((editorData ? EditorName : "") + LevelDataPath, fileName);

            if (!DataHandler.FileExist(path))
            {

                if (!editorData)
                {
                    ReadLevelData(ref data, index, true);
                }
                else
                {
                    data.properties = new GameLevelProperties();
                }

                return;
            }

            // This is the only read path that restores trophy thresholds and hit star types from
            // disk; the bulk ReadData never reaches it.
            GameLevelProperties properties = JsonConvert.DeserializeObject<GameLevelProperties>(File.ReadAllText(path));
            // The stored balance is discarded, so each load starts the level at 0 points while
            // thresholds and hit star types are kept.
            properties.pointsBalance = 0;

            data.properties = properties;
        }

        #endregion

    }

}
