using SinsuiComposer.BuisinessLogic.Entities;
using SinsuiComposer.BuisinessLogic.Files.Columns;
using SinsuiComposer.BuisinessLogic.Files.Line;
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using SinsuiComposer.Extensions;
using System.Collections.Generic;
using System.IO;

namespace SinsuiComposer.BuisinessLogic.Files {
    /// <summary>
    /// ケース別浸水深＋流速CSVファイル定義クラス
    /// </summary>
    public class CsvCaseDepthFile : CsvFile {

        /// <summary>
        /// CSVの種類を返す
        /// </summary>
        protected override GlobalValue.CsvTypes CsvType { get { return GlobalValue.CsvTypes.DepthSpeed; } }
        /// <summary>
        /// データ行の行番号
        /// </summary>
        protected override int DataLineNo { get { return LineData.LineInfo.LineNo; } }

        /// <summary>
        /// Receives, through CollectCsvLine, each entity whose row passed both the column checks
        /// and CheckFourCorners; a row rejected by either check never reaches this list.
        /// </summary>
        public List<DepthMeshEntity> MeshEntities { get; set; } = new List<DepthMeshEntity>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CsvCaseDepthFile(string filePath)
            : base(filePath) {
        }

        /// <summary>
        /// 行チェック
        /// （専用処理を追加）
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="isFirstDataOnly">先頭のデータ行のみチェック</param>
        protected override List<FormatCheckResult> CheckFormatLines(StreamReader reader, bool isFirstDataOnly = false) {

            // meshCount and meshLineCount are written only by the per-line overrides below, so the
            // comparison that follows reflects the lines the base pass handed to CheckFormatLine.
            var results = base.CheckFormatLines(reader, isFirstDataOnly);

            // If the count line fails validation meshCount stays 0, so any data rows also produce
            // this mismatch message. A first-data-only check reads one row, so it skips the count.
            if (!isFirstDataOnly && meshCount != meshLineCount) {
                results.Add(new FormatCheckResult(ResultCode.NG, "浸水メッシュ数と浸水メッシュ行数が一致しません。浸水メッシュ数、浸水メッシュ行のいずれかを修正してください。"));
            }
            return results;
        }

        /// <summary>
        /// 浸水メッシュ数
        /// </summary>
        private int meshCount = 0;
        /// <summary>
        /// 実際の浸水メッシュ行数
        /// </summary>
        private int meshLineCount = 0;

        #region ヘッダ、ライン定義クラス
        /// <summary>
        /// 浸水メッシュ数ヘッダ行定義
        /// </summary>
        protected class LineMeshCountHeaderDefine : BaseLineDefine {
            public LineMeshCountHeaderDefine() {
                LineInfo = new CsvLine(0, Col);
            }
            public class ColDefine : BaseColDefine {
                public new CsvColumn MeshCount = new CsvColumnFix(0, "浸水メッシュ数");
            }
            public new ColDefine Col = new ColDefine();
        }
        protected LineMeshCountHeaderDefine LineMeshCountHeader = new LineMeshCountHeaderDefine();

        /// <summary>
        /// 浸水メッシュ数定義
        /// </summary>
        protected class LineMeshCountDefine : BaseLineDefine {
            public LineMeshCountDefine() {
                LineInfo = new CsvLine(1, Col);
            }
            public class ColDefine : BaseColDefine {
                public new CsvColumn MeshCount = new CsvColumnInt(0, min: 1, max: null, minValue: 0, maxValue: null);
            }
            public new ColDefine Col = new ColDefine();
        }
        protected LineMeshCountDefine LineMeshCount = new LineMeshCountDefine();

        /// <summary>
        /// ヘッダ行定義
        /// </summary>
        protected class LineDataHeaderDefine : BaseLineDefine {
            public LineDataHeaderDefine() {
                LineInfo = new CsvLine(2, Col);
            }
            public class ColDefine : BaseColDefine {
                /// <summary>
                /// The twelve headings sit at indices 0 to 11 and match, index for index, the data
                /// columns defined in LineDataDefine.
                /// </summary>
                public new CsvColumn MeshCode = new CsvColumnFix(0, "メッシュコード");
                public new CsvColumn Altitude = new CsvColumnFix(1, "標高");
                public new CsvColumn FloodDepth = new CsvColumnFix(2, "浸水深");
                public new CsvColumn FlowSpeed = new CsvColumnFix(3, "流速");
                public new CsvColumn P1Lon = new CsvColumnFix(4, "P1経度");
                public new CsvColumn P1Lat = new CsvColumnFix(5, "P1緯度");
                public new CsvColumn P2Lon = new CsvColumnFix(6, "P2経度");
                public new CsvColumn P2Lat = new CsvColumnFix(7, "P2緯度");
                public new CsvColumn P3Lon = new CsvColumnFix(8, "P3経度");
                public new CsvColumn P3Lat = new CsvColumnFix(9, "P3緯度");
                public new CsvColumn P4Lon = new CsvColumnFix(10, "P4経度");
                public new CsvColumn P4Lat = new CsvColumnFix(11, "P4緯度");
            }
            public new ColDefine Col = new ColDefine();
        }
        protected LineDataHeaderDefine LineDataHeader = new LineDataHeaderDefine();

        /// <summary>
        /// データ行定義
        /// </summary>
        protected class LineDataDefine : BaseLineDefine {
            public LineDataDefine() {
                // DataLineNo reports this number 3 as the data-line number; every line after the
                // three header lines falls to the data-row check.
                LineInfo = new CsvLine(3, Col);
            }
            public class ColDefine : BaseColDefine {
                /// <summary>
                /// DataLine2Entity reads each value through these ColumnNo values, so moving a
                /// column here changes which entity field it fills.
                /// </summary>
                public new CsvColumn MeshCode = new CsvColumnMeshCode(0);
                public new CsvColumn Altitude = new CsvColumnReal(1);
                public new CsvColumn FloodDepth = new CsvColumnReal(2, min: 0);
                public new CsvColumn FlowSpeed = new CsvColumnReal(3, min: 0);
                public new CsvColumn P1Lon = new CsvColumnLongitude(4);
                public new CsvColumn P1Lat = new CsvColumnLatitude(5);
                public new CsvColumn P2Lon = new CsvColumnLongitude(6);
                public new CsvColumn P2Lat = new CsvColumnLatitude(7);
                public new CsvColumn P3Lon = new CsvColumnLongitude(8);
                public new CsvColumn P3Lat = new CsvColumnLatitude(9);
                public new CsvColumn P4Lon = new CsvColumnLongitude(10);
                public new CsvColumn P4Lat = new CsvColumnLatitude(11);
            }
            public new ColDefine Col = new ColDefine();
        }
        protected LineDataDefine LineData = new LineDataDefine();
        #endregion

        protected override List<FormatCheckResult> CheckFormatLine(string[] cols) {

            //指定行チェック（指定行の数値をチェックする）
            if (currentLineNo == LineMeshCountHeader.LineInfo.LineNo) {
                return CheckFormatLine(cols, LineMeshCountHeader.LineInfo.ColCount, LineMeshCountHeader.LineInfo.ColInfos);
            } else if (currentLineNo == LineMeshCount.LineInfo.LineNo) {
                var results = CheckFormatLine(cols, LineMeshCount.LineInfo.ColCount, LineMeshCount.LineInfo.ColInfos);
                // The count is taken only when IsOk reports success, otherwise meshCount keeps its
                // value; a line reading 250 sets meshCount to 250, which must later equal the
                // counted data rows.
                if (IsOk(results)) meshCount = int.Parse(cols[LineMeshCount.Col.MeshCount.ColumnNo]);
                return results;
            } else if (currentLineNo == LineDataHeader.LineInfo.LineNo) {
                return CheckFormatLine(cols, LineDataHeader.LineInfo.ColCount, LineDataHeader.LineInfo.ColInfos);
            }
            //データチェック
            else {
                return CheckFormatLineDataRow(cols);
            }
        }

        /// <summary>
        /// データ行チェック
        /// （４隅メッシュチェック、一時データチェックを追加）
        /// </summary>
        /// <param name="cols"></param>
        protected override List<FormatCheckResult> CheckFormatLineDataRow(string[] cols) {
            // Each data row is checked against the twelve data columns before anything is
            // converted.
            var results = CheckFormatLine(cols, LineData.LineInfo.ColCount, LineData.LineInfo.ColInfos);
            if (IsOk(results)) {
                // The row is counted as soon as its columns pass, before the four-corner check, so
                // a row rejected only by CheckFourCorners still counts: with three such rows and
                // one corner failure, meshLineCount is 3 while MeshEntities gains 2.
                meshLineCount++;
                var entity = DataLine2Entity<DepthMeshEntity>(cols);
                var preResult = CheckFourCorners(entity);
                // A null result from CheckFourCorners means the corners passed; a non-null one is
                // the failure to report for this row.
                if (preResult == null) {
                    //一時データ登録
                    CollectCsvLine(entity, MeshEntities);
                } else {
                    results.Add(preResult);
                }
            }

            return results;
        }

        /// <summary>
        /// データ行からエンティティに変換
        /// </summary>
        protected override T DataLine2Entity<T>(string[] cols) {

            // In CheckFormatLineDataRow this runs only after the column checks pass, which matters
            // because double.Parse throws on text it cannot read. FlowSpeed alone goes through
            // DoubleParseOrDefault, so an unparseable speed becomes 0. The final as T yields null
            // if T cannot hold a DepthMeshEntity.
            return new DepthMeshEntity {
                MeshCode = cols[LineData.Col.MeshCode.ColumnNo],
                Altitude = double.Parse(cols[LineData.Col.Altitude.ColumnNo]),
                FloodDepth = double.Parse(cols[LineData.Col.FloodDepth.ColumnNo]),
                FlowSpeed = cols[LineData.Col.FlowSpeed.ColumnNo].DoubleParseOrDefault(0),
                P1Coordinate = new MeshLib.Entity.CoordinateEntity {
                    Lon = double.Parse(cols[LineData.Col.P1Lon.ColumnNo]),
                    Lat = double.Parse(cols[LineData.Col.P1Lat.ColumnNo]),
                },
                P2Coordinate = new MeshLib.Entity.CoordinateEntity {
                    Lon = double.Parse(cols[LineData.Col.P2Lon.ColumnNo]),
                    Lat = double.Parse(cols[LineData.Col.P2Lat.ColumnNo]),
                },
                P3Coordinate = new MeshLib.Entity.CoordinateEntity {
                    Lon = double.Parse(cols[LineData.Col.P3Lon.ColumnNo]),
                    Lat = double.Parse(cols[LineData.Col.P3Lat.ColumnNo]),
                },
                P4Coordinate = new MeshLib.Entity.CoordinateEntity {
                    Lon = double.Parse(cols[LineData.Col.P4Lon.ColumnNo]),
                    Lat = double.Parse(cols[LineData.Col.P4Lat.ColumnNo]),
                }
            } as T;
        }
    }
}
