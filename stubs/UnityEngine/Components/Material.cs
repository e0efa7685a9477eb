// Stand-in for Unity's engine: Material (colour, texture and render queue kept as state).
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }

        /// <summary>A copy of source's settings.</summary>
        public Material(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
        }

        /// <summary>The renderer that made this copy its own (Renderer.material).</summary>
        internal Renderer owner;

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public int renderQueue { get; set; } = 3000;
    }
}
