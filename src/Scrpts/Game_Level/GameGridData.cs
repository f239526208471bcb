/*
 * Defines the serializable level layout: a 21-row game grid and a 4-row inventory, both arrays of
 * RowData filled in their constructors. It also holds the per-cell record naming which object a
 * cell spawns, and the prefab tables that pair each prefab with a laser colour, mirror kind or
 * star type.
 */
using System;
using Scrpts.UI;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable] public enum ObjectType { Mirror, Star, Laser, None }
    [Serializable] public enum MirrorType { normal, BrokenLeft, BrokenRight, Refractive, Diffractive }
    
    [Serializable] 
    public class GameGridData
    {
        public RowData[] Rows;
        
        public GameGridData()
        {
            // Every row is created up front, so Rows holds no null entry after construction; the
            // grid is 21 rows, each built with 21.
            Rows = new RowData[21];

            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(21); //cells amount - 21 cells
            }
        }
    }

    [Serializable]
    public class GameInventoryData
    {
        public RowData[] Rows;
        
        public GameInventoryData()
        {
            Rows = new RowData[4];

            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(6); //cell amount - 6 cells
            }
        }
    }
    
    [Serializable]
    public class CellData
    {
        public ObjectType ObjectType; //type of object to spawned by prefab

        public LaserData LaserObject; //laser structure data
        public MirrorData MirrorObject; //mirror structure data
        public StarData StarObject; //star structure data

        public bool Editable; //checkout editable structure mode in editor scene
        
        public CellData()
        {
            // A new cell spawns nothing until its type is changed from None.
            ObjectType = ObjectType.None;
        }
    }
    
    [Serializable]
    public class ObjectsPrefabs
    {
        public LaserPrefab[] LaserPrefabs;
        public MirrorPrefab[] MirrorPrefabs;
        public StarPrefab[] StarPrefab;
    }

    [Serializable]
    public class LaserPrefab
    {
        public GameObject Prefab;
        public Color LaserColor;
    }

    [Serializable]
    public class MirrorPrefab
    {
        public GameObject Prefab;
        public MirrorType MirrorType;
    }

    [Serializable]
    public class StarPrefab 
    {
        public GameObject Prefab;
        public Scrpts.UI.StarType Type;
    }
}
