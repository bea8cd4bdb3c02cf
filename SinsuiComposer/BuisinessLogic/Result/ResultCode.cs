/*
 * Outcome of one check; column checks keep only NG entries.
 */
namespace SinsuiComposer.BuisinessLogic.Result
{
    /// <summary>
    /// チェック結果コード
    /// </summary>
    public enum ResultCode
    {
        OK,
        NG,
    }
}
