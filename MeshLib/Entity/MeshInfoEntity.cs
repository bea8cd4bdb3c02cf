/*
 * Plain data holder for a longitude, a latitude and a split count.
 */
namespace MeshLib.Entity
{
	public class MeshInfoEntity
	{
		public double Longitude { set; get; }
		public double Latitude { set; get; }
		public int SplitCount { set; get; }
	}
}
