/*
 * Four ordered values, First to Fourth, with no attached behaviour.
 */
namespace MeshLib
{
	public enum MeshcodeDimension
	{
		First,
		Second,
		Third,
		Fourth,
	}
}
