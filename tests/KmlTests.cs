/*
 * Runs Mesh2Kml end to end on small composed tables and reads back the KML it writes. Convert
 * writes the table, clears the shared mesh code state, checks the first row, switches the
 * converter to running and returns ConvertKml's status. The tests expect that status to be 0 on
 * success and -1 on failure. Output goes to a KML subfolder of the table's folder, as one depth
 * file and one speed file, which the tests parse with LINQ to XML.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.Common;
using SinsuiComposer.Converter;
using SinsuiComposer.Utility;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class KmlTests
    {
        /// <summary>
        /// Every element lookup is qualified with the KML 2.2 namespace. A bare element name would
        /// match nothing.
        /// </summary>
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        private static int Convert(string dir, string[] rows)
        {
            var csv = TestTable.Write(dir, "COMPOSED.CSV", rows);
            GlobalValue.ClearRepresentMeshcode();
            // Only the first data row is checked here. A bad row further down therefore still
            // reaches the converter, as BrokenRowFailsTheConversion relies on.
            new CsvMaxAllFile(csv).CheckFormat(true);
            var kml = new Mesh2Kml();
            kml.setRunning(true);
            // Whole asks for one output per kind rather than one per mesh.
            return kml.ConvertKml(dir, csv, TestTable.SpeedLegend, TestTable.DepthLegend, "Title", FileSplitInfo.FileSplit.Whole);
        }

        [Fact]
        public void WritesOnePlacemarkPerRankWithHolesWhereCellsRing()
        {
            // The eight 1.00 m cells fall in one depth rank and the 4.00 m centre in another. All
            // nine cells share flow 0.20, so they fall in a single speed rank.
            var dir = TestTable.NewFolder();
            // A 3 x 3 block 1.00 m deep around one cell 4.00 m deep.
            var rows = from y in Enumerable.Range(0, 3) from x in Enumerable.Range(0, 3)
                       select TestTable.Row(20, y, x, x == 1 && y == 1 ? "4.00" : "1.00", "0.20");

            Assert.Equal(0, Convert(dir, rows.ToArray()));

            Assert.Equal(new[] { "COMPOSED_DEPTH.kml", "COMPOSED_SPEED.kml" }, Directory.GetFiles(Path.Combine(dir, "KML")).Select(Path.GetFileName).OrderBy(n => n));
            // The converter's temporary folder must be gone once conversion finishes.
            Assert.False(Directory.Exists(Constant.TempFolder));
            var doc = XDocument.Load(Path.Combine(dir, "KML", "COMPOSED_DEPTH.kml")).Root.Element(Kml + "Document");
            Assert.Equal("Title(浸水深)", doc.Element(Kml + "name").Value);
            var styleIds = doc.Elements(Kml + "Style").Select(s => "#" + (string)s.Attribute("id")).ToList();
            // The depth legend gives six styles. Colours are KML's eight hex digits in aabbggrr
            // order.
            Assert.Equal(6, styleIds.Count);
            Assert.Equal("c8c0d8ff", doc.Elements(Kml + "Style").ElementAt(1).Element(Kml + "PolyStyle").Element(Kml + "color").Value);

            var placemarks = doc.Elements(Kml + "Placemark").ToList();
            // There is one placemark for each rank that has cells, in rank order. That is why six
            // styles give only two placemarks here.
            Assert.Equal(new[] { "0.5m以上3m未満", "3m以上5m未満" }, placemarks.Select(p => p.Element(Kml + "name").Value));
            Assert.All(placemarks, p => Assert.Contains(p.Element(Kml + "styleUrl").Value, styleIds));
            var ring = placemarks[0].Descendants(Kml + "Polygon").Single();
            Assert.Single(ring.Elements(Kml + "innerBoundaryIs"));
            // A closed ring repeats its first point, so the hole around one cell has four corners
            // plus the repeat, giving five coordinates.
            var hole = ring.Element(Kml + "innerBoundaryIs").Descendants(Kml + "coordinates").Single().Value.Split(' ');
            Assert.Equal(5, hole.Length);
            // Columns 4 and 5 of cell (1,1)'s row are its P1 longitude and latitude. This corner
            // must appear on the hole's ring.
            Assert.Contains(string.Join(",", TestTable.Row(20, 1, 1, "x").Split(',').Skip(4).Take(2)), hole);
            // The deep centre cell forms a plain square with no hole.
            Assert.Empty(placemarks[1].Descendants(Kml + "innerBoundaryIs"));

            var speed = XDocument.Load(Path.Combine(dir, "KML", "COMPOSED_SPEED.kml")).Root.Element(Kml + "Document");
            Assert.Single(speed.Elements(Kml + "Placemark"));
        }

        [Fact]
        public void JaggedHoleStaysInsideTheOuterRing()
        {
            var dir = TestTable.NewFolder();
            // A 9 x 9 frame (36 outer edges) with eight teeth into its hole (44 hole edges).
            var teeth = new[] { "1,3", "1,5", "7,3", "7,5", "3,1", "5,1", "3,7", "5,7" };
            // y % 8 == 0 || x % 8 == 0 keeps rows and columns 0 and 8, which form the frame. Each
            // tooth cell touches the frame and adds two edges to the hole: 28 + 8 × 2 = 44.
            var rows = from y in Enumerable.Range(0, 9) from x in Enumerable.Range(0, 9)
                       where y % 8 == 0 || x % 8 == 0 || teeth.Contains(y + "," + x)
                       select TestTable.Row(20, y, x, "1.00", "0.20");

            Assert.Equal(0, Convert(dir, rows.ToArray()));

            var polygon = XDocument.Load(Path.Combine(dir, "KML", "COMPOSED_DEPTH.kml")).Descendants(Kml + "Polygon").Single();
            // One coordinate per unit edge plus the closing repeat gives 36 + 1 and 44 + 1, so
            // straight runs are not merged into fewer points.
            Assert.Equal(37, polygon.Element(Kml + "outerBoundaryIs").Descendants(Kml + "coordinates").Single().Value.Split(' ').Length);
            Assert.Equal(45, polygon.Element(Kml + "innerBoundaryIs").Descendants(Kml + "coordinates").Single().Value.Split(' ').Length);
        }

        [Fact]
        public void UnreadableLegendFailsTheConversion()
        {
            var dir = TestTable.NewFolder();
            var csv = TestTable.Write(dir, "COMPOSED.CSV", new[] { TestTable.Row(20, 0, 0, "1.00") });
            var legend = Path.Combine(dir, "legend.csv");
            // The second legend line has only three fields.
            File.WriteAllLines(legend, new[] { "0,0,0,0,MIN", "1,2,3" });
            var kml = new Mesh2Kml();
            kml.setRunning(true);

            Assert.Equal(-1, kml.ConvertKml(dir, csv, TestTable.SpeedLegend, legend, "Title", FileSplitInfo.FileSplit.Whole));
        }

        [Fact]
        public void BrokenRowFailsTheConversion()
        {
            var dir = TestTable.NewFolder();

            // The second row holds text in the depth column. Convert checks only the first row, so
            // the failure comes from ConvertKml itself.
            Assert.Equal(-1, Convert(dir, new[] { TestTable.Row(20, 0, 0, "1.00"), TestTable.Row(20, 0, 1, "deep") }));
        }
    }
}
