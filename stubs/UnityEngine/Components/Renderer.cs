// Stand-in for Unity's engine: Renderer, LineRenderer, SpriteRenderer, MeshRenderer and MeshFilter
// (what they would draw is kept as state; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };

        public bool enabled { get; set; } = true;

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                // As in Unity, the first read gives this renderer its own copy.
                if (m_Materials[0] != null && m_Materials[0].owner != this)
                    m_Materials[0] = new Material(m_Materials[0]) { owner = this };
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        /// <summary>The first material as it is, without giving this renderer its own copy.</summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length == 0 ? null : m_Materials[0]; }
        }

        /// <summary>A new array holding the renderer's materials; set copies the array in.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (m_Materials[i] != null && m_Materials[i].owner != this)
                        m_Materials[i] = new Material(m_Materials[i]) { owner = this };
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        /// <summary>Sets the first positions from the array; positionCount stays.</summary>
        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }

        /// <summary>Copies the positions into the array; returns how many were copied.</summary>
        public int GetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(m_Positions, positions, count);
            return count;
        }
    }

    public class SpriteRenderer : Renderer
    {
        /// <summary>Serialized, as in Unity: a sprite renderer on a scene object or placeholder prefab
        /// is given a blank sprite when the component is added; one made by code starts with none.</summary>
        [SerializeField]
        Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; } = Vector2.one;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        /// <summary>The object's mesh, a new empty one if it has none.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
