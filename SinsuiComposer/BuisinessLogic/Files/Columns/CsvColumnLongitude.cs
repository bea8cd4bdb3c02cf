/*
 * Longitude field: at least one character, real or integer, from -180 to 180.
 */
namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// 経度の列（必須、-180～180）
    /// </summary>
    class CsvColumnLongitude : CsvColumnReal
    {
        public CsvColumnLongitude(int no) : base(no, min: 1, minValue: -180, maxValue: 180)
        {
        }
    }
}
