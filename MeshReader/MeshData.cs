/*
 * Holds a flood depth and a flow speed for one mesh.
 */
namespace MeshReader
{
    /// <summary>
    /// メッシュの浸水深と流速
    /// </summary>
    public class MeshData
    {
        public double Depth { get; set; }
        public double Speed { get; set; }
    }
}
