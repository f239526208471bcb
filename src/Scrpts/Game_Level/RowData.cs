/*
 * One row of cells; the constructor pre-creates every cell, and a negative length throws
 * OverflowException.
 */
using System;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class RowData
    {
        public CellData[] Cells;

        public RowData(int lenght)
        {
            Cells = new CellData[lenght];
        
            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i] = new CellData();
            }
        }
    }
}
