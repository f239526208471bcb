/*
 * Holds the shop layout as a fixed grid of 4 rows with 6 cells each, all pre-created.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class GameShopData
    {
        public RowData[] Rows;

        public GameShopData()
        {
            Rows = new RowData[4];
            for(int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(6);
            }
        }
    }
}
