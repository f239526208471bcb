namespace Scrpts
{
    /// <summary>
    /// The kinds of image that SpriteSettings sends a chosen sprite to.
    /// </summary>
    public enum ImageType { Fields, MenuBackground, GameBackground, GameGridBackground }
}
