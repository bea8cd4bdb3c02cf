/*
 * Checks how CsvMaxAllFile validates composed result tables. Each test builds rows with
 * TestTable.Row, may overwrite one column with a bad value, writes the rows to a temporary file
 * and runs the check. NG results are then matched by column number or by message. The checker
 * registers a representative mesh code in the shared GlobalValue, so each check clears that first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class FormatCheckTests
    {
        /// <summary>
        /// Writes the one row with no header lines, which is why CheckFormatNoHeader is used rather
        /// than CheckFormat. The file is written in the same Shift_JIS encoding that
        /// TestTable.Write uses.
        /// </summary>
        private static List<FormatCheckResult> CheckRow(string row)
        {
            var dir = TestTable.NewFolder();
            var path = Path.Combine(dir, ".txt");
            File.WriteAllLines(path, new[] { row }, TestTable.Sjis);
            GlobalValue.ClearRepresentMeshcode();
            return new CsvMaxAllFile(path).CheckFormatNoHeader();
        }

        [Fact]
        public void GoodTableRegistersItsRepresentativeMeshcode()
        {
            var dir = TestTable.NewFolder();
            // The first row leaves flow empty, and the test expects it to be read as 0. The second
            // row carries a zero depth and a negative altitude, and the test expects both to pass.
            var path = TestTable.Write(dir, "COMPOSED.CSV", new[] { TestTable.Row(20, 0, 0, "1.20", ""), TestTable.Row(20, 0, 1, "0", "0.25", "-1.5") });
            GlobalValue.ClearRepresentMeshcode();
            var file = new CsvMaxAllFile(path);

            var results = file.CheckFormat();

            Assert.Equal(new[] { "正常" }, results.Select(r => r.Message));
            Assert.Equal(2, file.MeshEntities.Count);
            Assert.Equal(0, file.MeshEntities[0].FlowSpeed);
            // Expected value for cell (0,0) at split 20, as TestTable.Row builds it: prefix
            // 53394525, sign "2", then "00" and "00", giving 5339452520000.
            Assert.Equal("5339452520000", GlobalValue.GetRepresentMeshcode(GlobalValue.CsvTypes.Maxall));
            Assert.True(GlobalValue.HasMesh2());
            // Checking the first data row alone does not count the rows.
            Assert.Equal(new[] { "正常" }, new CsvMaxAllFile(path).CheckFormat(true).Select(r => r.Message));
        }

        /// <summary>
        /// Column indexes follow TestTable.Header: 0 is the mesh code, 2 the depth, 3 the flow, 4
        /// the P1 longitude and 5 the P1 latitude.
        /// </summary>
        [Theory]
        [InlineData(0, "5339452590000")]  // unknown split sign
        [InlineData(2, "abc")]            // text in the depth column
        [InlineData(3, "-1")]             // flow below 0
        [InlineData(4, "181.0")]          // longitude out of range
        [InlineData(5, "")]               // latitude missing
        public void BadValueIsReportedWithItsColumn(int column, string value)
        {
            var cols = TestTable.Row(20, 0, 0, "1.00").Split(',');
            cols[column] = value;

            var results = CheckRow(string.Join(",", cols));

            Assert.Contains(results, r => r.Result == ResultCode.NG && r.ColNo == column);
        }

        [Fact]
        public void ShortRowIsReportedByItsColumnCount()
        {
            // Take(11) drops the last column, the P4 latitude, so the row is one short of the 12
            // columns expected.
            var results = CheckRow(string.Join(",", TestTable.Row(20, 0, 0, "1.00").Split(',').Take(11)));

            Assert.Equal("列数は12にしてください。", results.Single(r => r.Result == ResultCode.NG).Message);
        }

        /// <summary>
        /// Each case moves one corner coordinate so that a pair of corners that must share a
        /// longitude or latitude no longer does. Single requires that this rule alone fails.
        /// </summary>
        [Theory]
        [InlineData(4, "139.6874", "P1とP4は、同経度としてください。")]
        [InlineData(8, "139.6874", "P2とP3は、同経度としてください。")]
        [InlineData(7, "35.6834", "P1とP2は、同緯度としてください。")]
        [InlineData(11, "35.6838", "P3とP4は、同緯度としてください。")]
        public void CornersOutOfLineGiveTheirMessage(int column, string value, string message)
        {
            var cols = TestTable.Row(20, 0, 0, "1.00").Split(',');
            cols[column] = value;

            var results = CheckRow(string.Join(",", cols));

            Assert.Equal(message, results.Single(r => r.Result == ResultCode.NG).Message);
        }

        [Fact]
        public void ReversedCornersGiveTheirMessages()
        {
            // P2 west of P1 (with P3 moved along), then P4 south of P1 (with P3 moved along).
            var lon = TestTable.Row(20, 0, 0, "1.00").Split(',');
            // Column 6 is the P2 longitude and column 8 the P3 longitude. Giving both the same
            // value keeps P2 and P3 on one longitude, so only the P1/P2 order rule fails.
            lon[6] = lon[8] = "139.6";
            var lat = TestTable.Row(20, 0, 0, "1.00").Split(',');
            // Column 11 is the P4 latitude and column 9 the P3 latitude. Moving both together
            // keeps P3 and P4 on one latitude.
            lat[11] = lat[9] = "35.6";

            Assert.Equal("P2はP1より大きい経度としてください。", CheckRow(string.Join(",", lon)).Single(r => r.Result == ResultCode.NG).Message);
            Assert.Equal("P4はP1より大きい緯度としてください。", CheckRow(string.Join(",", lat)).Single(r => r.Result == ResultCode.NG).Message);
        }
    }
}
