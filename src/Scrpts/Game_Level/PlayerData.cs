/*
 * Serializable player profile saved as JSON, holding identity and level progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [System.Serializable]
    public class PlayerData
    {
        public uint ID;
        public string Name;

        /// <summary>
        /// Level 0 starts unlocked for a new profile.
        /// </summary>
        [Space(10)]
        public List<int> UnlockedLevels = new List<int>() { 0 };
        public List<int> CompletedLevels = new List<int>();
        public int LastLevel = 0;
    }
}
