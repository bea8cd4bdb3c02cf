/*
 * Checks one real-number CSV field like the integer column does: character count first, then
 * format, then value range. Empty text stops after the count check, and only failures are
 * returned.
 */
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// 実数の列（整数形式も可。min/maxは文字数、minValue/maxValueは値の範囲）
    /// </summary>
    class CsvColumnReal : CsvColumn
    {
        public int? Min { get; set; }
        public int? Max { get; set; }
        public double? MinValue { get; set; }
        public double? MaxValue { get; set; }

        public CsvColumnReal(int no, int? min = null, int? max = null, double? minValue = null, double? maxValue = null) : base(no)
        {
            Min = min;
            Max = max;
            MinValue = minValue;
            MaxValue = maxValue;
            AllowEmpty = (min ?? 0) == 0;
        }

        public override List<FormatCheckResult> CheckFormat(string col)
        {
            var results = new List<FormatCheckResult> { CheckFormatColLength(col, Min, Max) };
            // 空は文字数チェックのみ
            if (IsOk(results) && !string.IsNullOrEmpty(col))
            {
                // Integer-form text skips the real pattern, e.g. "35" goes straight to the range
                // check while "35.5" must match RealNumberFormat.
                if (!Regex.IsMatch(col, Constant.IntNumberFormat))
                {
                    results.Add(CheckFormatColFormat(col, Constant.RealNumberFormat));
                }
                // Runs only if the format result just added, if any, is OK.
                if (IsOk(results)) results.Add(CheckFormatRealRange(col, MinValue, MaxValue));
            }
            return results.FindAll(r => r.Result != ResultCode.OK);
        }
    }
}
