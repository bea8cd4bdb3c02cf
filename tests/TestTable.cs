using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeshLib;
using Xunit;

// The converters share GlobalValue and the temp folder, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SinsuiComposer.Tests
{
    /// <summary>
    /// Writes result tables in the program's input format (Shift_JIS, three header lines) over the
    /// 3rd mesh 53394525.
    /// </summary>
    static class TestTable
    {
        public static readonly Encoding Sjis = Encoding.GetEncoding(932);
        public const string Header = "メッシュコード,標高,浸水深,流速,P1経度,P1緯度,P2経度,P2緯度,P3経度,P3緯度,P4経度,P4緯度";
        public static string Legend(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "legend", name);
        public static string DepthLegend => Legend("legend_flooddepth.csv");
        public static string SpeedLegend => Legend("legend_flowspeed.csv");

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "sinsui_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>One data row: cell (y, x) of the given split, corners from the mesh code.</summary>
        public static string Row(int split, int y, int x, string depth, string flow = "0.50", string altitude = "2.00")
        {
            var sign = new Dictionary<int, string> { { 10, "1" }, { 20, "2" }, { 40, "3" }, { 100, "7" } }[split];
            var code = string.Format("53394525{0}{1:00}{2:00}", sign, y, x);
            MeshUtility.Mesh2Lonlat(code, out double lon, out double lat, out int _);
            double w = MeshUtility._3meshWidth / split, h = MeshUtility._3meshHeight / split;
            var corners = new[] { lon, lat, lon + w, lat, lon + w, lat + h, lon, lat + h }.Select(v => Math.Round(v, 8).ToString());
            return string.Join(",", new[] { code, altitude, depth, flow }.Concat(corners));
        }

        public static string Write(string folder, string name, IEnumerable<string> rows)
        {
            var list = rows.ToList();
            var path = Path.Combine(folder, name);
            File.WriteAllLines(path, new[] { "浸水メッシュ数", list.Count.ToString(), Header }.Concat(list), Sjis);
            return path;
        }

        /// <summary>Data rows of a written table, split into columns.</summary>
        public static List<string[]> ReadRows(string path)
        {
            return File.ReadAllLines(path, Sjis).Skip(3).Select(l => l.Split(',')).ToList();
        }
    }
}
