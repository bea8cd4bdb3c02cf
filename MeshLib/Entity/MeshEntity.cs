/*
 * Represents one rectangular mesh cell by its four corners (P1 lower-left, P2 lower-right, P3
 * upper-right, P4 upper-left), a code, a value and up to four neighbour links.
 * GetAdjacentDirection finds a neighbour by exact corner matching, and the Set*Mesh methods link
 * both cells to each other. GetLines then returns only the edges that have no neighbour, each
 * oriented counterclockwise. CheckFourCorners tests whether the corners form an axis-aligned
 * rectangle in that order.
 */
using System;
using System.Collections.Generic;

namespace MeshLib.Entity
{
	/// <summary>
	/// メッシュを保持するクラス
	/// </summary>
	public class MeshEntity
	{
		/// <summary>
		/// Result of CheckFourCorners; only the first failing test is reported, in the order the
		/// members follow Normal.
		/// </summary>
		public enum CheckFourCornersResult
		{ 
			Normal,
			DiffWestLon,
			DiffEastLon,
			DiffSouthLat,
			DiffNorthLat,
			ReverseLon,
			ReverseLat,
		}

		// メッシュコード
		public string MeshCode { set; get; }

		// メッシュ配列における値
		public double Value { set; get; }

		// メッシュのランクに相当する値
		public int Rank { set; get; }

		/// <summary>
		/// 配列内の座標
		/// </summary>
		public PointEntity Point { set; get; }

		// 座標配列
		public CoordinateEntity P1Coordinate { set; get; }
		public CoordinateEntity P2Coordinate { set; get; }
		public CoordinateEntity P3Coordinate { set; get; }
		public CoordinateEntity P4Coordinate { set; get; }

		/// <summary>
		/// 四角形の角の座標の配列
		/// </summary>
		public List<CoordinateEntity> Coordinates
		{
			get
			{
				// A new list is built on each read, so adding or removing items does not change
				// the corners.
				return new List<CoordinateEntity>() { P1Coordinate, P2Coordinate, P3Coordinate, P4Coordinate };
			}
		}

		public double CenterLon {
			get {
				// Midpoint of the lower-left and upper-right longitudes, e.g. 139.0 and 139.0125
				// give 139.00625; throws if either corner is null.
				return (P1Coordinate.Lon + P3Coordinate.Lon) / 2;
			}
		}
		public double CenterLat {
			get {
				// Uses the left-hand latitudes, which equal the right-hand ones whenever
				// CheckFourCorners returns Normal.
				return (P1Coordinate.Lat + P4Coordinate.Lat) / 2;
			}
		}

		/// <summary>
		/// 隣り合うメッシュ情報（東西南北）
		/// </summary>
		public MeshEntity MeshWestSide { set; get; }
		public MeshEntity MeshEastSide { set; get; }
		public MeshEntity MeshSouthSide { set; get; }
		public MeshEntity MeshNorthSide { set; get; }

		/// <summary>
		/// 隣り合うメッシュ情報の取得
		/// </summary>
		public Dictionary<Direction, MeshEntity> AdjacentMeshs
		{
			get
			{
				// A new dictionary is built on each read; all four keys are present even when a
				// neighbour is null.
				return new Dictionary<Direction, MeshEntity>(){
					{ Direction.West, MeshWestSide },
					{ Direction.East, MeshEastSide },
					{ Direction.South, MeshSouthSide },
					{ Direction.North, MeshNorthSide },
				};
			}
		}

		public MeshEntity()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="meshcode">メッシュコード</param>
		/// <param name="val">値</param>
		/// <param name="p1">左下</param>
		/// <param name="p2">右下</param>
		/// <param name="p3">右上</param>
		/// <param name="p4">左上</param>
		public MeshEntity(string meshcode, double val,
			CoordinateEntity p1, CoordinateEntity p2, CoordinateEntity p3, CoordinateEntity p4)
		{
			MeshCode = meshcode;
			Value = val;

			P1Coordinate = p1;
			P2Coordinate = p2;
			P3Coordinate = p3;
			P4Coordinate = p4;
		}

		/// <summary>
		/// 隣接メッシュのない辺のラインを取得する（西、東、南、北の順）
		/// </summary>
		/// <returns></returns>
		public List<LineEntity> GetLines()
		{
			// A cell with no neighbours yields four lines; a cell with all four neighbours yields
			// an empty list.
			List<LineEntity> retval = new List<LineEntity>();

			if (MeshWestSide == null) retval.Add(GetLine(Direction.West));
			if (MeshEastSide == null) retval.Add(GetLine(Direction.East));
			if (MeshSouthSide == null) retval.Add(GetLine(Direction.South));
			if (MeshNorthSide == null) retval.Add(GetLine(Direction.North));

			return retval;
		}

		public LineEntity GetLine(Direction direct)
		{
			// Each edge runs counterclockwise around the cell: South P1 to P2, East P2 to P3,
			// North P3 to P4, West P4 to P1. Any value not matched by the first three cases is
			// treated as North.
			switch (direct)
			{
				case Direction.West:
					// 西から反時計回り
					return new LineEntity(P4Coordinate, P1Coordinate, Direction.West);

				case Direction.East:
					// 東から反時計回り
					return new LineEntity(P2Coordinate, P3Coordinate, Direction.East);

				case Direction.South:
					// 南から反時計回り
					return new LineEntity(P1Coordinate, P2Coordinate, Direction.South);

				default:
					// (Direction.North)
					return new LineEntity(P3Coordinate, P4Coordinate, Direction.North);
			}
		}

		/// <summary>
		/// 引数のメッシュが自分を起点としてどの方向にあるか（隣接していない場合はnull）
		/// </summary>
		/// <param name="adjacentCandidate">隣接候補のメッシュ</param>
		/// <returns></returns>
		public Direction? GetAdjacentDirection(MeshEntity adjacentCandidate)
		{
			// Sides are checked West, East, South, North, and the first match wins; a candidate
			// that touches only at a corner, or shares an edge only in part, returns null.
			if (IsWestMesh(adjacentCandidate)) return Direction.West;
			if (IsEastMesh(adjacentCandidate)) return Direction.East;
			if (IsSouthMesh(adjacentCandidate)) return Direction.South;
			if (IsNorthMesh(adjacentCandidate)) return Direction.North;

			return null;
		}

		/// <summary>
		/// 西の位置にあるか
		/// </summary>
		/// <param name="mesh">判定するメッシュ</param>
		/// <returns>西にあればtrue</returns>
		public bool IsWestMesh(MeshEntity mesh)
		{
			// A western neighbour's right edge must coincide with this cell's left edge: its
			// upper-right equals our upper-left and its lower-right equals our lower-left,
			// compared exactly.
			if (!P4Coordinate.Equals(mesh.P3Coordinate)) return false;
			if (!P1Coordinate.Equals(mesh.P2Coordinate)) return false;

			return true;
		}

		/// <summary>
		/// 東の位置にあるか
		/// </summary>
		/// <param name="mesh">判定するメッシュ</param>
		/// <returns>東にあればtrue</returns>
		public bool IsEastMesh(MeshEntity mesh)
		{
			if (!P3Coordinate.Equals(mesh.P4Coordinate)) return false;
			if (!P2Coordinate.Equals(mesh.P1Coordinate)) return false;

			return true;
		}

		/// <summary>
		/// 南の位置にあるか
		/// </summary>
		/// <param name="mesh">判定するメッシュ</param>
		/// <returns>南にあればtrue</returns>
		public bool IsSouthMesh(MeshEntity mesh)
		{
			if (!P1Coordinate.Equals(mesh.P4Coordinate)) return false;
			if (!P2Coordinate.Equals(mesh.P3Coordinate)) return false;

			return true;
		}

		/// <summary>
		/// 北の位置にあるか
		/// </summary>
		/// <param name="mesh">判定するメッシュ</param>
		/// <returns>北にあればtrue</returns>
		public bool IsNorthMesh(MeshEntity mesh)
		{
			if (!P4Coordinate.Equals(mesh.P1Coordinate)) return false;
			if (!P3Coordinate.Equals(mesh.P2Coordinate)) return false;

			return true;
		}

		/// <summary>
		/// 隣接メッシュをクリアする
		/// </summary>
		public void ClearAdjacentMesh()
		{
			// Only this cell's links are cleared; neighbours keep their links back to it.
			MeshWestSide = null;
			MeshEastSide = null;
			MeshSouthSide = null;
			MeshNorthSide = null;
		}

		/// <summary>
		/// メッシュの座標を設定
		/// </summary>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		public void SetPoint(int x, int y)
		{
			Point = new PointEntity(x, y);
		}

		public void SetWestMesh(MeshEntity adjacentMesh)
		{
			// Links both ways so lookups agree from either side; passing null sets this side to
			// null and then throws on the back link.
			MeshWestSide = adjacentMesh;
			adjacentMesh.MeshEastSide = this;
		}
		public void SetEastMesh(MeshEntity adjacentMesh)
		{
			MeshEastSide = adjacentMesh;
			adjacentMesh.MeshWestSide = this;
		}
		public void SetSouthMesh(MeshEntity adjacentMesh)
		{
			MeshSouthSide = adjacentMesh;
			adjacentMesh.MeshNorthSide = this;
		}
		public void SetNorthMesh(MeshEntity adjacentMesh)
		{
			MeshNorthSide = adjacentMesh;
			adjacentMesh.MeshSouthSide = this;
		}

		/// <summary>
		/// 四隅に問題がないか
		/// </summary>
		/// <returns>0.問題なし, 1.左下と左上の経度が異なる, 2.右下と右上の経度が異なる, 3.左下と右下の緯度が異なる, 4.左上と右上の緯度が異なる, 5.左下と右下の経度が逆転している 6.左下と左上の緯度が逆転している</returns>
		public CheckFourCornersResult CheckFourCorners()
		{
			// The west and east edges must first be vertical and the south and north edges
			// horizontal; then the lower-left corner must lie strictly west and south of the
			// others, so a zero width or height also fails.
			if (P1Coordinate.Lon != P4Coordinate.Lon) return CheckFourCornersResult.DiffWestLon;
			if (P2Coordinate.Lon != P3Coordinate.Lon) return CheckFourCornersResult.DiffEastLon;
			if (P1Coordinate.Lat != P2Coordinate.Lat) return CheckFourCornersResult.DiffSouthLat;
			if (P3Coordinate.Lat != P4Coordinate.Lat) return CheckFourCornersResult.DiffNorthLat;
			// Example: corners (140,35), (139,35), (139,36), (140,36) pass all four edge checks,
			// but this test returns ReverseLon because the lower-left corner lies east of the
			// lower-right.
			if (P1Coordinate.Lon >= P2Coordinate.Lon) return CheckFourCornersResult.ReverseLon;
			if (P1Coordinate.Lat >= P4Coordinate.Lat) return CheckFourCornersResult.ReverseLat;

			return CheckFourCornersResult.Normal;
		}
	}
}
