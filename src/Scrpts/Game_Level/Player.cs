/*
 * Keeps one persistent player object across scenes: the first instance loads the saved profile on
 * Awake and writes it back when destroyed, while later duplicates destroy themselves.
 */
using UnityEngine;

namespace Scrpts.Game_Level
{
    public class Player : MonoBehaviour
    {
        public static Player Instance;

        public PlayerData Data;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);

            Instance = this;

            Data = new PlayerData();

            PlayerHandler.ReadData(Data, out Data);
        }

        private void OnDestroy()
        {
            // A destroyed duplicate fails this check, so it never overwrites the saved profile.
            if (Instance == this)
            {
                Instance = null;

                PlayerHandler.SaveData(Data);
            }
        }
    }
}
