namespace SinsuiComposer.BuisinessLogic.Result
{
    /// <summary>
    /// 基本チェック結果定義
    /// </summary>
    public class BaseResult
    {
        /// <summary>
        /// チェック結果
        /// </summary>
        public ResultCode Result { get; set; } = ResultCode.NG;
    }
}
