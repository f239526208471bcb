/*
 * Builds paths under a relative Data root, resolved against the working directory, and tests
 * whether a path exists; the level and player save code routes every file through these helpers.
 */
using System.IO;
using UnityEngine;

namespace Scrpts.Game_Level
{
    public static class DataHandler
    {
        #region Path variable's

        const string Path = "Data";
        const string EditorPath = "D:\\Projects\\Unity\\Projects\\Gra_2D_Zlecenie\\Assets\\Data";

        #endregion

        #region Helping methods

        /// <summary>
        /// Returns true when either a file or a directory exists at the path.
        /// </summary>
        public static bool FileExist(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }
        public static string GetPath(string folder, string fileName)
        {
            Debug.Log(Path);
            return System.IO.Path.Combine(Path, folder, fileName) ?? "";
        }
        public static string GetFolderPath(string folder)
        {
            Debug.Log(Path);
            return System.IO.Path.Combine(Path, folder) ?? "";
        }

        #endregion
    }

}
