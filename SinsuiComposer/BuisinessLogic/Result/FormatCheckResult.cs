namespace SinsuiComposer.BuisinessLogic.Result
{
    /// <summary>
    /// フォーマットチェック結果クラス
    /// </summary>
    public class FormatCheckResult : BaseResult
    {
        #region プロパティ
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath { get; set; } = string.Empty;

        /// <summary>
        /// 行番号
        /// </summary>
        public int LineNo { get; set; } = -1;
        /// <summary>
        /// 問題行の行文字列
        /// </summary>
        public string LineValue { get; set; } = string.Empty;

        /// <summary>
        /// 列番号
        /// </summary>
        public int ColNo { get; set; } = -1;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormatCheckResult()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        public FormatCheckResult(ResultCode result)
        {
            // Each constructor chains to the shorter one and sets only its own field, so anything
            // not passed keeps its default: NG for the result, -1 for line and column numbers,
            // empty text for the strings.
            this.Result = result;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        public FormatCheckResult(ResultCode result, string msg) : this(result)
        {
            Message = msg;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <param name="colNo"></param>
        public FormatCheckResult(ResultCode result, string msg, int colNo) : this(result, msg)
        {
            ColNo = colNo;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <param name="lineNo"></param>
        /// <param name="colNo"></param>
        public FormatCheckResult(ResultCode result, string msg, int lineNo, string lineValue, int colNo) : this(result, msg, colNo)
        {
            // LineNo and LineValue are set together, so a result with a line number also carries
            // the text of that line.
            LineNo = lineNo;
            LineValue = lineValue;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <param name="filePath"></param>
        /// <param name="lineNo"></param>
        /// <param name="colNo"></param>
        public FormatCheckResult(ResultCode result, string msg, string filePath, int lineNo, string lineValue , int colNo) : this(result, msg, lineNo, lineValue, colNo)
        {
            // FilePath stays empty unless this longest constructor is used.
            FilePath = filePath;
        }
        #endregion
    }
}
