namespace Scrpts.Game_Level
{
    public enum TrophyType { Gold, Silver, Bronze }
}
