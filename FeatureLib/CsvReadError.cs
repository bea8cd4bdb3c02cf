namespace FeatureLib
{
    /// <summary>
    /// CSVファイルを読み込んだ時のエラークラス
    /// </summary>
    public class CsvReadError
    {
        /// <summary>ファイル名</summary>
        public string ErrorFile;
        /// <summary>ファイルの行番号</summary>
        public int ErrorLine;
        /// <summary>ファイルの列番号</summary>
        public int ErrorColumn;
        /// <summary>エラーメッセージ</summary>
        public string ErrorMessage;
        /// <summary>エラーが発生した値</summary>
        public string ErrorData;
    }
}
