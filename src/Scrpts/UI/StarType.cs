namespace Scrpts.UI
{
    /// <summary>
    /// A star's colour; a normal star is captured by a laser of any colour.
    /// </summary>
    public enum StarType { normal, Red, Yellow, Blue, White, Turqoise, Pink, Light_green }
}
