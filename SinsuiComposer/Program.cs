/*
 * Defines MaxCSVHeader, which holds the header data read from a CSV, and the entry point. The
 * entry point allows one running instance through a named mutex, starts logging and then runs
 * frmMain.
 */
using System;
using System.Windows.Forms;
using SinsuiComposer.Common;
using SinsuiComposer.Utility;
using System.Threading;


namespace SinsuiComposer
{
    public class MaxCSVHeader
    {
        public int meshCount;
        public int splitCount;
        public string csvFilePath = string.Empty;
        public string csvTitle = string.Empty;
        public string csvHeader = string.Empty;
    }

    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 多重起動チェック　ここから --------------
            const string mutexName = "SinsuiComposer";

            // Records ownership so that the finally block releases the mutex only when this
            // process holds it.
            bool createdNew = false;
            Mutex mutex = new Mutex(false, mutexName);

            try
            {
                try
                {
                    // A zero timeout returns at once; false means another process holds the mutex.
                    createdNew = mutex.WaitOne(0, false);
                }
                catch (AbandonedMutexException)
                {
                    // An abandoned mutex was left by an owner that ended without releasing it;
                    // ownership passes to this thread, so startup continues.
                    createdNew = true;
                }

                if (!createdNew)
                {
                    MessageBox.Show(
                        "浸水想定区域図合成ツールは既に起動しています。",
                        Constant.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                // ログ初期化
                LogWriter.Init(Constant.LogLevel);
            
                // Windows フォーム アプリケーションのお約束
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmMain());
            }
            finally
            {
                if (createdNew)
                    mutex.ReleaseMutex();
                // Close runs on every path, including the early return for a second instance.
                mutex.Close();
            }
        }

    }
}
