/*
 * xUnit tests for Mesh2ComposeMesh.ComposeMaxAllCSV. Each test writes small input tables with
 * TestTable into a fresh folder, composes them into COMPOSED.CSV there, and checks the row count,
 * depth choice, mesh codes and return code. They cover two splits merged onto the finer one, a
 * deeper value from a later file, three splits, and a stopped run.
 */
using System.IO;
using System.Linq;
using SinsuiComposer.Converter;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class ComposeTests
    {
        private static int Compose(string output, params string[] inputs)
        {
            var m2m = new Mesh2ComposeMesh();
            // Running must be set, since a stopped instance returns -2, as the last test shows.
            m2m.setRunning(true);
            return m2m.ComposeMaxAllCSV(output, Path.Combine(output, "COMPOSED.CSV"), inputs);
        }

        [Fact]
        public void ComposesTwoSplitsOntoTheCommonSplit()
        {
            var dir = TestTable.NewFolder();
            var coarse = TestTable.Write(dir, "a.csv", new[] { TestTable.Row(10, 0, 0, "1.50", "", "3.00"), TestTable.Row(10, 0, 1, "0.20") });
            var fine = TestTable.Write(dir, "b.csv", new[] { TestTable.Row(20, 0, 0, "0.40", "0.90", "9.00"), TestTable.Row(20, 5, 5, "0.70") });

            Assert.Equal(0, Compose(dir, coarse, fine));

            var path = Path.Combine(dir, "COMPOSED.CSV");
            var lines = File.ReadAllLines(path, TestTable.Sjis);
            Assert.Equal(new[] { "浸水メッシュ数", "9", TestTable.Header }, lines.Take(3));
            var rows = TestTable.ReadRows(path).ToDictionary(r => r[0]);
            // The two coarse cells cover four fine cells each, and the fine (5,5) cell adds one;
            // the fine (0,0) cell falls inside coarse (0,0), giving 4 + 4 + 1 = 9.
            Assert.Equal(9, rows.Count);
            // Cell (0,0) of split 10 covers four split-20 cells; the finer file's shallower value
            // does not replace it, and its ground level and flow (empty) stay from the first file.
            Assert.Equal(new[] { "3.00", "1.50", "" }, rows["5339452520000"].Skip(1).Take(3));
            Assert.Equal("1.50", rows["5339452520101"][2]);
            // Cells from the coarse (0,1) cell carry its 0.20 depth.
            Assert.Equal("0.20", rows["5339452520003"][2]);
            Assert.Equal("0.70", rows["5339452520505"][2]);
            // Corners come from the fine mesh code.
            Assert.Equal(TestTable.Row(20, 1, 1, "x").Split(',').Skip(4), rows["5339452520101"].Skip(4));
        }

        [Fact]
        public void DeeperValueOfALaterFileWins()
        {
            var dir = TestTable.NewFolder();
            var first = TestTable.Write(dir, "a.csv", new[] { TestTable.Row(20, 0, 0, "0.30", "0.10", "1.00") });
            var second = TestTable.Write(dir, "b.csv", new[] { TestTable.Row(20, 0, 0, "2.30", "4.00", "5.00") });

            Assert.Equal(0, Compose(dir, first, second));

            // Output columns are ground level, depth, speed: only depth 2.30 comes from the second
            // file, while ground 1.00 and speed 0.10 stay from the first.
            Assert.Equal(new[] { "1.00", "2.30", "0.10" }, TestTable.ReadRows(Path.Combine(dir, "COMPOSED.CSV")).Single().Skip(1).Take(3));
        }

        [Fact]
        public void ThreeFilesUseTheLeastCommonMultipleOfAll()
        {
            var dir = TestTable.NewFolder();
            // Rows of split 10, 20 and 40 at cells (0,3), (1,3) and (3,3).
            var inputs = new[] { 10, 20, 40 }.Select(s => TestTable.Write(dir, s + ".csv", new[] { TestTable.Row(s, s / 10 - 1, 3, "1.00") })).ToArray();

            Assert.Equal(0, Compose(dir, inputs));

            var codes = TestTable.ReadRows(Path.Combine(dir, "COMPOSED.CSV")).Select(r => r[0]).ToList();
            // 16 + 4 + 1 cells of split 40 (split sign 3), none lost.
            Assert.Equal(21, codes.Count);
            Assert.All(codes, c => Assert.Equal('3', c[8]));
            Assert.Contains("5339452530313", codes);
        }

        [Fact]
        public void StoppedRunReturnsMinusTwo()
        {
            var dir = TestTable.NewFolder();
            var input = TestTable.Write(dir, "a.csv", new[] { TestTable.Row(10, 0, 0, "1.00") });
            var m2m = new Mesh2ComposeMesh();
            m2m.setRunning(false);

            Assert.Equal(-2, m2m.ComposeMaxAllCSV(dir, Path.Combine(dir, "COMPOSED.CSV"), new[] { input }));
        }
    }
}
