/*
 * Appends one tab-separated line per accepted message to a file named after the current day in the
 * given folder, skipping messages below the configured level. A lock serializes appends made
 * through the same instance.
 */
using System;
using System.IO;

namespace LoggerLib
{
    /// <summary>
    /// 日付ごとのログファイルに1行ずつ追記するロガー
    /// </summary>
    public class Logger
    {
        private readonly object lockObject = new object();

        /// <summary>ログフォルダ</summary>
        private readonly string folder;

        /// <summary>このレベル以上のログだけを書き込む</summary>
        private readonly LogLevel level;

        public Logger(string folder, LogLevel level)
        {
            this.folder = folder;
            this.level = level;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// 時刻、レベル、メッセージ、例外を1行で書き込む
        /// </summary>
        public void Write(LogLevel level, string message, Exception ex)
        {
            // Enum order makes Warning lower than Error, so a logger set to Error drops warnings.
            if (level < this.level)
            {
                return;
            }
            var now = DateTime.Now;
            var line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff}\t{1}\t{2}\t{3}", now, level, message,
                                     ex == null ? string.Empty : ex.ToString().Replace(Environment.NewLine, " "));
            lock (lockObject)
            {
                // The file name uses the same timestamp as the line, so each line lands in the
                // file of its own day.
                File.AppendAllText(Path.Combine(folder, now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
            }
        }
    }
}
