/*
 * Handles the MAXALL file as a CsvCaseDepthFile variant registered under CsvTypes.Maxall. It
 * replaces the FlowSpeed column definition and registers mesh codes without a file-name key.
 */
using SinsuiComposer.Common;
using SinsuiComposer.BuisinessLogic.Files.Line;
using SinsuiComposer.BuisinessLogic.Files.Columns;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.Utility;

namespace SinsuiComposer.BuisinessLogic.Files
{
    class CsvMaxAllFile : CsvCaseDepthFile
    {
        public static string FileName = "MAXALL.CSV";
        protected override GlobalValue.CsvTypes CsvType { get { return GlobalValue.CsvTypes.Maxall; } }

        public CsvMaxAllFile(string filePath) : base(filePath)
        {
            // The new column keeps the old ColumnNo, so lookups by index in CheckFormatLine still
            // find it.
            LineData.Col.FlowSpeed = new CsvColumnReal(LineData.Col.FlowSpeed.ColumnNo, null, null, 0, null);
            // CsvLine captures its column list and computes ColCount in its constructor, so it
            // must be rebuilt after the column is replaced.
            LineData.LineInfo = new CsvLine(3, LineData.Col);
        }

        protected override void AppendRepresentMeshcode(string meshcode)
        {
            GlobalValue.AddRepresentMeshcode(CsvType, meshcode);
        }
    }
}
