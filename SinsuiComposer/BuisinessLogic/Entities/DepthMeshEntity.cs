using MeshLib.Entity;

namespace SinsuiComposer.BuisinessLogic.Entities
{
    /// <summary>
    /// 標高、浸水深、流速を持つメッシュ
    /// </summary>
    public class DepthMeshEntity : MeshEntity
    {
        /// <summary>標高</summary>
        public double Altitude { get; set; }
        /// <summary>浸水深</summary>
        public double FloodDepth { get; set; }
        /// <summary>流速</summary>
        public double FlowSpeed { get; set; }
    }
}
