/*
 * Turns lists of grid meshes into polygons, converts between longitude/latitude and mesh codes,
 * and measures mesh areas and distances. GetPolygons clears old neighbour links, places the meshes
 * on a grid by their centre coordinates and flood-fills it into 4-connected groups. It links
 * neighbours inside each group, and optionally across unit boundaries from allMeshs. It then
 * chains each group's directed edge segments into rings and picks one ring as the outer boundary.
 * Cell sizes everywhere come from the two unit sizes below divided by the split count read from
 * character 8 of the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshLib.Entity;
using System.Threading;

namespace MeshLib
{
	/// <summary>
	/// Stateless static helpers; the only shared state is the two public unit-size fields, and
	/// changing them changes every size, index and code computed here.
	/// </summary>
	public class MeshUtility
	{
		/// <summary>コンバインメッシュを作る時の元となるメッシュ単位</summary>
		public static double _3meshWidth = 0.0125;
		/// <summary>
		/// The unit is 0.0125 degrees wide (45 arc-seconds, matching the 45.0/3600.0 used in
		/// Lonlat2Mesh) and 1/120 degree high (30 arc-seconds). A split cell is these divided by
		/// the split count.
		/// </summary>
		public static double _3meshHeight = 0.008333333333333333;

		/// <summary>
		/// メッシュのコレクションからポリゴン情報を生成
		/// </summary>
		/// <param name="meshs"></param>
		/// <returns></returns>
		public static List<Polygon> GetPolygons<T>(List<T> meshs, Dictionary<string, List<T>> allMeshs, bool isClose, MeshcodeDimension? dimension = null, Func<double, int> getRank = null, int? rank = null, CancellationTokenSource cancelSource = null) where T : MeshEntity
		{
			// Links left by an earlier call would otherwise survive and mix with the links rebuilt
			// below.
			meshs.ForEach(m => m.ClearAdjacentMesh());

			// Each mesh ends up in exactly one group, and a group holds only meshes joined through
			// shared edges, not corners.
			var meshGroups = GroupByAdjacent(meshs, cancelSource);
			var pList = new List<Polygon>();
			foreach (var meshGroup in meshGroups)
			{
				// Neighbour links must be complete before Meshgroup2Polygon asks each mesh for its
				// lines.
				SetAdjacentSplitMesh(meshGroup, allMeshs, isClose, dimension, getRank, rank); // 分割メッシュの周辺情報を補完する
				var p = Meshgroup2Polygon(meshGroup, cancelSource);
				pList.Add(p);
            }
			return pList;
		}

		/// <summary>
		/// 分割前のメッシュが欠損したとき周辺のメッシュ情報を補完する
		/// </summary>
		/// <param name="meshs"></param>
		/// <param name="allMeshs"></param>
		/// <param name="isClose"></param>
		/// <param name="dimension"></param>
		/// <param name="getRank"></param>
		/// <param name="rank"></param>
		private static void SetAdjacentSplitMesh<T>(List<T> meshs, Dictionary<string, List<T>> allMeshs, bool isClose, MeshcodeDimension? dimension, Func<double, int> getRank, int? rank) where T : MeshEntity
		{
			// Cross-unit links are added only for open output with both a dimension and a rank.
			// getRank is not checked, so it must be non-null whenever those two are given.
			if (allMeshs == null || isClose || !dimension.HasValue || !rank.HasValue)
			{
				return;
			}

			var _dimension = dimension.Value;
			var _rank = rank.Value;

			foreach (var mesh in meshs)
			{
				var meshcode = new MeshCodeInfo(mesh.MeshCode);

				// Only meshes on the border of their enclosing unit can have a neighbour in a
				// different unit, so only those need the allMeshs lookup.
				if (meshcode.IsTopEdge(_dimension))
				{
					SetAdjacentMesh(mesh, meshcode.GetUpperMeshcodeInfo(), allMeshs, _dimension, mesh.SetNorthMesh, getRank, _rank);
				}
				else if (meshcode.IsBottomEdge(_dimension))
				{
					SetAdjacentMesh(mesh, meshcode.GetLowerMeshcodeInfo(), allMeshs, _dimension, mesh.SetSouthMesh, getRank, _rank);
				}

				if (meshcode.IsRightEdge(_dimension))
				{
					SetAdjacentMesh(mesh, meshcode.GetRighterMeshcodeInfo(), allMeshs, _dimension, mesh.SetEastMesh, getRank, _rank);
				}
				else if (meshcode.IsLeftEdge(_dimension))
				{
					SetAdjacentMesh(mesh, meshcode.GetLefterMeshcodeInfo(), allMeshs, _dimension, mesh.SetWestMesh, getRank, _rank);
				}
			}
		}
		
		/// <summary>
		/// 分割前のメッシュが欠損したとき周辺のメッシュ情報を補完する
		/// </summary>
		/// <param name="mesh"></param>
		/// <param name="adjacentMeshInfo"></param>
		/// <param name="allMeshs"></param>
		/// <param name="dimension"></param>
		/// <param name="setMesh"></param>
		/// <param name="getRank"></param>
		/// <param name="rank"></param>
		private static void SetAdjacentMesh<T>(MeshEntity mesh, MeshCodeInfo adjacentMeshInfo, Dictionary<string, List<T>> allMeshs, MeshcodeDimension dimension, Action<MeshEntity> setMesh, Func<double, int> getRank, int rank) where T : MeshEntity
		{
			// allMeshs must be keyed by the same prefix length as dimension, as GroupByMeshcode
			// produces. With no entry for the neighbouring unit, no link is made.
			var key = adjacentMeshInfo.GetMeshCode(dimension);

			if (!allMeshs.ContainsKey(key))
			{
				return;
			}

			var adjacentMeshs = allMeshs[key];
			var adjacentMeshcode = adjacentMeshInfo.GetMeshcode4();
			// SingleOrDefault throws if the neighbouring group holds two meshes with this code.
			var adjacentMesh = adjacentMeshs.SingleOrDefault(m => m.MeshCode == adjacentMeshcode);

			// A neighbour is linked only when its value falls in the same rank, so meshes of
			// another rank still count as a border.
			if (adjacentMesh != null && getRank(adjacentMesh.Value) == rank)
			{
				setMesh(adjacentMesh);
			}

		}

		#region メッシュ位置情報群からポリゴンを作る処理

		/// <summary>リストを2次元配列に変換(欠損メッシュは穴になる)</summary>
		/// <returns>2次元配列。サイズはpx * py。</returns>
		private static T[,] To2Dimension<T>(List<T> meshs) where T : MeshEntity
		{
			// The split count of the first mesh sets the cell size for all of them, so the list is
			// expected to share one split.
			var meshSize = GetMeshSize(GetSplitCount(meshs.First().MeshCode));
			CoordinateEntity min, max;
			GetMinMaxCoordinate(meshs, out min, out max);

			// P1 supplies the minimum and P3 the maximum, so the extent spans from the lowest to
			// the highest corner of all meshes.
			var countX = GetCount(min.Lon, max.Lon, meshSize.Width);
			var countY = GetCount(min.Lat, max.Lat, meshSize.Height);

			return To2Dimension(meshs, countX, countY, min, meshSize);
		}

		public static T[] To2DimensionSequence<T>(List<T> meshs, int countX, int countY, CoordinateEntity min, MeshSizeEntity meshSize) where T : MeshEntity
		{
			// A two-dimensional array enumerates row by row, so the mesh at (y, x) lands at index
			// y * countX + x, with null for empty cells.
			return To2Dimension(meshs, countX, countY, min, meshSize).Cast<T>().ToArray();
		}

		public static T[,] To2Dimension<T>(List<T> meshs, int countX, int countY, CoordinateEntity min, MeshSizeEntity meshSize) where T : MeshEntity
		{
			// Rows are latitude steps counted northward from min and columns are longitude steps
			// counted eastward; cells without a mesh stay null and become holes.
			var matrix = new T[countY, countX];

			foreach (var mesh in meshs)
			{
				var y = GetY(mesh, countY, min, meshSize);
				var x = GetX(mesh, countX, min, meshSize);

				// Two meshes falling into one cell leave only the later one.
				matrix[y, x] = mesh;
			}
			return matrix;
		}

		/// <summary>
		/// Keys are column indexes, and each array is indexed by row; columns holding no mesh get
		/// no key.
		/// </summary>
		public static Dictionary<int, T[]> To2DimensionDic<T>(List<T> meshs, int countX, int countY, CoordinateEntity min, MeshSizeEntity meshSize) where T : MeshEntity
		{
			var dic = new Dictionary<int, T[]>();

			foreach (var mesh in meshs)
			{
				var y = GetY(mesh, countY, min, meshSize);
				var x = GetX(mesh, countX, min, meshSize);

				T[] sequence;
				if (!dic.TryGetValue(x, out sequence))
				{
					sequence = new T[countY];
					dic.Add(x, sequence);
				}

				sequence[y] = mesh;
			}
			return dic;
		}

		public static int GetY<T>(T mesh, int countY, CoordinateEntity min, MeshSizeEntity meshSize) where T : MeshEntity
		{
			// Using the centre puts the quotient near k + 0.5, so floating error cannot push the
			// floor into a neighbouring cell.
			var y = (int)Math.Floor((mesh.CenterLat - min.Lat) / meshSize.Height);
			if (countY <= y)
			{
        throw new MeshException
        {
          ErrorMessage = string.Format("2dimension matrix out of range. matrix_size_y:{0}, actual_index_y:{1}", countY, y)
        };
			}
			return y;
		}

		public static int GetX<T>(T mesh, int countX, CoordinateEntity min, MeshSizeEntity meshSize) where T : MeshEntity
		{
			var x = (int)Math.Floor((mesh.CenterLon - min.Lon) / meshSize.Width);

			if (countX <= x)
			{
        throw new MeshException
        {
          ErrorMessage = string.Format("2dimension matrix out of range. matrix_size_x:{0}, actual_index_x:{1}", countX, x)
        };
			}
			return x;
		}

		public static int GetCount(double min, double max, double span)
		{
			var half = span / 2;
			// Adding half a span rounds to the nearest count instead of truncating. With span
			// 0.000625 and an extent of 0.00125, (0.00125 + 0.0003125) / 0.000625 = 2.5 gives 2,
			// and a computed extent of 0.0012499 still gives 2.
			return (int)((max - min + half) / span);
		}

		public static int GetSplitCount(string meshcode)
		{
			int splitCount;

			// Eight unit digits, the split character, then row and column digits: 2 + 2 for 13
			// characters and 3 + 3 for 15. The same character means a different count in each
			// length, for example "2" is 20 or 200.
			if (meshcode.Length == 13) // 2次
			{
				var s = meshcode.Substring(8, 1);
				switch (s)
				{
					case "1":
						splitCount = 10;
						break;
					case "2":
						splitCount = 20;
						break;
					case "5":
						splitCount = 25;
						break;
					case "3":
						splitCount = 40;
						break;
					case "6":
						splitCount = 50;
						break;
					case "4":
						splitCount = 80;
						break;
					case "7":
						splitCount = 100;
						break;
					default:
						throw new FormatException();
				}

			}
			else if (meshcode.Length == 15) // 3次
			{
				var s = meshcode.Substring(8, 1);
				switch (s)
				{
					case "2":
						splitCount = 200;
						break;
					case "5":
						splitCount = 250;
						break;
					case "3":
						splitCount = 400;
						break;
					case "6":
						splitCount = 500;
						break;
					case "4":
						splitCount = 800;
						break;
					case "7":
						splitCount = 1000;
						break;
					default:
						throw new FormatException();
				}
			}
			else
			{
				throw new FormatException();
			}

			return splitCount;
		}

		public static void GetMinMaxCoordinate<T>(List<T> meshs, out CoordinateEntity min, out CoordinateEntity max) where T : MeshEntity
		{
			// 全メッシュの緯度・経度座標の最小・最大の緯度・経度座標を割り出す min, max
			min = new CoordinateEntity
			{
				Lon = double.MaxValue,
				Lat = double.MaxValue
			};
			max = new CoordinateEntity
			{
				Lon = double.MinValue,
				Lat = double.MinValue
			};
			foreach (var mesh in meshs)
			{
				// Minimum and maximum start at the opposite extremes, so the first mesh always
				// replaces them; an empty list leaves them at those extremes.
				min.Lon = Math.Min(min.Lon, mesh.P1Coordinate.Lon);
				min.Lat = Math.Min(min.Lat, mesh.P1Coordinate.Lat);
				max.Lon = Math.Max(max.Lon, mesh.P3Coordinate.Lon);
				max.Lat = Math.Max(max.Lat, mesh.P3Coordinate.Lat);
			}
		}

		/// <summary>
		/// A grid cell found during the flood fill, with the mesh that was taken from it.
		/// </summary>
		class Position
		{
			public int X;
			public int Y;
			public MeshEntity Mesh;
		}

		private static List<List<T>> GroupByAdjacent<T>(List<T> meshs, CancellationTokenSource cancelSource) where T : MeshEntity
		{
			var result = new List<List<T>>();

			if (meshs.Count <= 0)
			{
				return result;
			}

			// The matrix is a new array, so clearing its cells during grouping does not touch the
			// caller's list.
			var mesh2d = To2Dimension(meshs); // 座標値から2次元配列を作る

            // ① 前後左右何れかの方向に隣接するメッシュ同志に対して、
            //    隣接先メッシュを格納する変数（隣接URL) へパス情報をセットする。
			for (int y = 0; y < mesh2d.GetLength(0); y++)
			{
				for (int x = 0; x < mesh2d.GetLength(1); x++)
				{
					// Each cell links only to its north and east cells, so every adjacent pair is
					// visited once.
					SetAdjacent(mesh2d, y, x);
				}
			}

            // ② メッシュ情報群に対して、隣接先メッシュ同志をひとつの塊にまとめる。
            for (int y = 0; y < mesh2d.GetLength(0); y++)
			{
				// Cancellation is checked once per row, between groups, not inside a flood fill.
				ConfirmCancel(cancelSource);
				for (int x = 0; x < mesh2d.GetLength(1); x++)
				{
					var mesh = mesh2d[y, x];
					if (mesh != null)
					{
						var groupMeshs = new List<T>() { mesh };
						// Clearing the start cell keeps the flood fill from adding it again.
						mesh2d[y, x] = null;
						var adjs = GetAdjacentMeshs(mesh2d, y, x);
						groupMeshs.AddRange(adjs);
						result.Add(groupMeshs);
					}
				}
			}
			
			return result;
		}

		private static List<T> GetAdjacentMeshs<T>(T[,] matrix, int y, int x) where T : MeshEntity
		{
			var result = new List<T>();
			// Breadth-first search: each round expands the cells found in the last round. It ends
			// when a round finds nothing new. The start cell is not in the result.
			var adjPs = new List<Position>() { new Position { Y = y, X = x } }; // 起点位置

			while (true)
			{
				var nextPs = new List<Position>(); //　起点から繋がっている位置のリスト
				foreach (var p in adjPs)
				{
					var ps = GetAdjacentPositions(matrix, p.Y, p.X); //　起点とつながっている位置のリスト
					nextPs.AddRange(ps);
					result.AddRange(ps.Select(p2 => p2.Mesh as T)); 
				}

                // 起点からつながっているメッシュがいなかったらwhile分を抜ける
				if (!nextPs.Any())
				{
					break;
				}
				adjPs = nextPs;
			}

			return result;
		}

		/// <summary>
		/// Checks north (y + 1), south, east and west, in that order, skipping any that fall
		/// outside the matrix.
		/// </summary>
		private static List<Position> GetAdjacentPositions<T>(T[,] matrix, int y, int x) where T : MeshEntity
		{
			var ps = new List<Position>();
			Action<int, int> action = (yy, xx) =>
			{
				var m = matrix[yy, xx];
				if (matrix[yy, xx] != null) 
				{
					var p = new Position { Y = yy, X = xx, Mesh = m };
					ps.Add(p);
					// Taking a mesh out of the matrix marks it as visited, so no mesh joins two
					// groups and the search always ends.
					matrix[yy, xx] = null;
				}
			};

			if (y < matrix.GetLength(0) - 1)
			{
				action(y + 1, x);
			}
			if (y > 0)
			{
				action(y - 1, x);
			}
			if (x < matrix.GetLength(1) - 1)
			{
				action(y, x + 1);
			}
			if (x > 0)
			{
				action(y, x - 1);
			}

			return ps;
		}

		/// <summary>
		/// Row y + 1 is one latitude step north of row y, which is why that cell is set as the
		/// north mesh.
		/// </summary>
		private static void SetAdjacent<T>(T[,] matrix, int y, int x) where T : MeshEntity
		{
			var current = matrix[y, x];
			if (current == null) return;
			
			if(y < matrix.GetLength(0) - 1)
			{
				var north = matrix[y + 1, x];
				if (north != null)
				{
					current.SetNorthMesh(north);
				}
			}

			if (x < matrix.GetLength(1) - 1)
			{
				var east = matrix[y, x + 1];
				if (east != null)
				{
					current.SetEastMesh(east);
				}
			}
		}

		/// <summary>
		/// Groups by repeatedly pulling touching meshes out of the list, so the caller's list is
		/// empty on return. Meshes get local grid points from their first mesh, and then each
		/// group's neighbours are linked.
		/// </summary>
		private static List<List<T>> GroupByAdjacent_<T>(List<T> meshs, CancellationTokenSource cancelSource ) where T : MeshEntity
		{
			var result = new List<List<T>>();

			// すべてのアイテムが無くなるまでループ
			while (meshs.Count > 0)
			{
				//cancelSourceがキャンセル要求されているとキャンセル処理
				ConfirmCancel(cancelSource);
				
				// リストからアイテムを取り出す
				var mesh1 = meshs[0];
				// The first mesh of a group is the origin, and every other point in the group is
				// counted from it.
				mesh1.SetPoint(0, 0);
				meshs.RemoveAt(0);

				// アイテムを１つ目に持つ新しいグループを作る
				var group = new List<T>() { mesh1 };

				// 隣接する候補リスト
				var adjacentCandidates = new List<T>() { mesh1 };
				while (adjacentCandidates.Any())
				{
					ConfirmCancel(cancelSource);
					// 元リストから隣接の候補を切り取る
					adjacentCandidates = PopAdjacentMeshs(adjacentCandidates, meshs);
					group.AddRange(adjacentCandidates); // 切り取った隣接候補たちをグループに加える
				}
				result.Add(group);
			}

			foreach (var group in result)
			{
				try
				{
					// cancelSourceがキャンセル要求されているとキャンセル処理
					ConfirmCancel(cancelSource);
					SetAdjacentMesh(group); 
				}
				catch (OperationCanceledException)
				{
					// 何もしない
				}
			}
			
			return result;
		}

		private static Polygon Meshgroup2Polygon<T>(List<T> meshGroup, CancellationTokenSource cancelSource) where T : MeshEntity
		{
			// Every directed segment of every mesh in the group; each ring is built by following a
			// segment's end point (P2) to the start point (P1) of the next.
			var distinctLineGroup = meshGroup.SelectMany(m => m.GetLines()).ToList();
			var lineGroupGroup = new List<List<LineEntity>>();
			while (distinctLineGroup.Count > 0)
			{
				//cancelSourceがキャンセル要求されているとキャンセル処理
				ConfirmCancel(cancelSource);
				
				var line = distinctLineGroup[0];
				distinctLineGroup.RemoveAt(0);
				var lineGroup = new List<LineEntity>() { line };
				lineGroupGroup.Add(lineGroup);
				LineEntity adjacentLine;
				do
				{
					//cancelSourceがキャンセル要求されているとキャンセル処理
					ConfirmCancel(cancelSource);
					
					adjacentLine = null;
					// When several segments start at the current end point, the direction order
					// decides which one continues the ring, so rings touching at a corner stay
					// apart.
					var news = GetSearchDirections(line.News);
					for (int i = 0; i < news.Length; i++)
					{
						var searchDirection = news[i];
						// SingleOrDefault throws if two remaining segments start at the same point
						// in the same direction.
						adjacentLine = distinctLineGroup.SingleOrDefault(l => line.P2Coordinate.Equals(l.P1Coordinate) && l.News == searchDirection);
						if (adjacentLine != null)
						{
							distinctLineGroup.Remove(adjacentLine);
							lineGroup.Add(adjacentLine);
							line = adjacentLine;
							break;
						}
					}
				} while (adjacentLine != null);
			}

			var p = new Polygon();
			// The ring that reaches furthest west is the outer boundary, since every hole lies
			// strictly inside it; every other ring becomes a hole.
			if (lineGroupGroup.Count == 1)
			{
				p.OuterBoundary = Lines2Coordinates(lineGroupGroup.First());
			}
			else
			{
				// West is the smallest start longitude among a ring's segments; on a tie, First
				// picks the earlier ring.
				var _list = lineGroupGroup.Select(g => new { West = g.Min(l => l.P1Coordinate.Lon), Group = g }).ToList();
				var outer = _list.First(g => g.West == _list.Min(h => h.West));
				p.OuterBoundary = Lines2Coordinates(outer.Group);
				p.InnerBoundary = _list.Where(g => g != outer).Select(g => Lines2Coordinates(g.Group)).ToList();
			}
			return p;
		}

        /// <summary>線分の向きを求め、進行方向の候補を決める。</summary>
        /// <param name="current">現在の向き。</param>
        /// <returns>進行方向の候補。</returns>
		private static Direction[] GetSearchDirections(Direction current)
		{
			// The order is left turn, then straight, then right turn for the current heading;
			// heading West it is South, West, North. A reversal is never tried.
			switch (current)
			{
				case Direction.West:
					return new[] { Direction.South, Direction.West, Direction.North };
				case Direction.East:
					return new[] { Direction.North, Direction.East, Direction.South };
				case Direction.South:
					return new[] { Direction.East, Direction.South, Direction.West };
				default:
					return new[] { Direction.West, Direction.North, Direction.East };
			}
		}

        /// <summary>線分を座標値に変換する。</summary>
        /// <param name="lines">線分の内容。</param>
        /// <returns>線分を構成する座標。</returns>
		private static List<CoordinateEntity> Lines2Coordinates(List<LineEntity> lines)
		{
			// For a closed ring the last end point equals the first start point, so four segments
			// give five coordinates with the first repeated.
			var c = lines.Select(l => l.P1Coordinate).ToList();
			c.Add(lines.Last().P2Coordinate);
			return c;
		}

		private static void ConfirmCancel(CancellationTokenSource cancelSource)
		{
			// A null source means the work cannot be cancelled; otherwise
			// OperationCanceledException is thrown once cancellation is requested.
			if (cancelSource != null)
			{
				cancelSource.Token.ThrowIfCancellationRequested();
			}
		}

		private static List<T> PopAdjacentMeshs<T>(List<T> meshs, List<T> adjacentCandidateMeshs) where T : MeshEntity
		{
			return meshs.SelectMany(m => PopAdjacentMeshs(m, adjacentCandidateMeshs)).ToList();
		}

		private static List<T> PopAdjacentMeshs<T>(T mesh, List<T> adjacentCandidateMeshs) where T : MeshEntity
		{
			// 隣接候補メッシュを後ろからなめる
			var newGroup = new List<T>();
			// Walking backwards lets RemoveAt(i) run without shifting candidates that are still to
			// be checked.
			for (int i = adjacentCandidateMeshs.Count - 1; i >= 0; i--)
			{
				var adjacentCandidateMesh = adjacentCandidateMeshs[i];

                // 元にするmeshと候補のメッシュが繋がる方向を調べる
				Direction? adjacentDirection = mesh.GetAdjacentDirection(adjacentCandidateMesh);

                // 今あるポイントの位置情報から隣の位置情報を作る
				if (adjacentDirection.HasValue)
				{
					if (adjacentDirection == Direction.West)
					{
						// In this local grid X grows eastward and Y grows southward, the reverse
						// of the latitude rows in To2Dimension.
						adjacentCandidateMesh.SetPoint(mesh.Point.X - 1, mesh.Point.Y);
					}
					else if (adjacentDirection == Direction.East)
					{
						adjacentCandidateMesh.SetPoint(mesh.Point.X + 1, mesh.Point.Y);
					}
					else if (adjacentDirection == Direction.South)
					{
						adjacentCandidateMesh.SetPoint(mesh.Point.X, mesh.Point.Y + 1);
					}
					else // (adjacentDirection == Direction.North)
					{
						adjacentCandidateMesh.SetPoint(mesh.Point.X, mesh.Point.Y - 1);
					}
					newGroup.Add(adjacentCandidateMesh);
					// A removed candidate cannot be claimed by another mesh, so each mesh gets a
					// point only once.
					adjacentCandidateMeshs.RemoveAt(i);
				}
			}
			return newGroup;
		}

		private static void SetAdjacentMesh<T>(List<T> meshs) where T : MeshEntity
		{
			// Bounds start at 0 because the origin mesh sits at (0, 0).
			var minx = 0;
			var maxx = 0;
			var miny = 0;
			var maxy = 0;
			foreach (var mesh in meshs)
			{
				if (mesh.Point.X < minx)
				{
					minx = mesh.Point.X;
				}
				if (maxx < mesh.Point.X)
				{
					maxx = mesh.Point.X;
				}
				if (mesh.Point.Y < miny)
				{
					miny = mesh.Point.Y;
				}
				if (maxy < mesh.Point.Y)
				{
					maxy = mesh.Point.Y;
				}
			}

			// Points from X = -2 to X = 3 give lenx = 2 + 3 + 1 = 6, and startx = 2 moves X = -2
			// to column 0.
			var lenx = Math.Abs(minx) + maxx + 1;
			var leny = Math.Abs(miny) + maxy + 1;
			var masu = new T[lenx, leny];

			// 座標を配列へ入れなおす(マイナス値の座標を補正する)
			var startx = Math.Abs(minx);
			var starty = Math.Abs(miny);
			foreach (var mesh in meshs)
			{
				var x = startx + mesh.Point.X;
				var y = starty + mesh.Point.Y;
				masu[x, y] = mesh;
			}

			// 座標を走査して周辺メッシュをセットする
			for (int y = 0; y < leny; y++)
			{
				for (int x = 0; x < lenx; x++)
				{
					if (masu[x, y] != null)
					{
						if (x < lenx - 1)
						{
							var rightMesh = masu[x + 1, y];
							if (rightMesh != null)
							{
								// Only east and south links are set, since local Y grows southward
								// and each adjacent pair is seen once from its west or north
								// member.
								masu[x, y].SetEastMesh(rightMesh);
							}
						}
						if (y < leny - 1)
						{
							var downMesh = masu[x, y + 1];
							if (downMesh != null)
							{
								masu[x, y].SetSouthMesh(downMesh);
							}
						}
					}
				}
			}
		}

		#endregion

		#region 経緯度-メッシュ変換処理

		/// <summary>
		/// Finds the eight-digit unit, then counts whole cells from its south-west corner. With
		/// split 20, a point 0.003 degrees east of the corner gives xi = (int)(0.003 / 0.000625) =
		/// 4.
		/// </summary>
		public static string Lonlat2Mesh(double _4lon, double _4lat, int split)
		{
			//まず2次メッシュを求める
			var unitmesh = Lonlat2Mesh(_4lon, _4lat);
			var lat1 = int.Parse(unitmesh.Substring(0, 2));
			var lon1 = int.Parse(unitmesh.Substring(2, 2));
			var lat2 = int.Parse(unitmesh.Substring(4, 1));
			var lon2 = int.Parse(unitmesh.Substring(5, 1));
			var lat3 = int.Parse(unitmesh.Substring(6, 1));
			var lon3 = int.Parse(unitmesh.Substring(7, 1));

			// 計算開始座標
			var base_lat = ((lat1 * 80) + (lat2 * 10) + lat3) * (30.0 / 3600.0); // = base_lat に代入
			var base_lon = ((lon1 * 80) + (lon2 * 10) + lon3) * (45.0 / 3600.0) + 100; // = base_lon に代入

			// The int cast truncates toward zero, so a point on a cell's east edge falls into the
			// next cell.
			var xi = (int)((_4lon - base_lon) / (_3meshWidth / split));
			var yi = (int)((_4lat - base_lat) / (_3meshHeight / split));

			var splitChar = string.Empty;
			if (split == 10)
			{
				splitChar = "1";
			}
			else if (split == 20)
			{
				splitChar = "2";
			}
			else if (split == 25)
			{
				splitChar = "5";
			}
			else if (split == 40)
			{
				splitChar = "3";
			}
			else if (split == 50)
			{
				splitChar = "6";
			}
			else if (split == 80)
			{
				splitChar = "4";
			}
			else if (split == 100)
			{
				splitChar = "7";
			}
			else if (split == 200)
			{
				splitChar = "2";
			}
			else if (split == 250)
			{
				splitChar = "5";
			}
			else if (split == 400)
			{
				splitChar = "3";
			}
			else if (split == 500)
			{
				splitChar = "6";
			}
			else if (split == 800)
			{
				splitChar = "4";
			}
			else if (split == 1000)
			{
				splitChar = "7";
			}
			else
			{
				// A split count not listed above gives "0", which GetSplitCount does not accept
				// when the code is read back.
				splitChar = "0";
			}

			// Counts below 200 use two digits per index and the rest use three, matching the 13-
			// and 15-character lengths in GetSplitCount.
			if (split < 200)
			{
				return string.Format("{0:00}{1:00}{2}{3}{4}{5}{6}{7:00}{8:00}",
					lat1, lon1, lat2, lon2, lat3, lon3, splitChar, yi, xi);
			}
			else
			{
				return string.Format("{0:00}{1:00}{2}{3}{4}{5}{6}{7:000}{8:000}",
					lat1, lon1, lat2, lon2, lat3, lon3, splitChar, yi, xi);
			}
		}

		public static string Lonlat2Mesh(double lon, double lat)
		{
			// The latitude is counted in 30-second steps and the longitude in 1/80-degree steps
			// from 100 degrees east. For example, lat 35.0 gives y = 4200, so lat1 = 52, lat3 = 0
			// and lat2 = 4.
			var y = (int)(lat / (30.0 / 3600.0));
			var lat1 = y / 80;
			var lat3 = y % 10;
			var lat2 = (y - lat1 * 80 - lat3) / 10;
			// Longitude counts 1/80-degree steps from 100 degrees east; lon 140.5 gives x = 3240,
			// so lon1 = 40, lon3 = 0 and lon2 = 4.
			var x = (int)((lon - 100.0) / (1.0 / 80.0));
			var lon1 = x / 80;
			var lon3 = x % 10;
			var lon2 = (x - lon1 * 80 - lon3) / 10;
			return string.Format("{0:00}{1:00}{2:0}{3:0}{4:0}{5:0}", lat1, lon1, lat2, lon2, lat3, lon3);
		}

		public static void Mesh2Lonlat(string _4meshcode, out double _4lon, out double _4lat, out int splitCnt)
		{
			//細分の取得
			var splitCount = GetSplitCount(_4meshcode);
			splitCnt = splitCount;

			//2次メッシュの取得
			int lat1 = int.Parse(_4meshcode.Substring(0, 2));
			int lon1 = int.Parse(_4meshcode.Substring(2, 2));
			int lat2 = int.Parse(_4meshcode.Substring(4, 1));
			int lon2 = int.Parse(_4meshcode.Substring(5, 1));
			int lat3 = int.Parse(_4meshcode.Substring(6, 1));
			int lon3 = int.Parse(_4meshcode.Substring(7, 1));

			// 座標を求める
			const double _2meshWidth = 1;
			const double _2meshHeight = 30.0 / 3600.0;
			_4lat = (lat1 * 80 + lat2 * 10 + lat3) * _2meshHeight;
			// 1/80 degree is the same 45 arc-seconds as _3meshWidth, so the unit corner matches
			// the one used when encoding.
			_4lon = (lon1 * 80 + lon2 * 10 + lon3) * _2meshWidth / 80.0 + 100.0;

			// The text after the split character is cut in half: the first half is the row and the
			// second half is the column.
			var _4mesh = _4meshcode.Substring(9);
			var y = int.Parse(_4mesh.Substring(0,_4mesh.Length/2));
			var lonOffset = int.Parse(_4mesh.Substring(_4mesh.Length/2)) * _3meshWidth / splitCount;
			// The result is the cell's south-west corner. Split 20 with row 03 and column 07 adds
			// 3 × 0.008333 / 20 ≈ 0.00125 degrees of latitude and 7 × 0.0125 / 20 = 0.004375
			// degrees of longitude.
			var latOffset = y * _3meshHeight / splitCount;

			_4lat += latOffset;
			_4lon += lonOffset;
		}

		#endregion

		public static MeshSizeEntity GetMeshSize(int splitCount)
		{
			// Split 20 gives 0.000625 by about 0.000417 degrees.
			return new MeshSizeEntity
			{
				Width = _3meshWidth / splitCount,
				Height = _3meshHeight / splitCount
			};
		}
		
		/// <summary>与えられたメッシュ郡の面積(平方m)を計算する</summary>
		public static double CalcArea<T>(List<T> meshs) where T : MeshEntity
		{
			if (meshs == null || meshs.Count == 0)
			{
				return 0;
			}
			// Every mesh is given the first mesh's area, so the result presumes one split and a
			// small spread of latitude across the list.
			return CalcArea(meshs.First()) * meshs.Count;
		}

		public static double CalcArea<T>(T mesh) where T : MeshEntity
		{
			// The mesh is treated as a rectangle whose sides are the P1–P4 and P1–P2 distances in
			// metres.
			var horizon = CalcDistance(mesh.P1Coordinate, mesh.P4Coordinate);
			var vertical = CalcDistance(mesh.P1Coordinate, mesh.P2Coordinate);
			return horizon * vertical;
		}

		/// <summary>2点間の距離を求める</summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		public static double CalcDistance(CoordinateEntity p1, CoordinateEntity p2)
		{
			return CalcDistance(p1.Lat, p1.Lon, p2.Lat, p2.Lon);
		}

		/// <summary>2点間の距離(m)をHubenyの公式で求める</summary>
		public static double CalcDistance(double lat1, double lon1, double lat2, double lon2)
		{
			// deg->rad
			var phi1 = lat1 * Math.PI / 180.0;
			var radLng1 = lon1 * Math.PI / 180.0;
			var phi2 = lat2 * Math.PI / 180.0;
			var radLng2 = lon2 * Math.PI / 180.0;
			// tmp
			var phi_m = (phi1 + phi2) / 2.0;
			var delta_phi = phi1 - phi2;
			var delta_lambda = radLng1 - radLng2;
			// 計算
			var W = 1.0 - e2 * Math.Sin(phi_m) * Math.Sin(phi_m);
			// M is the meridian radius of curvature and N the prime vertical radius at the mean
			// latitude; the distance is the hypotenuse of the north–south arc M·Δφ and the
			// east–west arc N·cosφ·Δλ.
			var M = HubenyN / Math.Sqrt(Math.Pow(W, 3));
			var N = a / Math.Sqrt(1.0 - e2 * Math.Sin(phi_m) * Math.Sin(phi_m));
			var t1 = M * delta_phi;
			var t2 = N * Math.Cos(phi_m) * delta_lambda;
			return Math.Sqrt(Math.Pow(t1, 2) + Math.Pow(t2, 2));
		}

		/// <summary>Hubenyの公式において子午線曲率半径の分子 a(1-e2)</summary>
		const double HubenyN = 6.335439e+06;
		/// <summary>
		/// e2 is the squared eccentricity and a the equatorial radius in metres, both used by the
		/// radii in CalcDistance.
		/// </summary>
		const double e2 = 0.006694;
		private const double a = 6378137.000;

		/// <summary>
		/// メッシュのコレクションからメッシュコードをキーにして グループ化
		/// </summary>
		/// <param name="meshs"></param>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public static Dictionary<string, List<T>> GroupByMeshcode<T>(List<T> meshs, MeshcodeDimension dimension) where T : MeshEntity
		{
			var result = new Dictionary<string, List<T>>();
			// Keys are code prefixes, so every mesh inside one unit of the chosen dimension lands
			// in one list; SetAdjacentMesh expects allMeshs in this form.
			var length = GetMeshcodeLength(dimension);
			foreach (var mesh in meshs)
			{
				var meshcode = mesh.MeshCode.Substring(0, length);
				if (result.ContainsKey(meshcode))
				{
					result[meshcode].Add(mesh);
				}
				else
				{
					result.Add(meshcode, new List<T>() { mesh });
				}
			}
			return result;
		}

		public static string GetGroupByMeshcode<T>(T mesh, MeshcodeDimension dimension) where T : MeshEntity
		{
			var length = GetMeshcodeLength(dimension);
			return mesh.MeshCode.Substring(0, length);
		}

		/// <summary>
		/// First keeps 4 digits, Second 6, and any other value 8.
		/// </summary>
		private static int GetMeshcodeLength(MeshcodeDimension dimension)
		{
			switch (dimension)
			{
				case MeshcodeDimension.First:
					return 4;
				case MeshcodeDimension.Second:
					return 6;
				default:
					return 8;
			}
		}
	}
}
