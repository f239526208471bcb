/*
 * Groups one level's grid, inventory, shop and scoring properties so they can be saved and loaded
 * together as one unit.
 */
using Scrpts.UI;
using System.Collections.Generic;

namespace Scrpts.Game_Level
{
    [System.Serializable]
    public class GameLevelProperties
    {
        public int pointsBalance = 0;

        public int pointsRequiredToGoldenTrophy = 150;
        public int pointsRequiredToSilverTrophy = 100;
        public int pointsRequiredToBronzeTrophy = 50;

        public List<StarType> hittedStarTypes = new List<StarType>();
    }

    [System.Serializable]
    public class GameLevelData
    {
        public GameGridData gridData;
        public GameInventoryData inventoryData;
        public GameShopData shopData;
        public GameLevelProperties properties;

        /// <summary>
        /// Filling every section here means a freshly constructed level never has a null part, so
        /// readers can overwrite sections one at a time.
        /// </summary>
        public GameLevelData()
        {
            gridData = new GameGridData();
            inventoryData = new GameInventoryData();
            shopData = new GameShopData();
            properties = new GameLevelProperties();
        }
    }
}
