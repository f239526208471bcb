/*
 * Keeps an Image or SpriteRenderer on this object showing the sprite SpriteSettings broadcasts for
 * one category. Awake caches whichever component extensionType names and subscribes UpdateSprite
 * to the static event that matches the ImageType. OnDestroy removes it from that same event, so
 * both switches must map each type to the same event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class ImageExtension : MonoBehaviour
    {
        [SerializeField] private ImageType type;
        [SerializeField] private ImageExtensionType extensionType;
        
        private Image image;
        private SpriteRenderer spriteRenderer;
        
        public enum ImageExtensionType
        {
            Image,
            SpriteRenderer
        }
        
        private void Awake()
        {
            // Only the chosen component is cached; the other field stays null, and UpdateSprite
            // reads the same extensionType to pick the cached one.
            if (extensionType == ImageExtensionType.Image)
            {
                image = GetComponent<Image>();
            }
            else
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            
            RegisterHandlers(type);
        }
        
        private void OnDestroy()
        {
            UnregisterHandlers(type);
        }

        private void RegisterHandlers(ImageType type)
        {
            switch (type)
            {
                case ImageType.Fields:
                    SpriteSettings.OnLoadGameFields += UpdateSprite;
                    break;
                case ImageType.MenuBackground:
                    SpriteSettings.OnLoadMenuBackground += UpdateSprite;
                    break;
                case ImageType.GameBackground:
                    SpriteSettings.OnLoadGameBackground += UpdateSprite;
                    break;
                case ImageType.GameGridBackground:
                    SpriteSettings.OnLoadGameGridBackground += UpdateSprite;
                    break;
                // Any type without its own case listens to the game field sprites.
                default:
                    SpriteSettings.OnLoadGameFields += UpdateSprite;
                    break;
            }
        }
        
        private void UnregisterHandlers(ImageType type)
        {
            switch (type)
            {
                case ImageType.Fields:
                    SpriteSettings.OnLoadGameFields -= UpdateSprite;
                    break;
                case ImageType.MenuBackground:
                    SpriteSettings.OnLoadMenuBackground -= UpdateSprite;
                    break;
                case ImageType.GameBackground:
                    SpriteSettings.OnLoadGameBackground -= UpdateSprite;
                    break;
                case ImageType.GameGridBackground:
                    SpriteSettings.OnLoadGameGridBackground -= UpdateSprite;
                    break;
                // Mirrors the registration default, so the handler added there is the one removed
                // here.
                default:
                    SpriteSettings.OnLoadGameFields -= UpdateSprite;
                    break;
            }
        }

        /// <summary>
        /// Runs once per broadcast, and SpriteSettings repeats its broadcasts every second, so the
        /// sprite is reapplied even when it has not changed.
        /// </summary>
        private void UpdateSprite(Sprite newSprite)
        {
            if (extensionType == ImageExtensionType.Image)
            {
                image.sprite = newSprite;
            }
            else
            {
                spriteRenderer.sprite = newSprite;
            }
        }
    }
}
