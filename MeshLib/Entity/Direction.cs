/*
 * The four compass sides that name a mesh's edges and neighbours.
 */
namespace MeshLib.Entity
{
	public enum Direction
	{
		West,
		East,
		South,
		North,
	}
}
