/*
 * Decides which outputs a FileSplit value allows for a given mesh code. Narrow meshes, whose split
 * count exceeds 40, override the flags: they allow third-mesh output only and never whole or
 * second-mesh output.
 */
using MeshLib;

namespace SinsuiComposer.Utility
{
    public class FileSplitInfo
    {
        /// <summary>
        /// ファイル出力区分
        /// </summary>
        public enum FileSplit
        {
            /// <summary>
            ///  全体
            /// </summary>
            Whole = 0x01,
            /// <summary>
            /// 2次メッシュ
            /// </summary>
            Mesh2 = 0x02,
            /// <summary>
            /// 3次メッシュ
            /// </summary>
            Mesh3 = 0x04,
            /// <summary>
            /// 全体 ＆　2次メッシュ
            /// </summary>
            Both = Whole | Mesh2,
        }

        /// <summary>
        /// These masks mirror the enum bit values of Whole, Mesh2 and Mesh3.
        /// </summary>
        private const int WholeMask = 0x01;
        private const int Mesh2Mask = 0x02;
        private const int Mesh3Mask = 0x04;

        /// <summary>
        /// 出力区分が全体かを判定
        /// </summary>
        public static bool IsOutputWhole(FileSplit value, string meshcode)
        {
            // 狭域メッシュは、３次メッシュを認めるため、
            // 全体管理が出来ないので、False
            if (IsNarrowMesh(meshcode)) { return false; }
            return IsOutput(value, WholeMask);
        }

        /// <summary>
        /// 出力区分が２次メッシュかを判定
        /// </summary>
        public static bool IsOutputMesh2(FileSplit value, string meshcode)
        {
            // 狭域メッシュは、３次メッシュを認めるため、
            // ２次メッシュ管理が出来ないので、False
            if (IsNarrowMesh(meshcode)) { return false; }
            return IsOutput(value, Mesh2Mask);
        }

        /// <summary>
        /// 出力区分が３次メッシュかを判定
        /// </summary>
        public static bool IsOutputMesh3(FileSplit value, string meshcode)
        {
            // 狭域メッシュのみが導く
            if (IsNarrowMesh(meshcode)) { return true; }
            // The Mesh3 flag is not consulted; this result depends on the mesh code alone.
            return false;
        }

        private static bool IsOutput(FileSplit value, int mask)
        {
            // Tests one bit. For example, Both is 0x03, so 0x03 & 0x02 is non-zero and second-mesh
            // output is on, while Whole & 0x02 is 0.
            if (((int)value & mask) == 0) { return false; }
            return true;
        }

        /// <summary>
        /// 狭域判定
        /// </summary>
        public static bool IsNarrowMesh(string meshcode)
        {
            // 空白は、デフォルト（3次メッシュとして認める）
            if (string.IsNullOrEmpty(meshcode)) { return false; }

            // ３次メッシュに変換したときに、だめな場合は狭域メッシュ
            int cnt = MeshUtility.GetSplitCount(meshcode);
            // A split count of 40 or less is not narrow, while 41 or more is.
            if (cnt <= 40) { return false; }

            return true;
        }


    }
}
