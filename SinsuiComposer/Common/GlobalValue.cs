/*
 * Keeps a static registry of representative mesh codes, one per CSV type and case name, with case
 * names upper-cased so lookups ignore letter case. The overloads without a case name use the empty
 * case name. The backing dictionary starts as null, so ClearRepresentMeshcode must run before any
 * add, lookup or comparison. Codes are only added, never replaced. They are read back to compare
 * mesh split counts between types and cases, and to test whether any registered mesh is not
 * narrow.
 */
using System.Collections.Generic;
using System.Linq;
using SinsuiComposer.Utility;
using MeshLib;

namespace SinsuiComposer.Common {

    public class GlobalValue {

        /// <summary>
        /// 状態識別用定義
        /// </summary>
        public enum CsvTypes {
            None = -1,
            /// <summary>
            /// Time through MaxallTime follow DepthSpeed and take the values 1 to 5; None is -1.
            /// </summary>
            DepthSpeed = 0,
            Time,
            Dzone,
            Highestwl,
            Maxall,
            MaxallTime,
        }

        /// <summary>
        /// 判定用ケース定義（MAXALL.CSV以外は大文字小文字は区別しない）
        /// </summary>
        private const string AnonymousCaseName = "";

        /// <summary>
        /// 各CSVタイプの代表メッシュコードリスト
        /// </summary>
        private static Dictionary<CsvTypes, Dictionary<string, string>> RepresentMeshcode { get; set; }

        /// <summary>
        /// 代表メッシュコード追加
        ///   MAXALL.CSV以外はCsvTypesと代表メッシュコードのペアが、大文字小文字を区別せずに1件追加されます
        ///     ※既に同一のタイプで存在する場合は登録されない
        /// </summary>
        /// <param name="type"></param>
        /// <param name="meshcode"></param>
        public static void AddRepresentMeshcode( CsvTypes type, string meshcode ) {
            // Stores under the empty case name, the same key the single-argument lookups and
            // IsSameSizeMesh(type1, type2) use.
            AddRepresentMeshcode( type, AnonymousCaseName, meshcode );
        }
        /// <summary>
        /// 代表メッシュコード追加
        ///   CsvTypesとケースと代表メッシュコードのトリプルが、大文字小文字を区別せずに1件追加されます
        ///     ※既に同一のタイプで存在する場合は登録されない
        /// </summary>
        /// <param name="type"></param>
        /// <param name="casename"></param>
        /// <param name="meshcode"></param>
        public static void AddRepresentMeshcode( CsvTypes type, string casename, string meshcode ) {

            // casename must not be null, since ToUpper is called on it; "case1" and "CASE1" both
            // become the key CASE1.
            string key = casename.ToUpper();

            Dictionary<string, string> d;
            if( RepresentMeshcode.ContainsKey( type ) ) {
                d = RepresentMeshcode[ type ];
            } else {
                d = new Dictionary<string, string>(); 
                RepresentMeshcode.Add( type, d );
            }
            // The first code registered for a type and case wins; later adds with the same key are
            // ignored without notice.
            if( !d.ContainsKey( key )) d.Add( key, meshcode );

        }

        /// <summary>
        /// CsvTypesに対して登録されているケースの一覧を返します
        ///   登録されていない場合は、空の一覧が返ります
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetCases(CsvTypes type) {

            if( RepresentMeshcode.ContainsKey( type ) ) {
                // Returns the registry's own inner dictionary, so changes made by the caller alter
                // the registry; its keys are the upper-cased case names.
                return RepresentMeshcode[type];
            }
            // For an unregistered type a fresh empty dictionary is returned and not stored.
            return (new Dictionary<string, string>());
        }

        /// <summary>
        /// 代表メッシュコード取得（MAXALL.CSV以外用）
        /// 　CsvTypesのみで検索を行います
        /// 　存在しない場合はnullが返ります
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetRepresentMeshcode( CsvTypes type ) {
            return GetRepresentMeshcode( type, AnonymousCaseName );
        }

        /// <summary>
        /// 代表メッシュコード取得
        /// 　CsvTypesとケースで検索を行います
        /// 　存在しない場合はnullが返ります
        /// </summary>
        /// <param name="type"></param>
        /// <param name="casename"></param>
        /// <returns></returns>
        public static string GetRepresentMeshcode( CsvTypes type, string casename ) {

            string rtn = null;

            // Upper-casing here matches the keys written by AddRepresentMeshcode, so lookups
            // ignore letter case; a null casename throws.
            string key = casename.ToUpper();

            if( RepresentMeshcode.ContainsKey( type ) ) {
                if( RepresentMeshcode[ type ].ContainsKey( key ) ) {
                    rtn = RepresentMeshcode[ type ][ key ];
                }
            }
            return rtn;
        }

        /// <summary>
        /// 代表メッシュコードクリア
        /// 　全てのCsvType, ケース でクリアされます
        /// </summary>
        public static void ClearRepresentMeshcode() {
            // Replaces the registry with an empty one; this is also the only place the registry is
            // created.
            RepresentMeshcode = new Dictionary<CsvTypes, Dictionary<string, string>>();
        }

        /// <summary>
        /// メッシュサイズを比較
        ///  MAXALL.CSV以外用
        /// 　分割数で比較します
        /// </summary>
        /// <param name="type1"></param>
        /// <param name="type2"></param>
        /// <returns>ケースに対する代表メッシュがない場合はTrueを返す</returns>
        public static bool IsSameSizeMesh(CsvTypes type1, CsvTypes type2) {
            return IsSameSizeMesh(type1, AnonymousCaseName, type2, AnonymousCaseName);
        }

        /// <summary>
        /// メッシュサイズを比較
        /// 　分割数で比較します
        /// </summary>
        /// <param name="type1"></param>
        /// <param name="casename1"></param>
        /// <param name="type2"></param>
        /// <param name="casename2"></param>
        /// <returns>ケースに対する代表メッシュがない場合はTrueを返す</returns>
        public static bool IsSameSizeMesh( CsvTypes type1, string casename1, CsvTypes type2, string casename2 ) {

            string key1 = casename1.ToUpper();
            string key2 = casename2.ToUpper();

            // Any missing type or case makes the meshes count as the same size, so a comparison
            // never fails for unregistered data.
            if( RepresentMeshcode.ContainsKey( type1 ) == false ) return true;
            if( RepresentMeshcode[ type1 ].ContainsKey( key1 ) == false ) return true;
            if( RepresentMeshcode.ContainsKey( type2 ) == false ) return true;
            if( RepresentMeshcode[ type2 ].ContainsKey( key2 ) == false ) return true;

            // key1 and key2 are already upper-cased, and upper-casing them again in
            // GetRepresentMeshcode leaves them unchanged. The result is true when both codes give
            // the same split count from MeshUtility.GetSplitCount.
            int count1 = MeshUtility.GetSplitCount( GetRepresentMeshcode( type1, key1 ) );
            int count2 = MeshUtility.GetSplitCount( GetRepresentMeshcode( type2, key2 ) );

            return ( count1 == count2 );
        }

        /// <summary>
        /// 2分割以下のメッシュCSVセットがあるか
        /// </summary>
        /// <returns></returns>
        public static bool HasMesh2() {
            // Flattens the codes of every type and case; returns true as soon as one is not narrow
            // according to FileSplitInfo.IsNarrowMesh, and false for an empty registry.
            return ( RepresentMeshcode.Values.SelectMany( c => c.Values ).Any( m => !FileSplitInfo.IsNarrowMesh( m ) ) );
        }

    }
}
