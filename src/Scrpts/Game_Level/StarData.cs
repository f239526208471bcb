/*
 * Placed-object data that additionally records the star's StarType value.
 */
using System;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class StarData : ObjectData
    {
        public UI.StarType Type;
    }
}
