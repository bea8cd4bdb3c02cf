/*
 * Holds the shared Logger, which writes under LogFolder; Log stays null until Init runs, which
 * Program.Main does at startup before the form opens.
 */
using LoggerLib;
using SinsuiComposer.Common;

namespace SinsuiComposer.Utility
{
    public class LogWriter
    {
        /// <summary>
        /// ログフォルダ名
        /// </summary>
        public const string LogFolder = @".\\log";

        /// <summary>
        /// ロガー
        /// </summary>
        public static Logger Log;

        /// <summary>
        /// ログライター初期化
        /// </summary>
        public static void Init(LogLevel level)
        {
            Log = new Logger(LogFolder, level);
        }
    }
}
