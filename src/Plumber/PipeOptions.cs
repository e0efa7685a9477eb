using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// The editor's chosen colour for the sources and destinations placed from the palette.
    /// </summary>
    public static class PipeOptions
    {
        public static EColor SelectedEColor = EColor.Blue;

        public static Color SelectedColor
        {
            get { return PipeColor.ToColor(SelectedEColor); }
        }
    }
}
