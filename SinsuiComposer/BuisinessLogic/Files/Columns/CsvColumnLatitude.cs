/*
 * Latitude field: at least one character, real or integer, from -90 to 90.
 */
namespace SinsuiComposer.BuisinessLogic.Files.Columns
{
    /// <summary>
    /// 緯度の列（必須、-90～90）
    /// </summary>
    class CsvColumnLatitude : CsvColumnReal
    {
        public CsvColumnLatitude(int no) : base(no, min: 1, minValue: -90, maxValue: 90)
        {
        }
    }
}
