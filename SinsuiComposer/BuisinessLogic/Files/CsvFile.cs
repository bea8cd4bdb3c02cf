/*
 * Reads comma-separated files in code page 932 and splits each line into trimmed columns. It
 * serves as the base for file-specific subclasses, which override the hooks CheckFormatLine,
 * CheckFormatLineDataRow and DataLine2Entity; the base versions of these return null. Rows are
 * read with Open, then repeated ReadLine calls, then Close, or with ReadFirstLine, which wraps all
 * three. Format checks and splitting open their own readers but share currentLineNo and
 * currentLineValue with the reading path. CollectCsvLine grows the bounding box in LeftLower and
 * RightUpper, stores entities and registers representative mesh codes.
 */
using MeshLib.Entity;
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using SinsuiComposer.Utility;
using SinsuiComposer.BuisinessLogic.Files.Line;
using SinsuiComposer.BuisinessLogic.Files.Columns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SinsuiComposer.BuisinessLogic.Files
{
    /// <summary>
    /// CSVファイル操作を行うクラス
    /// </summary>
    public class CsvFile : FileBase
    {
        /// <summary>
        /// Holds the CsvLine definition that a subclass builds for its data lines.
        /// </summary>
        public class BaseLineDefine
        {
            public CsvLine LineInfo;
        }
        public class BaseColDefine
        {
            public List<CsvColumn> GetCols()
            {
                // Reflection over the runtime type's public fields returns every field that
                // currently holds a CsvColumn, including fields declared by subclasses. Null
                // fields and fields of other types are skipped, and properties are not read.
                // Callers needing column order sort by ColumnNo, as CsvLine does.
                return this.GetType().GetFields()
                                     .Where(f => f.GetValue(this) is CsvColumn)
                                     .Select(f => (CsvColumn)f.GetValue(this)).ToList();
            }
        }

        public const string Extension = ".CSV";
        /// <summary>
        /// Subclasses override this so AppendRepresentMeshcode registers mesh codes under their own
        /// type.
        /// </summary>
        protected virtual GlobalValue.CsvTypes CsvType { get { return GlobalValue.CsvTypes.None; } }
        protected FileStream stream;
        protected StreamReader reader;

        /// <summary>
        /// Starting at MaxValue and MinValue makes the first SetMinMaxCoordinate call replace all
        /// four values. Until then, LeftLower lies above and to the right of RightUpper.
        /// </summary>
        public MeshLib.Entity.CoordinateEntity LeftLower { get; set; } = new MeshLib.Entity.CoordinateEntity { Lon = double.MaxValue, Lat = double.MaxValue };
        public MeshLib.Entity.CoordinateEntity RightUpper { get; set; } = new MeshLib.Entity.CoordinateEntity { Lon = double.MinValue, Lat = double.MinValue };

        protected static Encoding Enc { get { return Encoding.GetEncoding(932); } }
        protected static char Delimiter { get { return ','; } }
        protected virtual int DataLineNo { get { return 0; } }

        /// <summary>
        /// ReadLine increments this before using it, so starting at -1 makes the first line read
        /// index 0.
        /// </summary>
        protected int currentLineNo = -1;
        protected string currentLineValue = string.Empty;

        public CsvFile(string filePath) : base(filePath) { }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        public void Open()
        {
            stream = File.OpenRead(currentFilePath);
            reader = new StreamReader(stream, Enc);
            // Resetting the counter lets a reopened file be read again from its first line.
            currentLineNo = -1;
        }

        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                // The fields are set to null, so a second Close call does nothing.
                reader = null;
            }

            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
                stream = null;
            }
        }

        public T ReadFirstLine<T>() where T : MeshEntity
        {
            try
            {
                // The finally block closes the file even when parsing throws. The result is null
                // if the file has no line at or after DataLineNo.
                Open();
                return ReadLine<T>();
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 読み込みを行う
        /// </summary>
        /// <typeparam name="T">読み込みデータ型を指定</typeparam>
        /// <returns></returns>
        public T ReadLine<T>() where T : MeshEntity
        {
            // Open must be called first, because reader is only set there. Each call consumes
            // lines until it reaches one at or past DataLineNo, converts that line and returns it.
            // At end of file it returns null.
            while (reader.Peek() >= 0)
            {
                var readResults = reader.ReadLine();
                ++currentLineNo;

                // データ行以外はスキップ
                if (currentLineNo < DataLineNo)
                {
                    continue;
                }

                var cols = GetColumns(readResults);
                var entity = DataLine2Entity<T>(cols);

                return entity;
            }
            return null;
        }

        /// <summary>
        /// 入力されたCSVファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <param name="filePath">csvファイルパス</param>
        public override List<FormatCheckResult> CheckFormatFile(string filePath, bool isFirstDataOnly = false)
        {
            // This reader is local and separate from the field used by Open and ReadLine, but
            // CheckFormatLines still resets currentLineNo.
            using (var reader = new StreamReader(filePath, Enc))
            {
                return CheckFormatLines(reader, isFirstDataOnly);
            }
        }

        /// <summary>
        /// 入力されたCSVファイルをCSVファイルに分割します。
        /// </summary>
        /// <param name="filePath">csvファイルパス</param>
        public override bool CsvDivWrite(string filePath, FileSplitInfo.FileSplit outputMode)
        {
            using (var reader = new StreamReader(filePath, Enc))
            {
                return CsvDivWriteLine(reader, outputMode);
            }
        }

        /// <summary>
        /// 入力されたCSVファイルがフォーマットに合っているかチェックを行います。
        /// </summary>
        /// <param name="filePath">csvファイルパス</param>
        public override List<FormatCheckResult> CheckFormatFileNoHeader(string filePath)
        {
            using (var reader = new StreamReader(filePath, Enc))
            {
                return CheckFormatLinesNoHeader(reader);
            }
        }

        /// <summary>
        /// CSVファイルのチェック呼び出し
        /// </summary>
        /// <param name="reader">ストリーム</param>
        /// <returns></returns>
        protected virtual List<FormatCheckResult> CheckFormatLines(StreamReader reader, bool isFirstDataOnly = false)
        {
            var errors = new List<FormatCheckResult>();

            // Line numbers stored on results are zero-based and count every physical line, header
            // lines included.
            currentLineNo = 0;
            while (reader.Peek() >= 0)
            {
                currentLineValue = reader.ReadLine();
                var cols = GetColumns(currentLineValue);
                // The result of CheckFormatLine is used with ForEach, so subclasses must override
                // it to return a list rather than the base null.
                var fileErrors = CheckFormatLine(cols);
                fileErrors.ForEach(lr => { lr.LineNo = currentLineNo; lr.LineValue = currentLineValue; });
                errors.AddRange(fileErrors);
                
                currentLineNo++;

                if (isFirstDataOnly && currentLineNo == 4)
                {
                    break;
                }
            }

            return errors;
        }

        /// <summary>
        /// CSVヘッダーがないファイルのチェック呼び出し
        /// </summary>
        /// <param name="reader">ストリーム</param>
        /// <returns></returns>
        protected virtual List<FormatCheckResult> CheckFormatLinesNoHeader(StreamReader reader)
        {
            var errors = new List<FormatCheckResult>();

            currentLineNo = 0;
            while (reader.Peek() >= 0)
            {
                currentLineValue = reader.ReadLine();
                var cols = GetColumns(currentLineValue);
                // Every line is checked as a data row, and the subclass must override
                // CheckFormatLineDataRow to return a list.
                var fileErrors = CheckFormatLineDataRow(cols);
                fileErrors.ForEach(lr => { lr.LineNo = currentLineNo; lr.LineValue = currentLineValue; });
                errors.AddRange(fileErrors);

                currentLineNo++;
            }

            return errors;
        }

        /// <summary>
        /// CSVファイルの分割呼び出し
        /// </summary>
        /// <param name="reader">ストリーム</param>
        /// <returns></returns>
        protected virtual bool CsvDivWriteLine(StreamReader reader, FileSplitInfo.FileSplit outputMode)
        {
            var writeStreams = new Dictionary<string, StreamWriter>();
            try
            {
                // One writer per key stays open in writeStreams until the finally block closes
                // them all, even if a line throws.
                currentLineNo = 0;

                //一時ファイルの削除
                if (Directory.Exists(Constant.TempFolder))
                {
                    // The whole temporary folder is removed recursively first, so files from an
                    // earlier split never receive appended lines.
                    Directory.Delete(Constant.TempFolder, true);
                }

                while (reader.Peek() >= 0)
                {
                    currentLineValue = reader.ReadLine();
                    var cols = GetColumns(currentLineValue);


                    if (currentLineNo >= 3)
                    {
                        var mesh = string.Empty;
                        switch (outputMode)
                        {
                            case FileSplitInfo.FileSplit.Mesh2:
                                // Column 0 must have at least six characters here, or eight for
                                // Mesh3, otherwise Substring throws. For any other mode the key
                                // stays empty, so all lines go to a file named ".txt".
                                mesh = cols[0].Substring(0, 6);
                                break;
                            case FileSplitInfo.FileSplit.Mesh3:
                                mesh = cols[0].Substring(0, 8);
                                break;
                            default:
                                break;
                        }

                        if (!writeStreams.ContainsKey(mesh))
                        {
                            if (!Directory.Exists(Constant.TempFolder))
                            {
                                Directory.CreateDirectory(Constant.TempFolder);
                            }

                            // StreamWriter with only a path writes UTF-8, not the Enc used to read
                            // the input.
                            var writeStream = new StreamWriter(Path.Combine(Constant.TempFolder, mesh + ".txt"));
                            writeStreams.Add(mesh, writeStream);
                            writeStreams[mesh].WriteLine(currentLineValue);
                        }
                        else
                        {
                            writeStreams[mesh].WriteLine(currentLineValue);
                        }
                    }
                    currentLineNo++;
                }
            }
            finally
            {
                foreach(KeyValuePair<string, StreamWriter> pair in writeStreams)
                {
                    pair.Value.Close();
                }
            }

            // True is returned whenever no exception occurred, including for a file with three
            // lines or fewer.
            return true;
        }

        /// <summary>
        /// CSVファイルのフォーマットチェック（列数ベース）
        /// </summary>
        /// <param name="cols">チェック対象データ</param>
        /// <returns></returns>
        protected virtual List<FormatCheckResult> CheckFormatLine(string[] cols)
        {
            // Subclasses override this to return the check results for one line. The base returns
            // null.
            return null;
        }

        /// <summary>
        /// CSVファイルのフォーマットチェック（ヘッダーがない場合にデータ行のチェックを行う）
        /// </summary>
        /// <param name="cols">チェック対象データ</param>
        /// <returns></returns>
        protected virtual List<FormatCheckResult> CheckFormatLineDataRow(string[] cols)
        {
            return null;
        }

        /// <summary>
        /// CSVファイルのフォーマットチェック（列数ベース） チェック実行部分
        /// </summary>
        /// <param name="cols">チェック対象データ</param>
        /// <returns></returns>
        protected List<FormatCheckResult> CheckFormatLine(string[] cols, int expectedColCount)
        {
            // 列数をチェック
            var results = new List<FormatCheckResult>();

            // Only the column count is checked here. The individual cell values are not checked.
            var result = CheckColCount(cols, expectedColCount);
            if (result.Result != ResultCode.OK)
            {
                results.Add(result);
            }

            return results;
        }

        protected List<FormatCheckResult> CheckFormatLine(string[] cols, int expectedColCount, List<CsvColumn> colInfos)
        {
            var results = new List<FormatCheckResult>();

            var result = CheckColCount(cols, expectedColCount);
            if (result.Result != ResultCode.OK)
            {
                results.Add(result);
            }
            else if (colInfos != null)
            {
                // Cell checks run only once the count check has passed, so a short line yields
                // just the count error. Single throws unless exactly one CsvColumn has ColumnNo
                // equal to i, so colInfos must be numbered 0 to Count-1 without duplicates.
                for (var i = 0; i < colInfos.Count; i++)
                {
                    // Because the count check passed, cols has at least expectedColCount entries,
                    // so this test skips only definitions whose index lies beyond the end of cols.
                    // For example, with 5 definitions and a 4-column line meeting a required count
                    // of 3, column 4 is not checked.
                    if(i <= expectedColCount - 1 || i <= cols.Length - 1)
                    {
                        var subResults = colInfos.Single(ci => ci.ColumnNo == i).CheckFormat(cols[i]);
                        results.AddRange(subResults);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// 一行のデータをEntity型に変換する
        /// </summary>
        /// <typeparam name="T">パース先の型を指定</typeparam>
        /// <param name="cols">パース対象の行</param>
        /// <returns>型Tのインスタンス</returns>
        protected virtual T DataLine2Entity<T>(string[] cols) where T : MeshEntity
        {
            // Subclasses override this to build an entity from one line's columns. The base
            // returns null, so ReadLine then returns null as well.
            return null;
        }

        /// <summary>
        /// 複数行のテキストから指定の行のみをパースする
        /// </summary>
        /// <param name="lines">パース対象の複数行</param>
        /// <param name="lineNo">指定行</param>
        /// <returns></returns>
        protected static string GetLine(string[] lines, int lineNo)
        {
            // Returns null when lineNo is past the last element of lines.
            if (lines.Length < lineNo + 1)
            {
                return null;
            }

            return lines[lineNo];
        }

        /// <summary>
        /// 指定の区切り文字でパースした結果、配列に格納して返す
        /// </summary>
        /// <param name="line">パース対象のテキスト</param>
        /// <returns></returns>
        protected static string[] GetColumns(string line)
        {
            // Splits on every comma, including any inside quotes, and trims each piece. For
            // example, "a, b ,c" becomes ["a","b","c"], and an empty line gives one empty column.
            return line.Split(Delimiter).Select(col => col.Trim()).ToArray();
        }

        /// <summary>
        /// 指定の区切り文字で行を列ごとにパースし、インデックスで指定の列を取得する
        /// </summary>
        /// <param name="line">パース対象の列</param>
        /// <param name="colNo">指定の列番号</param>
        /// <param name="delimiter">区切り文字</param>
        /// <returns></returns>
        protected static string GetColumn(string line, int colNo, char delimiter)
        {
            var cols = GetColumns(line);
            // Returns null when colNo is beyond the last column.
            if (cols.Length < colNo + 1)
            {
                return null;
            }
            return cols[colNo];
        }

        /// <summary>
        /// 列数チェック
        /// </summary>
        /// <returns></returns>
        protected FormatCheckResult CheckColCount(string[] cols, int expected)
        {
            // Only too few columns fail, so extra trailing columns pass. The NG result carries no
            // column number.
            if (cols.Length < expected)
            {
                return new FormatCheckResult(ResultCode.NG, string.Format("列数は{0}にしてください。", expected));
            }

            return new FormatCheckResult(ResultCode.OK);
        }

        /// <summary>
        /// 四隅座標の相違チェック
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="mesh"></param>
        /// <returns></returns>
        protected FormatCheckResult CheckFourCorners<T>(T mesh) where T : MeshEntity
        {
            // The mesh's own CheckFourCorners decides the outcome. This method only maps that
            // outcome to a FormatCheckResult.
            var result = mesh.CheckFourCorners();
            return CreateFourCornersResult(result);
        }

        /// <summary>
        /// 四隅座標の相違チェック結果からFormatCheckResultを生成
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected FormatCheckResult CreateFourCornersResult(MeshEntity.CheckFourCornersResult result)
        {
            var message = CreateFourCornersMessage(result);
            if (!string.IsNullOrEmpty(message))
            {
                return new FormatCheckResult(ResultCode.NG, message);
            }
            // Null means the corners passed, so callers must skip null before adding the result to
            // a list.
            return null;
        }

        /// <summary>
        /// 四隅座標の相違チェック結果からメッセージを作成
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected string CreateFourCornersMessage(MeshEntity.CheckFourCornersResult result)
        {
            if (result == MeshEntity.CheckFourCornersResult.DiffWestLon) return "P1とP4は、同経度としてください。";
            if (result == MeshEntity.CheckFourCornersResult.DiffEastLon) return "P2とP3は、同経度としてください。";
            if (result == MeshEntity.CheckFourCornersResult.DiffSouthLat) return "P1とP2は、同緯度としてください。";
            if (result == MeshEntity.CheckFourCornersResult.DiffNorthLat) return "P3とP4は、同緯度としてください。";
            if (result == MeshEntity.CheckFourCornersResult.ReverseLon) return "P2はP1より大きい経度としてください。";
            if (result == MeshEntity.CheckFourCornersResult.ReverseLat) return "P4はP1より大きい緯度としてください。";
            // Any result value not listed above yields an empty string, which
            // CreateFourCornersResult treats as passing.
            return string.Empty;
        }

        /// <summary>
        /// 指定の行・文字列から、エラーメッセージを作成する
        /// </summary>
        /// <param name="lineNo">0始まり</param>
        /// <param name="line"></param>
        /// <param name="msg"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        protected static string CreateErrorMessage(int lineNo, string line, string msg, string filePath)
        {
            // lineNo is zero-based and is shown one-based. For example, lineNo 0 produces
            // "1行目:msg(line)[path]".
            var lineNoOne = lineNo + 1;
            return string.Format("{0}行目:{1}({2})[{3}]", lineNoOne, msg, line, filePath);
        }

        /// <summary>
        /// 外接矩形を更新し、データを格納して代表メッシュコードを登録する
        /// </summary>
        /// <typeparam name="T">緯経度が含まれる基底クラスを指定する</typeparam>
        /// <param name="entity">処理対象のエンティティ</param>
        /// <param name="entities">データ格納用コレクション</param>
        protected void CollectCsvLine<T>(T entity, List<T> entities)
               where T : MeshEntity
        {
            // The bounding box and the representative mesh code are updated for every entity, but
            // the entity is stored only while IsStockData is true.
            SetMinMaxCoordinate(entity);

            if (IsStockData)
            {
                entities.Add(entity);
            }

            AppendRepresentMeshcode(entity.MeshCode);
        }

        protected virtual void AppendRepresentMeshcode(string meshcode)
        {
            // The key is the file name up to its first underscore. For example, "X_1.CSV" gives
            // "X", and a name without an underscore is used whole.
            var fileName = Path.GetFileNameWithoutExtension(currentFilePath).Split('_').First();
            GlobalValue.AddRepresentMeshcode(CsvType, fileName, meshcode);
        }

        /// <summary>
        /// 処理しているファイルのメッシュ外接矩形を取得する
        /// </summary>
        /// <param name="mesh">処理したメッシュ</param>
        protected void SetMinMaxCoordinate<T>(T mesh) where T : MeshEntity
        {
            // P1 supplies the lower-left extreme and P3 the upper-right extreme. For example,
            // meshes with P1 (135,35) and (134,36) leave LeftLower at (134,35).
            if (mesh.P1Coordinate.Lon < LeftLower.Lon)
            {
                LeftLower.Lon = mesh.P1Coordinate.Lon;
            }

            if (mesh.P1Coordinate.Lat < LeftLower.Lat)
            {
                LeftLower.Lat = mesh.P1Coordinate.Lat;
            }

            if (RightUpper.Lon < mesh.P3Coordinate.Lon)
            {
                RightUpper.Lon = mesh.P3Coordinate.Lon;
            }

            if (RightUpper.Lat < mesh.P3Coordinate.Lat)
            {
                RightUpper.Lat = mesh.P3Coordinate.Lat;
            }
        }
    }
}
