namespace MeshLib.Entity
{
	/// <summary>
	/// MeshLibクラス継承基本クラス
	/// </summary>
	public class BaseEntity
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BaseEntity()
		{
		}
	}
}
