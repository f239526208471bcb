using UnityEngine;

namespace Scrpts
{
    /// <summary>
    /// The chosen sprite of each ImageType, as an index into AllImagesData's arrays.
    /// </summary>
    public class ImagesData : ScriptableObject
    {
        public int GameFieldSpriteIndex;
        public int MenuBackgroundSpriteIndex;
        public int GameBackgroundSpriteIndex;
        public int GameGridBackgroundSpriteIndex;
    }
}
