using System;

namespace Plumber
{
    /// <summary>
    /// Colour of the water in a pipe. White is a pipe without water; the others are flags, so the
    /// water of sources of different colours that meet is their mix (Red | Blue), and a destination
    /// of a mixed colour needs all of them.
    /// </summary>
    [Flags]
    public enum EColor
    {
        White = 0,
        Red = 1,
        Yellow = 2,
        Blue = 4
    }
}
