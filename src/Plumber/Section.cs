using System.Collections.Generic;

namespace Plumber
{
    /// <summary>
    /// A section's levels, the JSON of a Plumber level file and of the editor's cache.
    /// </summary>
    public class Section
    {
        public int Id { get; set; }

        public List<Ls_Pipe> Levels { get; set; } = new List<Ls_Pipe>();
    }
}
