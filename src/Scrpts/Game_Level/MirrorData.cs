/*
 * Placed-object data that additionally stores which MirrorType the mirror is.
 */
using System;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class MirrorData : ObjectData
    {
        public MirrorType MirrorType;
    }
}
