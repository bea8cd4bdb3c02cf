/*
 * xUnit tests for Mesh2Dxf.ConvertDXF, which writes DXF/COMPOSED.DXF under the output folder, and
 * for DxfWriter.DateTime2Julian. They read the DXF back as group-code/value line pairs. They check
 * the section layout, entity counts per layer, legend text, creation and update dates, and that
 * the outline follows cells with negative longitudes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DxfLib;
using SinsuiComposer.Converter.Mesh;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class DxfTests
    {
        [Fact]
        public void WritesBothLayersOutlineAndLegends()
        {
            var dir = TestTable.NewFolder();
            var csv = TestTable.Write(dir, "COMPOSED.CSV", new[] { TestTable.Row(20, 0, 0, "1.00", "0.20"), TestTable.Row(20, 0, 1, "4.00", ""), TestTable.Row(20, 3, 3, "0.10", "2.50") });
            var dxf = new Mesh2Dxf();
            dxf.setRunning(true);

            Assert.Equal(0, dxf.ConvertDXF(dir, csv, TestTable.SpeedLegend, TestTable.DepthLegend));

            var lines = File.ReadAllLines(Path.Combine(dir, "DXF", "COMPOSED.DXF"), TestTable.Sjis);
            // DXF alternates a group code line and a value line; codes are trimmed since they may
            // be padded.
            var pairs = Enumerable.Range(0, lines.Length / 2).Select(i => (Code: lines[2 * i].Trim(), Value: lines[2 * i + 1])).ToList();
            Assert.Equal(new[] { "SECTION", "ENDSEC", "SECTION", "ENDSEC", "EOF" },
                pairs.Where(p => p.Code == "0" && (p.Value == "SECTION" || p.Value == "ENDSEC" || p.Value == "EOF")).Select(p => p.Value));
            Assert.Equal(new[] { "HEADER", "ENTITIES" }, pairs.Where(p => p.Code == "2").Select(p => p.Value).Take(2));

            var entities = new List<string>();
            for (int i = 0; i < pairs.Count - 1; i++)
            {
                // An entity is a type pair (code 0) directly followed by its layer pair (code 8).
                if (pairs[i].Code == "0" && pairs[i + 1].Code == "8") entities.Add(pairs[i].Value + "@" + pairs[i + 1].Value);
            }
            var counts = entities.GroupBy(e => e).ToDictionary(g => g.Key, g => g.Count());
            // One SOLID per cell on each map layer, three each, including the cell whose speed is
            // empty.
            Assert.Equal(3, counts["SOLID@ryusoku_Map"]);
            Assert.Equal(3, counts["SOLID@sinsui_Map"]);
            Assert.Equal(4, counts["LINE@outline"]);
            Assert.Equal(6, counts["SOLID@hanrei_sinsui"]);
            Assert.Equal(7, counts["TEXT@hanrei_sinsui"]);
            Assert.Equal(5, counts["SOLID@hanrei_ryusoku"]);
            Assert.Contains("浸水深＿凡例", lines);

            var today = DxfWriter.DateTime2Julian(DateTime.Now);
            foreach (var name in new[] { "$TDCREATE", "$TDUPDATE" })
            {
                // Each header variable is followed by group code 40 and a Julian date within one
                // day of now.
                var index = Array.IndexOf(lines, name);
                Assert.Equal("40", lines[index + 1]);
                Assert.InRange(double.Parse(lines[index + 2]), today - 1, today + 1);
            }
        }

        [Fact]
        public void WesternTableOutsideTheOutputFolderGetsItsOutline()
        {
            // Prefixes a minus to columns 4, 6, 8 and so on, putting the cell corners west of
            // Greenwich.
            var rows = new[] { TestTable.Row(20, 0, 0, "1.00"), TestTable.Row(20, 1, 1, "2.00") }
                .Select(r => r.Split(',').Select((v, i) => i >= 4 && i % 2 == 0 ? "-" + v : v)).Select(c => string.Join(",", c));
            var csv = TestTable.Write(TestTable.NewFolder(), "COMPOSED.CSV", rows);
            // The output goes to a different folder from the input table.
            var dir = TestTable.NewFolder();
            var dxf = new Mesh2Dxf();
            dxf.setRunning(true);

            Assert.Equal(0, dxf.ConvertDXF(dir, csv, TestTable.SpeedLegend, TestTable.DepthLegend));

            var lines = File.ReadAllLines(Path.Combine(dir, "DXF", "COMPOSED.DXF"), TestTable.Sjis);
            // Finds each LINE whose layer value, two lines on, is outline. The check below reads
            // group codes 10 and 11, the x of start and end, within 16 lines of each.
            var outline = Enumerable.Range(0, lines.Length - 4).Where(i => lines[i] == "LINE" && lines[i + 2] == "outline").ToList();
            Assert.Equal(4, outline.Count);
            // Every corner of the frame lies west of Greenwich, like the cells.
            Assert.All(outline, i => Assert.All(Enumerable.Range(i, 16).Where(j => lines[j].Trim() == "10" || lines[j].Trim() == "11"),
                j => Assert.True(double.Parse(lines[j + 1]) < 0)));
        }

        [Fact]
        public void JulianDateOfKnownEpoch()
        {
            // 2451545.0 is the Julian date of the J2000 epoch, checked to 6 decimal places.
            Assert.Equal(2451545.0, DxfWriter.DateTime2Julian(new DateTime(2000, 1, 1, 12, 0, 0)), 6);
        }
    }
}
