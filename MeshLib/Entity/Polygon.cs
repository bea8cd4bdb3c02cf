/*
 * One outer ring of coordinates plus any number of inner rings.
 */
using System.Collections.Generic;

namespace MeshLib.Entity
{
	public class Polygon
	{
		public List<CoordinateEntity> OuterBoundary { set; get; }
		public List<List<CoordinateEntity>> InnerBoundary { set; get; }
	}
}
