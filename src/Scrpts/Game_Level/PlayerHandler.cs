/*
 * Saves and loads the single player profile as JSON at Data/Player/PlayerData.json through
 * DataHandler paths, using Unity's JsonUtility both ways; a missing folder or file yields a
 * default PlayerData instead of an error.
 */
using System.IO;
using UnityEngine;

namespace Scrpts.Game_Level
{
    public static class PlayerHandler
    {
        #region  Data variable

        const string PlayerDataPath = "Player";
        const string PlayerDataFileName = "PlayerData";

        #endregion

        public static void SaveData(this PlayerData data)
        {
            SavePlayerData(data);
        }

        static void SavePlayerData(PlayerData data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((PlayerDataPath))))
            {
                Directory.CreateDirectory(DataHandler.GetFolderPath((PlayerDataPath)));
            }
            string fileName = $"{PlayerDataFileName}.json";
            string path = DataHandler.GetPath((PlayerDataPath), fileName);

            string json = JsonUtility.ToJson(data);
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// The incoming profile's contents are ignored: the parameter is replaced with a fresh
        /// PlayerData before reading, and the result comes back only through the out parameter.
        /// </summary>
        public static void ReadData(this PlayerData playerData, out PlayerData readedData)
        {
            playerData = new PlayerData();

            ReadPlayerData(ref playerData);

            readedData = playerData;
        }

        /// <summary>
        /// Falls back to a new default profile when either the Player folder or the file is absent.
        /// </summary>
        static void ReadPlayerData(ref PlayerData data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath((PlayerDataPath))))
            {
                data = new PlayerData();
                return;
            }
            string fileName = $"{PlayerDataFileName}.json";
            string path = DataHandler.GetPath((PlayerDataPath), fileName);

            if (!DataHandler.FileExist(path))
            {
                data = new PlayerData();
                return;
            }

            data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
        }

    }

}
