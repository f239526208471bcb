namespace Scrpts
{
    /// <summary>
    /// A cell is ordinary by default; NotAllowed cells keep their highlight as it is.
    /// </summary>
    public enum CellType { Normal, NotAllowed }
}
