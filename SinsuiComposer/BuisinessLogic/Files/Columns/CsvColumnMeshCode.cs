/*
 * Accepts a mesh code field only when it is all digits and MeshUtility.GetSplitCount accepts it.
 * Either failure yields one NG result with the same message, and an empty list means valid.
 */
using MeshLib;
using SinsuiComposer.BuisinessLogic.Result;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// メッシュコードの列（13桁または15桁で、分割記号が分割数に対応するもの）
    /// </summary>
    class CsvColumnMeshCode : CsvColumn
    {
        public CsvColumnMeshCode(int no) : base(no)
        {
        }

        public override List<FormatCheckResult> CheckFormat(string col)
        {
            var results = new List<FormatCheckResult>();
            try
            {
                if (!Regex.IsMatch(col, "^[0-9]+$")) throw new FormatException();
                // Its result is discarded; the call is made only so that a FormatException from it
                // marks the code as invalid.
                MeshUtility.GetSplitCount(col);
            }
            catch (FormatException)
            {
                results.Add(CreateCheckedInfoNg("13桁または15桁のメッシュコードを入力してください。"));
            }
            return results;
        }
    }
}
