/*
 * Collects helpers used across the application: a single-instance check through a mutex named
 * after the executable, the caller's method name for logs, and narrow and wide string checks by
 * code page 932 byte counts. It also provides a lock test for files, a recursive file search by
 * extension, and the grouping of meshes into the output files that FileSplitInfo allows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using LoggerLib;
using SinsuiComposer.Common;
using MeshLib.Entity;
using MeshLib;

namespace SinsuiComposer.Utility
{
    public class Util
    {

        /// <summary>
        /// ワイド＆ナロー変換用のエンコード
        /// </summary>
        static readonly Encoding WideNarrowEnc = Encoding.GetEncoding(932);

        /// <summary>
        /// アプリケーションの重複チェック
        /// </summary>
        /// <remarks>
        /// 名前が重複するアプリケーションを見つけます。
        /// 起動するアプリケーションの実行ファイル名にチェックするため、
        /// 新しく起動するアプリケーション側を落とすモードになります。
        /// </remarks>
        /// <returns>True:重複あり/False:重複なし</returns>
        public static bool IsDuplicate() {
             // The mutex name is the file name of the entry executable without its extension, so
             // copies run from a renamed executable do not collide.
             if (IsDuplicate(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)))  
           {
                MessageBox.Show(
                    string.Format("{0} は既に起動しています。",Constant.ApplicationName),
                    Constant.ApplicationName);

                return true;
            } else {
                return false;
            }
        }

        private static Mutex mutex;

        /// <summary>
        /// 名前の重複する Mutex を検索する
        /// </summary>
        /// <retuns>True:重複あり/False:重複なし</retuns>
        public static bool IsDuplicate(string name) {

            // The mutex is never released or closed here; the static field keeps it from being
            // collected, so the app keeps ownership for the life of the process.
            mutex = new Mutex(false, name);
            // WaitOne with a zero timeout does not block; a false result means another process
            // owns the mutex.
            if (!mutex.WaitOne(0, false)) {
                // Mutex を取得できなかったら
                // このアプリケーションは既に起動している
                // 重複あり
                return true;
            }

            return false;
        }


        /// <summary>
        /// メソッドの完全名を取得
        /// </summary>
        public static string GetCurrentMethodFullName()
        {
            // Frame 1 is the caller of this method, so a call from btnOK_Click yields
            // SinsuiComposer.SelectSplitDialog.btnOK_Click.
            StackFrame frame = new StackTrace().GetFrame(1);

            return frame.GetMethod().DeclaringType + "." + frame.GetMethod().Name;
        }

        /// <summary>
        /// ナロー文字列かチェックする
        /// </summary>
        public static bool IsNarrow(string value)
        {
            if (string.IsNullOrEmpty(value)) { return true; }

            int length = value.Length;
            // Code page 932 uses one byte for a half-width character and two for a full-width one,
            // so equal counts mean every character is single-byte: abc gives 3 and 3, true, but aあ
            // gives 2 and 3, false.
            int length2 = WideNarrowEnc.GetByteCount(value);

            if (length == length2) { return true; }

            return false;
        }

        /// <summary>
        /// ワイド文字列かチェックする
        /// </summary>
        public static bool IsWide(string value)
        {
            if (string.IsNullOrEmpty(value)) { return true; }

            int length = value.Length;
            int length2 = WideNarrowEnc.GetByteCount(value);

            // Twice as many bytes as characters means every character is double-byte, so あい gives
            // 2 and 4, true; a null or empty string counts as both narrow and wide.
            if ((length * 2) == length2) { return true; }

            return false;
        }

        /// <summary>
        /// ロックされていないかチェックする
        /// </summary>
        public static bool IsWritable(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    // Opening for write with FileShare.None fails with an IOException while
                    // another handle has the file open, and the stream is closed at once. Only
                    // IOException is caught, and a missing file counts as writable.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.None))
                    {
                    }
                }
                catch (IOException ex)
                {
                    LogWriter.Log.Write(LogLevel.Warning, string.Format("file is locked. [{0}]", filePath), ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定フォルダ中の指定拡張子のファイルを取得
        /// </summary>
        public static List<string> GetTargetFiles(string folderPath, List<string> extensions)
        {
            // Both sides are lowercased for a case-insensitive match, and the entries must include
            // the dot, because Path.GetExtension returns it, e.g. .csv.
            List<string> exts = extensions.Select(e => e.ToLower()).ToList();
            
            return Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories)
                            .Where(f => exts.Contains(Path.GetExtension(f).ToLower()))
                            .ToList();
        }

        /// <summary>
        /// メッシュリストを分割
        /// </summary>
        public static Dictionary<string, List<T>> GetOutputMeshList<T>(List<T> meshs, FileSplitInfo.FileSplit split, string meshcode)
            where T : MeshEntity
        {
            Dictionary<string, List<T>> ret = new Dictionary<string, List<T>>();

            // Order matters: the third-mesh grouping replaces the second-mesh one, and the whole
            // list is added last under the empty-string key. Thus a non-narrow Both gives the
            // second-mesh groups plus an empty key, a narrow code gives the third-mesh groups
            // only, and a non-narrow Mesh3 alone gives an empty dictionary.
            if (FileSplitInfo.IsOutputMesh2(split, meshcode))
            {
                ret = MeshUtility.GroupByMeshcode(meshs, MeshcodeDimension.Second);
            }

            if (FileSplitInfo.IsOutputMesh3(split, meshcode))
            {
                ret = MeshUtility.GroupByMeshcode(meshs, MeshcodeDimension.Third);
            }

            if (FileSplitInfo.IsOutputWhole(split, meshcode))
            {
                ret.Add(string.Empty, meshs);
            }

            return ret;
        }

        /// <summary>
        /// メッシュキー文字列を取得
        /// </summary>
        public static List<string> GetOutputMeshGroupList<T>(T mesh, FileSplitInfo.FileSplit split, string meshcode)
            where T : MeshEntity
        {
            List<string> ret = new List<string>();

            // Returns the keys of every output file that this single mesh belongs to, matching the
            // keys GetOutputMeshList builds, with an empty string for the whole file.
            if (FileSplitInfo.IsOutputMesh2(split, meshcode))
            {
                string key = MeshUtility.GetGroupByMeshcode(mesh, MeshcodeDimension.Second);
                ret.Add(key);
            }

            if (FileSplitInfo.IsOutputMesh3(split, meshcode))
            {
                string key = MeshUtility.GetGroupByMeshcode(mesh, MeshcodeDimension.Third);
                ret.Add(key);
            }

            if (FileSplitInfo.IsOutputWhole(split, meshcode))
            {
                // 全体管理の場合は、無条件のメッシュコード
                ret.Add(string.Empty);
            }

            return ret;
        }
    }
}
