using UnityEngine;

namespace Scrpts
{
    /// <summary>
    /// Every sprite that can be chosen, one array per ImageType.
    /// </summary>
    public class AllImagesData : ScriptableObject
    {
        public Sprite[] GameFieldSprites;
        public Sprite[] MenuBackgroundSprites;
        public Sprite[] GameBackgroundSprites;
        public Sprite[] GameGridBackgroundSprites;
    }
}
