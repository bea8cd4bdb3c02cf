/*
 * Checks one integer CSV field in stages: character count, then integer pattern, then value range.
 * Each stage runs only when the earlier ones passed, empty text stops after the count check, and
 * only failing results are returned.
 */
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using System.Collections.Generic;

namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// 整数の列（min/maxは文字数、minValue/maxValueは値の範囲）
    /// </summary>
    class CsvColumnInt : CsvColumn
    {
        public int? Min { get; set; }
        public int? Max { get; set; }
        public int? MinValue { get; set; }
        public int? MaxValue { get; set; }

        public CsvColumnInt(int no, int? min = null, int? max = null, int? minValue = null, int? maxValue = null) : base(no)
        {
            Min = min;
            Max = max;
            MinValue = minValue;
            MaxValue = maxValue;
            // A column is optional unless a minimum length above zero is given, e.g. min: 1 makes
            // it required.
            AllowEmpty = (min ?? 0) == 0;
        }

        public override List<FormatCheckResult> CheckFormat(string col)
        {
            var results = new List<FormatCheckResult> { CheckFormatColLength(col, Min, Max) };
            // 空は文字数チェックのみ
            if (IsOk(results) && !string.IsNullOrEmpty(col))
            {
                results.Add(CheckFormatColFormat(col, Constant.IntNumberFormat));
                // The range check sees only text that already matched the integer pattern.
                if (IsOk(results)) results.Add(CheckFormatIntRange(col, MinValue, MaxValue));
            }
            // OKは返さない（CsvColumnFixと同じく、空のリストが正常）
            return results.FindAll(r => r.Result != ResultCode.OK);
        }
    }
}
