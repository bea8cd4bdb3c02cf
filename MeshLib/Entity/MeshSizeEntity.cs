/*
 * Plain data holder for a width and a height value.
 */
namespace MeshLib.Entity
{
	public class MeshSizeEntity
	{
		public double Width { set; get; }
		public double Height { set; get; }
	}
}
