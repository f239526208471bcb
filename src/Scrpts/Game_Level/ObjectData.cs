/*
 * Shared fields for placed objects: grid cell, world position, rotation, point reward and price.
 */
using UnityEngine;

namespace Scrpts.Game_Level
{

    public class ObjectData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;

        public int PointsReward;
        public int PointsPriceValue;
    }

}
