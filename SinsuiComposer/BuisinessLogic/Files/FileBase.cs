/*
 * Base class for input files that holds the file path, the IsStockData flag and an optional
 * cancellation source. The public CheckFormat, CheckFormatNoHeader and csvDivide methods first
 * check that the file exists, then call the virtual hooks CheckFormatFile, CheckFormatFileNoHeader
 * and CsvDivWrite. In this class those hooks return null or false, so subclasses must override
 * them. After a check, a "正常" OK result is appended when nothing failed, and every result is
 * stamped with the file path. Long-running subclass code can call ConfirmCancel to stop when
 * CancelSource has been cancelled.
 */
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Utility;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace SinsuiComposer.BuisinessLogic.Files
{
    /// <summary>
    /// ファイル操作を行うクラス
    /// </summary>
    public class FileBase
    {
        #region メンバ変数
        /// <summary>対象ファイル</summary>
        public string FilePath => currentFilePath;
        protected string currentFilePath = string.Empty;

        /// <summary>
        /// Read by CsvFile.CollectCsvLine: when false, parsed entities are not added to the
        /// collection, but the bounding box is still updated.
        /// </summary>
        public bool IsStockData { get; set; } = true;

        public CancellationTokenSource CancelSource { get; set; }
        #endregion


        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath"></param>
        public FileBase(string filePath)
        {
            this.currentFilePath = filePath;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 入力されたファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <returns>不正があった場合、そのエラー内容を取得できる</returns>
        public virtual List<FormatCheckResult> CheckFormat(bool isFirstDataOnly = false)
        {
            var results = new List<FormatCheckResult>();

            // A missing file yields a single NG result and the hook is not called.
            if (!File.Exists(currentFilePath))
            {
                results.Add(new FormatCheckResult(ResultCode.NG, "ファイルが存在しません。"));
            }
            else
            {
                results = CheckFormatFile(currentFilePath, isFirstDataOnly);

                // IsOk is true for an empty list, so a file with no errors gets exactly one "正常"
                // result.
                if (IsOk(results)) results.Add(new FormatCheckResult(ResultCode.OK, "正常"));
            }

            // Every result, including the missing-file result, receives the path, so callers need
            // not track which file produced it.
            results.ForEach(r => r.FilePath = currentFilePath);
            return results;
        }

        /// <summary>
        /// 入力されたファイルをメッシュ単位のファイルに分割します。
        /// </summary>
        /// <returns>分割されたかどうか</returns>
        public virtual bool csvDivide(FileSplitInfo.FileSplit outputMode)
        {
            var result = false;

            if (!File.Exists(currentFilePath))
            {
                result = false;
            }
            else
            {
                // This returns false when the file is missing, and otherwise returns whatever the
                // subclass CsvDivWrite returns.
                result = CsvDivWrite(currentFilePath, outputMode);
            }

            return result;
        }

        /// <summary>
        /// 入力されたファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <returns>不正があった場合、そのエラー内容を取得できる</returns>
        public virtual List<FormatCheckResult> CheckFormatNoHeader()
        {
            var results = new List<FormatCheckResult>();

            if (!File.Exists(currentFilePath))
            {
                results.Add(new FormatCheckResult(ResultCode.NG, "ファイルが存在しません。"));
            }
            else
            {
                results = CheckFormatFileNoHeader(currentFilePath);

                if (IsOk(results)) results.Add(new FormatCheckResult(ResultCode.OK, "正常"));
            }
            results.ForEach(r => r.FilePath = currentFilePath);
            return results;
        }


        /// <summary>
        /// 入力されたファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public virtual List<FormatCheckResult> CheckFormatFile(string filePath, bool isFirstDataOnly = false)
        {
            return null;
        }

        /// <summary>
        /// 入力されたファイルを分割します。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public virtual bool CsvDivWrite(string filePath, FileSplitInfo.FileSplit outputMode)
        {
            return false;
        }

        /// <summary>
        /// 入力されたファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public virtual List<FormatCheckResult> CheckFormatFileNoHeader(string filePath)
        {
            return null;
        }

        protected void ConfirmCancel()
        {
            if (CancelSource != null)
            {
                // When cancellation has been requested, this throws OperationCanceledException.
                // With no CancelSource it does nothing.
                CancelSource.Token.ThrowIfCancellationRequested();
            }
        }

        #endregion

        protected bool IsOk(List<FormatCheckResult> results)
        {
            if (results.Any(r => r.Result != ResultCode.OK))
            {
                return false;
            }
            return true;
        }
    }
}
