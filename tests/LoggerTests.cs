/*
 * Checks that Logger writes to a file named after today's date in yyyyMMdd.log form, skips levels
 * below the one it was built with, and writes level, source and exception text separated by tabs.
 */
using System;
using System.IO;
using LoggerLib;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void WritesOnlyAtOrAboveItsLevel()
        {
            var dir = Path.Combine(TestTable.NewFolder(), "log");
            var logger = new Logger(dir, LogLevel.Error);

            logger.Write(LogLevel.Warning, "skipped", null);
            logger.Write(LogLevel.Error, "frmMain.ComposeMain", new InvalidOperationException("broken"));

            var line = File.ReadAllLines(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Single(line);
            Assert.Contains("\tError\tfrmMain.ComposeMain\tSystem.InvalidOperationException: broken", line[0]);
        }
    }
}
