/*
 * Defines one CSV column by its zero-based index and provides reusable checks on a single cell
 * value: narrow or wide characters only, text length, integer range, real range and regex pattern.
 * Each check returns one FormatCheckResult, and any NG result carries this column's ColumnNo.
 * Subclasses override CheckFormat to combine these checks into a list for one cell, and IsOk
 * reports whether every result in such a list is OK. The base CheckFormat returns a single result
 * built with FormatCheckResult's parameterless constructor.
 */
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using SinsuiComposer.Utility;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// CSVファイルの列
    /// </summary>
    public class CsvColumn
    {
        public int ColumnNo { get; set; } // 列番号(配列のインデックスと同等)
        public CsvColumn(int no)
        {
            ColumnNo = no;
        }
        /// <summary>
        /// Read by CsvLine.GetRequiredColCount: only a trailing run of columns that allow empty
        /// values lowers the required column count for a line.
        /// </summary>
        public bool AllowEmpty { get; set; }

        public virtual List<FormatCheckResult> CheckFormat(string col)
        {
            return new List<FormatCheckResult> { new FormatCheckResult() };
        }

        protected FormatCheckResult CheckFormatColNarrowWide(string col, bool narrow, bool wide)
        {
            // When narrow and wide are both true, or both false, no character check runs and the
            // result is OK.
            if (narrow && wide == false)
            {
                if (Util.IsNarrow(col) == false)
                {
                    return CreateCheckedInfoNg("半角のみで入力してください。");
                }
            }
            else if(narrow == false && wide)
            {
                if (Util.IsWide(col) == false)
                {
                    return CreateCheckedInfoNg("全角のみで入力してください。");
                }
            }
            return new FormatCheckResult(ResultCode.OK);
        }
        protected FormatCheckResult CheckFormatColLength(string col, int? min, int? max)
        {
            // A null cell counts as length 0. For example, with min 2 and max 5, "abc" is OK and
            // "a" gives NG "2文字以上入力してください。".
            int colLength = (col == null ? 0 : col.Length);
            // With min 0, an empty cell returns OK at once, before the max check is reached.
            if(min != null && min == 0 && colLength == 0)
            {
                return new FormatCheckResult(ResultCode.OK);
            }
            else if (min != null && colLength < min)
            {
                return CreateCheckedInfoNg(string.Format("{0}文字以上入力してください。", min));
            }
            if (max != null && colLength > max)
            {
                return CreateCheckedInfoNg(string.Format("{0}文字以下で入力してください。", max));
            }
            
            return new FormatCheckResult(ResultCode.OK);
        }
        protected FormatCheckResult CheckFormatIntRange(string col, int? min, int? max)
        {
            // An empty or null cell is always OK here, so emptiness must be judged elsewhere. Any
            // other value must already be an integer string, because long.Parse throws on anything
            // else.
            if (!string.IsNullOrEmpty(col))
            {
                if (min != null && long.Parse(col) < min)
                {
                    return CreateCheckedInfoNg(string.Format("{0}以上の値を入力してください。", min));
                }
                if (max != null && long.Parse(col) > max)
                {
                    return CreateCheckedInfoNg(string.Format("{0}以下の値を入力してください。", max));
                }
            }
            return new FormatCheckResult(ResultCode.OK);
        }
        protected FormatCheckResult CheckFormatRealRange(string col, double? min, double? max)
        {
            if (!string.IsNullOrEmpty(col))
            {
                if (min != null && double.Parse(col) < min)
                {
                    // The {0:0.0} format prints the bound with one decimal place, so a min of 0
                    // shows as "0.0以上の値を入力してください。".
                    return CreateCheckedInfoNg(string.Format("{0:0.0}以上の値を入力してください。",min));
                }
                if (max != null && double.Parse(col) > max)
                {
                    return CreateCheckedInfoNg(string.Format("{0:0.0}以下の値を入力してください。",max));
                }
            }
            return new FormatCheckResult(ResultCode.OK);
        }
        protected FormatCheckResult CheckFormatColFormat(string col, string format)
        {
            // An empty format skips the check. Regex.IsMatch succeeds on a match anywhere in col,
            // so the pattern must be anchored to test the whole value.
            if (!string.IsNullOrEmpty(format) && !Regex.IsMatch(col, format))
            {
                return CreateCheckedInfoNg(string.Format("「{0}」形式で入力してください。", format));
            }
            return new FormatCheckResult(ResultCode.OK);
        }

        protected FormatCheckResult CreateCheckedInfoNg(string msg)
        {
            return new FormatCheckResult(ResultCode.NG, msg, ColumnNo);
        }
        protected bool IsOk(List<FormatCheckResult> results)
        {
            // An empty list counts as OK.
            if (results.Any(r => r.Result != ResultCode.OK))
            {
                return false;
            }
            return true;
        }
    }
}
