using System;
using System.Collections.Generic;

namespace Kami
{
    /// <summary>
    /// A level packed for storage (GameUtils.CompressKamiLevel): cs holds one color-index digit per
    /// cell, h the solving moves as "ci,pi" strings, ci the color array.
    /// </summary>
    [Serializable]
    public class KamiLevelZip
    {
        public List<string> h;
        public string cs;
        public int ci;
    }
}
