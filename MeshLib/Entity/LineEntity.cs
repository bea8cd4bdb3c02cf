namespace MeshLib.Entity
{
	/// <summary>
	/// 線分を保持するクラス
	/// </summary>
	public class LineEntity
	{
		/// <summary>
		/// 方角
		/// </summary>
		public Direction News { set; get; }

		/// <summary>
		/// 始点座標
		/// </summary>
		public CoordinateEntity P1Coordinate { set; get; }

		/// <summary>
		/// 終点座標
		/// </summary>
		public CoordinateEntity P2Coordinate { set; get; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="p1">始点座標</param>
		/// <param name="p2">終点座標</param>
		/// <param name="news">方角</param>
		public LineEntity(CoordinateEntity p1, CoordinateEntity p2, Direction news)
		{
			// News marks which side of the cell this segment came from and is not changed by
			// Reverse.
			News = news;
			P1Coordinate = p1;
			P2Coordinate = p2;
		}

		/// <summary>
		/// 逆順にする
		/// </summary>
		public void Reverse()
		{
			// Swaps endpoints in place, so every holder of this line sees the new direction.
			var temp = P1Coordinate;
			P1Coordinate = P2Coordinate;
			P2Coordinate = temp;
		}
	}
}
