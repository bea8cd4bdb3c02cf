/*
 * Checks a column whose value must equal FixValue, ignoring case. An empty FixValue accepts any
 * value, and a passing check returns an empty list.
 */
using SinsuiComposer.BuisinessLogic.Result;
using System.Collections.Generic;

namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    class CsvColumnFix : CsvColumn
    {
        public string FixValue { get; set; }

        public CsvColumnFix(int no, string fixValue) : base(no)
        {
            FixValue = fixValue;
        }
        
        public override List<FormatCheckResult> CheckFormat(string col)
        {
            var results = new List<FormatCheckResult>();

            // ToUpper is applied to both sides, so "abc" matches a FixValue of "ABC".
            if (!string.IsNullOrEmpty(FixValue) && !FixValue.ToUpper().Equals(col.ToUpper()))
            {
                return new List<FormatCheckResult> { CreateCheckedInfoNg(string.Format("\"{0}\" と入力してください。", FixValue)) };
            }
            return results;
        }
    }
}
