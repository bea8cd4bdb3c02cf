namespace MeshLib.Entity
{
	/// <summary>
	/// X/Y座標を保持する
	/// </summary>
	public class PointEntity
	{
		/// <summary>
		/// X and Y are grid indices within the mesh array, not geographic coordinates.
		/// </summary>
		public int X { set; get; }
		public int Y { set; get; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		public PointEntity(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
