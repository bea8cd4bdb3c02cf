using System.IO;
using LoggerLib;

namespace SinsuiComposer.Common {
    /// <summary>
    /// 定数の定義
    /// </summary>
    public class Constant {
        /// <summary>
        /// アプリケーション名
        /// </summary>
        public static string ApplicationName {
            get {
                return "浸水想定区域図合成ツール";
            }
        }

        /// <summary>
        /// データフォルダ
        /// </summary>
        public const string DataFolder = @".\";

        /// <summary>
        /// アプリケーションルート
        /// </summary>
        public static string AppRootFolder {
            get {
                // DataFolder is relative, so the root is resolved against the current working
                // directory at each call, not the executable location.
                return Path.GetFullPath(DataFolder);
            }
        }

        /// <summary>
        /// 一時ファイルフォルダ
        /// </summary>
        public static string TempFolder {
            get {
                // The temp and legend folders follow the same root, so they move if the working
                // directory changes.
                return Path.Combine(AppRootFolder, "temp");
            }
        }

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        public static string ComposedFileName {
            get {
                return "COMPOSED.CSV";
            }
        }

        /// <summary>
        /// 凡例ファイル 整数リアルチェック用正規表現
        /// </summary>
        public const string IntNumberFormat = "^-?[0-9]*$";

        /// <summary>
        /// 凡例ファイル 実数リアルチェック用正規表現
        /// </summary>
        public const string RealNumberFormat = "^-?[0-9]+\\.[0-9]+$";

        /// <summary>
        /// 凡例ファイルフォルダ
        /// </summary>
        public static string LegendFolder {
            get {
                return Path.Combine(AppRootFolder, "legend");
            }
        }

        /// <summary>
        /// 浸水深凡例ファイル
        /// </summary>
        public const string FlooddepthLegendFileName = @"legend_flooddepth.csv";

        /// <summary>
        /// 流速凡例ファイル
        /// </summary>
        public const string FlowspeedLegendFileName = @"legend_flowspeed.csv";

        /// <summary>
        /// 浸水深単位
        /// </summary>
        public const string DepthUnit = @"m";

        /// <summary>
        /// 流速単位
        /// </summary>
        public const string SpeedUnit = @"m/s";

        /// <summary>
        /// 時間単位
        /// </summary>
        public const string TimeUnit = @"分";

        /// <summary>
        /// 出力時の小数点以下桁数指定フォーマット
        /// </summary>
        public const string DecimalFormat = "f8";

        /// <summary>
        /// 出力ダイアログタイトル
        /// </summary>
        public const string ComposeTitleName = "浸水想定区域図合成";
        /// <summary>
        /// These titles are passed with progress notifications, one per converter.
        /// </summary>
        public const string GISDataOutputTitleName = "GISデータ変換";
        public const string KMLDataOutputTitleName = "KMLデータ変換";
        public const string CADDataOutputTitleName = "CADデータ変換";

        /// <summary>
        /// 出力ファイル先フォルダ定義
        /// </summary>
        public const string GISDirectoryName = "SHAPE";
        public const string KMLDirectoryName = "KML";
        public const string CADDirectoryName = "DXF";

        /// <summary>
        /// ログレベル
        /// </summary>
        public static LogLevel LogLevel { get; set; }

        /// <summary>
        /// EPSGコード定義
        /// </summary>
        public class Projection {
            /// <summary>
            /// Both values are EPSG code strings.
            /// </summary>
            public const string WGS84 = @"EPSG:4326";
            public const string JGD2000 = @"EPSG:4612";
        }
    }
}
