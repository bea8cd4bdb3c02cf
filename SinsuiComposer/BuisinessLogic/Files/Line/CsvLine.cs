/*
 * Describes one kind of CSV line: its line number, the number of columns a line must have, and
 * optionally the column definitions. The count is either given directly, leaving ColInfos null, or
 * derived from a BaseColDefine so that trailing columns which allow empty values become optional.
 */
using SinsuiComposer.BuisinessLogic.Files.Columns;
using SinsuiComposer.Common;
using System.Collections.Generic;
using System.Linq;

namespace SinsuiComposer.BuisinessLogic.Files.Line
{
    /// <summary>
    /// CSVファイルの行
    /// </summary>
    public class CsvLine
    {
        public int LineNo { get; set; }    // 行番号

        /// <summary>
        /// 列数
        /// </summary>
        public int ColCount { get; }
        /// <summary>
        /// This stays null with the count-only constructor, and CsvFile.CheckFormatLine then checks
        /// only the column count.
        /// </summary>
        public List<CsvColumn> ColInfos { get; }

        public CsvLine(int no, int count)
        {
            this.LineNo = no;
            this.ColCount = count;
        }

        public CsvLine(int no, CsvFile.BaseColDefine coldefine)
        {
            var colInfos = coldefine.GetCols();

            this.LineNo = no;
            this.ColCount = GetRequiredColCount(colInfos);
            this.ColInfos = colInfos;
        }

        protected int GetRequiredColCount(List<CsvColumn> cols)
        {
            var colCount = 0;

            // Columns are sorted by ColumnNo because reflection does not guarantee field order.
            // For example, with five columns where 3 and 4 allow empty and 2 does not, the loop
            // counts 2 and the method returns 5 - 2 = 3. If every column allows empty, it returns
            // 0.
            var sortedCols = cols.OrderBy(c => c.ColumnNo).ToArray();
            for(var i = sortedCols.Length - 1; 0 <= i; i--)
            {
                // 末尾から空を許容する列のみ不要と判断する 一つでも空を許容しない列があれば、それ以前はすべて必須とする
                if (sortedCols[i].AllowEmpty == false)
                {
                    break;
                }
                ++colCount;
            }
            return cols.Count - colCount;
        }
    }
}
