/*
 * Placed-object data that additionally stores the color of a laser.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class LaserData : ObjectData
    {
        public Color LaserColor;
    }

}
