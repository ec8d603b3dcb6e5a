// Stands in for part of the Unity engine: terrains. TerrainData holds a square grid of heights
// (0..1); nothing is drawn.
namespace UnityEngine
{
    public partial class TerrainData : Object
    {
        float[,] m_Heights = new float[33, 33];

        // Setting the resolution starts a new flat grid of that many samples a side.
        public int heightmapResolution
        {
            get { return m_Heights.GetLength(0); }
            set { m_Heights = new float[value, value]; }
        }

        // Heights are indexed [y, x], as the engine does.
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] r = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    r[y, x] = m_Heights[yBase + y, xBase + x];
            return r;
        }

        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            for (int y = 0; y < heights.GetLength(0); y++)
                for (int x = 0; x < heights.GetLength(1); x++)
                    m_Heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
        }
    }

    public partial class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}
