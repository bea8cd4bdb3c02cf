/*
 * Runs Mesh2Shape on small composed tables and reads the resulting .shp, .shx and .dbf files byte
 * by byte, then drives ShapefileWriter directly. Convert follows the KML tests' helper but also
 * passes the row count and split mode to ConvertMaxAllShape. Offsets follow the Shapefile layout:
 * a 100-byte header, a big-endian file code and length, then a little-endian version, type and
 * bounding box. The dBASE offsets follow its 32-byte header and 32-byte field descriptors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FeatureLib;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.Common;
using SinsuiComposer.Converter;
using SinsuiComposer.Utility;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class ShapeTests
    {
        /// <summary>
        /// Shapefile file codes, file lengths and record headers are big-endian. BitConverter uses
        /// machine order, so it cannot read them directly.
        /// </summary>
        private static int BigEndianInt(byte[] b, int offset) => (b[offset] << 24) | (b[offset + 1] << 16) | (b[offset + 2] << 8) | b[offset + 3];

        private static int Convert(string dir, FileSplitInfo.FileSplit mode, params string[] rows)
        {
            var csv = TestTable.Write(dir, "COMPOSED.CSV", rows);
            GlobalValue.ClearRepresentMeshcode();
            new CsvMaxAllFile(csv).CheckFormat(true);
            var shape = new Mesh2Shape();
            shape.setRunning(true);
            return shape.ConvertMaxAllShape(dir, csv, TestTable.SpeedLegend, TestTable.DepthLegend, rows.Length, mode);
        }

        [Fact]
        public void WritesWholeAndPerSecondMeshShapefiles()
        {
            var dir = TestTable.NewFolder();
            // Both should give one whole set plus one set per second mesh. All three cells lie in
            // 533945, which yields exactly one extra set.
            Assert.Equal(0, Convert(dir, FileSplitInfo.FileSplit.Both,
                TestTable.Row(20, 0, 0, "1.20", "0.30", "2.50"), TestTable.Row(20, 0, 1, "4.00", ""), TestTable.Row(20, 1, 1, "0.20", "2.50")));

            var names = Directory.GetFiles(Path.Combine(dir, "SHAPE")).Select(Path.GetFileName).OrderBy(n => n);
            Assert.Equal(new[] { "COMPOSED.dbf", "COMPOSED.shp", "COMPOSED.shx", "COMPOSED_533945.dbf", "COMPOSED_533945.shp", "COMPOSED_533945.shx" }, names);

            var shp = File.ReadAllBytes(Path.Combine(dir, "SHAPE", "COMPOSED.shp"));
            Assert.Equal(9994, BigEndianInt(shp, 0));
            // The file length is counted in 16-bit words, hence bytes / 2. Version 1000 and shape
            // type 5 (polygon) are little-endian.
            Assert.Equal(shp.Length / 2, BigEndianInt(shp, 24));
            Assert.Equal(1000, BitConverter.ToInt32(shp, 28));
            Assert.Equal(5, BitConverter.ToInt32(shp, 32));
            // Each record here is an 8-byte header plus 128 bytes: type 4, box 32, part count 4,
            // point count 4, part index 4 and five points × 16. So the third record starts at 100
            // + 2 × 136, and record numbers start at 1.
            Assert.Equal(3, BigEndianInt(shp, 100 + 2 * (8 + 128)));          // third record number
            // The index holds a 100-byte header plus 8 bytes per record.
            Assert.Equal(100 + 3 * 8, new FileInfo(Path.Combine(dir, "SHAPE", "COMPOSED.shx")).Length);

            var dbf = File.ReadAllBytes(Path.Combine(dir, "SHAPE", "COMPOSED.dbf"));
            Assert.Equal(3, BitConverter.ToInt32(dbf, 4));
            // Field names sit in the first 11 bytes of each 32-byte descriptor, zero-padded and in
            // Shift_JIS.
            var names6 = Enumerable.Range(0, 6).Select(i => TestTable.Sjis.GetString(dbf, 32 + 32 * i, 11).TrimEnd('\0'));
            Assert.Equal(new[] { "MESH", "標高", "浸水深", "浸水深ﾗﾝｸ", "流速", "流速ﾗﾝｸ" }, names6);
            int headerLength = BitConverter.ToInt16(dbf, 8), recordLength = BitConverter.ToInt16(dbf, 10);
            // One deletion-flag byte plus the widths of the six fields.
            Assert.Equal(1 + 13 + 10 + 10 + 2 + 10 + 2, recordLength);
            // Second record: depth 4.00 in rank 3 of the legend, empty flow written as 0.
            var record = Encoding.ASCII.GetString(dbf, headerLength + recordLength, recordLength);
            // This is cell (0,1), 5339452520001. The record holds a space flag, then right-aligned
            // values of the listed widths, with depth and flow to three decimals.
            Assert.Equal(" 5339452520001      2.00     4.000 3     0.000 1", record);
            // A 0x1A end-of-file byte follows the last of the three records.
            Assert.Equal(0x1A, dbf[headerLength + 3 * recordLength]);
        }

        [Fact]
        public void NarrowMeshesAreWrittenPerThirdMesh()
        {
            var dir = TestTable.NewFolder();
            // Split 100 uses sign 7. Cells (0,0) and (99,99) are opposite corners of one third
            // mesh, and the files are expected to be named after it alone.
            Assert.Equal(0, Convert(dir, FileSplitInfo.FileSplit.Mesh3, TestTable.Row(100, 0, 0, "1.00"), TestTable.Row(100, 99, 99, "1.00")));

            Assert.False(GlobalValue.HasMesh2());
            Assert.Equal(new[] { "COMPOSED_53394525.dbf", "COMPOSED_53394525.shp", "COMPOSED_53394525.shx" },
                Directory.GetFiles(Path.Combine(dir, "SHAPE")).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void WriterClosesRingsClockwiseAndKeepsTheBoundingBox()
        {
            var dir = TestTable.NewFolder();
            var ds = new dbfSetting();
            ds.AddField("NAME", 6, 0, 'C');
            ds.AddField("VALUE", 5, 1, 'N');
            // The calls run in this order: open, InitDbf, write records, Terminate, close.
            var writer = new ShapefileWriter(Path.Combine(dir, "t"), ShapeTypes.Polygon, ds);
            writer.ShapeFileOpen();
            writer.InitDbf();
            // These points run counter-clockwise. The expected output below reverses them to
            // clockwise and repeats the first point to close the ring.
            var ccw = new[] { new dPoint { X = 1, Y = 2 }, new dPoint { X = 3, Y = 2 }, new dPoint { X = 3, Y = 5 }, new dPoint { X = 1, Y = 5 } };
            Assert.Equal(0, writer.WritePolygon(new ShapePolyGon { Points = ccw.ToList(), Attr = new List<string> { "ab", "1.5" } }));
            Assert.Equal(0, writer.Terminate());
            writer.ShapeFileClose();

            var shp = File.ReadAllBytes(Path.Combine(dir, "t.shp"));
            // The file header's box is at offset 36, stored as Xmin, Ymin, Xmax, Ymax.
            Assert.Equal(new[] { 1.0, 2, 3, 5 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToDouble(shp, 36 + 8 * i)));
            // Offset 112 is 100 (header) + 8 (record header) + 4 (shape type), where the record's
            // own box starts. The point count follows at 148, after the box and the part count,
            // and the points start at 156, after one part index.
            Assert.Equal(new[] { 1.0, 2, 3, 5 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToDouble(shp, 112 + 8 * i)));
            Assert.Equal(5, BitConverter.ToInt32(shp, 148));
            var points = Enumerable.Range(0, 5).Select(i => (BitConverter.ToDouble(shp, 156 + 16 * i), BitConverter.ToDouble(shp, 164 + 16 * i))).ToList();
            Assert.Equal(new[] { (1.0, 2.0), (1.0, 5.0), (3.0, 5.0), (3.0, 2.0), (1.0, 2.0) }, points);

            var dbf = File.ReadAllBytes(Path.Combine(dir, "t.dbf"));
            Assert.Equal((byte)'C', dbf[32 + 11]);
            // The record begins after the 32-byte header, two 32-byte descriptors and a 1-byte
            // terminator, at 97. It holds a space flag, "ab" left-aligned in 6 characters and 1.5
            // right-aligned in 5.
            Assert.Equal(" ab      1.5", Encoding.ASCII.GetString(dbf, 32 + 64 + 1, 12));
        }
    }
}
