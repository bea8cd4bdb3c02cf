/*
 * Holds one longitude/latitude pair; the point (0, 0) counts as invalid, and Equals compares both
 * values exactly.
 */
namespace MeshLib.Entity
{
	/// <summary>
	/// 座標を保持するクラス
	/// </summary>
	public class CoordinateEntity
	{
		public double Lon { set; get; }
		public double Lat { set; get; }

		public CoordinateEntity()
		{

		}

		public CoordinateEntity(double lon, double lat)
		{
			Lon = lon;
			Lat = lat;
		}

		public bool IsInvalid
		{
			get
			{
				if (Lon != 0) return false;
				if (Lat != 0) return false;

				return true;
			}
		}

		public bool Equals(CoordinateEntity entity)
		{
			// Exact double comparison with no tolerance; a null argument throws.
			if (Lon != entity.Lon) return false;
			if (Lat != entity.Lat) return false;

			return true;
		}
	}
}
