/*
 * Turns a max-all CSV of flood-depth and flow-speed mesh records into polygon shapefiles in a GIS
 * subfolder of the destination, with one writer for each output mesh group. Two color files
 * classify each record's depth and speed into ranks, which are written as DBF attributes next to
 * the mesh code, elevation, depth and speed. The caller must call setRunning(true) first, because
 * the write loop checks that flag before each record. Progress runs from 0 to 90 while polygons
 * are written and from 90 to 95 while writers are terminated. Returns 0 on success, -1 on a
 * color-file or write failure, and -2 when stopped.
 */
namespace SinsuiComposer.Converter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using FeatureLib;
    using MeshLib.Entity;
    using SinsuiComposer.BuisinessLogic.Entities;
    using SinsuiComposer.BuisinessLogic.Files;
    using SinsuiComposer.Common;
    using SinsuiComposer.Utility;

    public class Mesh2Shape : Converter
    {
        /// <summary>
        /// These decimal counts are used both for the DBF field definitions and for formatting the
        /// attribute strings, so each field's declared decimals match the text written into it.
        /// </summary>
        protected const int ElevationDecimalLen = 2;
        protected const int DepthDecimalLen = 3;
        protected const int SpeedDecimalLen = 3;
        protected const int HighestwlDecimalLen = 3;
        protected const int FroudeDecimalLen = 3;
        protected static readonly string[] ShapeExtensions = new string[] { ".SHP", ".SHX", ".DBF" };
        /// <summary>
        /// The flag defaults to false, so a conversion started without setRunning(true) returns -2
        /// before it reads any record.
        /// </summary>
        protected bool isRun = false;

        public List<string> OutputFiles { get; set; }

        public List<CsvReadError> MeshReadErrors { get; protected set; } = new List<CsvReadError>();

        public List<CsvReadError> ContourReadError { get; protected set; } = new List<CsvReadError>();

        public List<CsvReadError> ColorReadError { get; protected set; } = new List<CsvReadError>();
        public string WriteError;

        public Mesh2Shape()
        {
            this.OutputFiles = new List<string>();
        }

        /// <summary>
        /// Setting the flag to false makes WriteDepthShape return -2 at its next record check.
        /// </summary>
        public void setRunning(bool isRun)
        {
            this.isRun = isRun;
        }


        /// <summary>
        /// If either color file fails to load (returns null), this returns -1 before the CSV is
        /// opened, and WriteError is left unchanged.
        /// </summary>
        public int ConvertMaxAllShape(string destFolderPath, string csvFilePath, string speedcolorfile, string depthcolorfile, int meshCount, FileSplitInfo.FileSplit outputMode)
        {
            var speedcr = ColorReader.ReadColor(speedcolorfile);
            if (speedcr == null) return -1;
            var depthcr = ColorReader.ReadColor(depthcolorfile);
            if (depthcr == null) return -1;

            return this.ConvertMaxAllShape(destFolderPath, csvFilePath, speedcr, depthcr, meshCount, outputMode);
        }

        /// <summary>
        /// The CSV is closed in finally, so it is released on success, on an early -1 or -2 return,
        /// and on an exception.
        /// </summary>
        public int ConvertMaxAllShape(string destFolderPath, string csvFilePath, ColorReader speedCr, ColorReader depthCr, int meshCount, FileSplitInfo.FileSplit outputMode)
        {
            var csv = new CsvMaxAllFile(csvFilePath);
            try
            {
                csv.Open();
                var representMeshcode = GlobalValue.GetRepresentMeshcode(GlobalValue.CsvTypes.Maxall);

                return this.WriteDepthShape(csv, destFolderPath, speedCr, depthCr, meshCount, outputMode, representMeshcode);

            }
            finally
            {
                csv.Close();
            }

        }

        /// <summary>
        /// Reads records until ReadLine returns null, writes each record as a polygon to the file
        /// of every group it belongs to, then terminates all writers. The writers are closed in
        /// finally.
        /// </summary>
        private int WriteDepthShape<T>(T csv, string destFolderPath, ColorReader speedCr, ColorReader depthCr, int meshCount, FileSplitInfo.FileSplit outputMode, string representMeshcode)
            where T : CsvCaseDepthFile
        {
            var shpFolder = Path.Combine(destFolderPath, Constant.GISDirectoryName);
            this.CreateFolder(shpFolder);
            var writers = new Dictionary<string, ShapefileWriter>();
            try
            {
                var readcount = 0.0;
                dbfSetting ds = null;
                while (true)
                {
                    if (!isRun)
                    {
                        return -2;
                    }
                    var mesh = csv.ReadLine<DepthMeshEntity>();
                    if (mesh == null) break;
                    // The DBF layout is built once, from the first record. Every file therefore
                    // gets the MESH field width of that record's mesh code.
                    if(ds == null)
                    {
                        ds = CreateDbfDepthSpeed(mesh);
                    }

                    // A mesh can fall into several groups, so it is written to several files, and
                    // readcount counts writes rather than meshes.
                    var groups = Util.GetOutputMeshGroupList(mesh, outputMode, representMeshcode);
                    foreach (var group in groups)
                    {
                        var writer = this.CreateWriter(group, csv.FilePath, shpFolder, ShapeTypes.Polygon, ds, writers);

                        var polygon = this.DepthSpeedMesh2Polygon(mesh, depthCr, speedCr);
                        if(-1 == writer.WritePolygon(polygon))
                        {
                            this.WriteError = writer.ErrorMessage;
                            return -1;
                        }
                        readcount++;
                        // Progress is sent every 100 writes and scaled to 90 using the current
                        // mesh's group count. For example, with meshCount 1000, 2 groups and
                        // readcount 1000, the value is 1000/2000*90 = 45.
                        if (readcount % 100 == 0)
                        {
                            this.NotifyProgress(Constant.GISDataOutputTitleName, Math.Round(readcount / (meshCount * groups.Count) * 90, 0));
                        }
                    }
                }

                // Stops at the first writer whose Terminate fails. The remaining writers are still
                // closed by the finally block.
                if(-1== this.TerminateShapeWriters(writers))
                {
                    return -1;
                }
            }
            finally
            {
                // Runs even after a -1 or -2 return, so the names of partly written files are also
                // added to OutputFiles.
                this.CloseShapeWriters(writers);
            }
            return 0;
        }

        protected dbfSetting CreateDbfDepthSpeed<T>(T mesh)
            where T : MeshEntity
        {
            // The field width equals the mesh code's character count, for example 10 characters
            // gives a MESH field of width 10.
            var byteLength = (byte)(mesh.MeshCode.Length);
            return CreateDbfDepthSpeed(byteLength);
        }

        /// <summary>
        /// The fields are added in the order MESH, elevation, depth, depth rank, speed, speed rank.
        /// This order must match the attribute order in DepthSpeedMesh2Polygon, because attributes
        /// are listed by position.
        /// </summary>
        protected dbfSetting CreateDbfDepthSpeed(byte meshcodeLength)
        {
            var ds = new dbfSetting();
            SetDbfMeshcode(ds, meshcodeLength);
            SetDbfAltitude(ds);
            SetDbfDepth(ds);
            SetDbfSpeed(ds);
            return ds;
        }

        protected ShapePolyGon DepthSpeedMesh2Polygon(DepthMeshEntity mesh, ColorReader depthCr, ColorReader speedCr)
        {

            // getRank places each raw value into the class defined by its color file. The
            // resulting rank is stored as an integer attribute.
            var depthRank = depthCr.getRank(mesh.FloodDepth);//浸水深
            var speedRank = speedCr.getRank(mesh.FlowSpeed);//流速

            return DepthSpeedMesh2Polygon(mesh, depthRank, speedRank);
        }

        /// <summary>
        /// Attributes are added in the same order as the DBF fields from CreateDbfDepthSpeed.
        /// Numeric values are formatted with the same decimal counts the fields declare.
        /// </summary>
        protected ShapePolyGon DepthSpeedMesh2Polygon(DepthMeshEntity mesh, int depthRank, int speedRank)
        {
            ShapePolyGon sp = new ShapePolyGon();
            sp.Points = this.Coordinate2Point(mesh);
            sp.Attr = new List<string>();
            sp.Attr.Add(mesh.MeshCode);//メッシュコード                
            sp.Attr.Add(this.ToDecimalString(mesh.Altitude, ElevationDecimalLen));//地盤
            sp.Attr.Add(this.ToDecimalString(mesh.FloodDepth, DepthDecimalLen));//浸水深
            sp.Attr.Add(depthRank.ToString());//浸水深区分
            sp.Attr.Add(this.ToDecimalString(mesh.FlowSpeed, SpeedDecimalLen));//流速
            sp.Attr.Add(speedRank.ToString());//流速区分
            return sp;
        }

        /// <summary>
        /// Returns the cached writer for the group, or opens a new one, initializes its DBF and
        /// caches it. The dictionary then holds every writer for the terminate and close steps.
        /// </summary>
        private ShapefileWriter CreateWriter(string group, string csvFilePath, string shpFolder, ShapeTypes shapeType, dbfSetting ds, Dictionary<string, ShapefileWriter> writers)
        {
            ShapefileWriter writer = null;

            if (writers.ContainsKey(group))
            {
                writer = writers[group];
            }
            else
            {
                //ファイルを新規作成
                var path = this.MakeShapeFilePath(csvFilePath, shpFolder, group);
                writer = new ShapefileWriter(path, shapeType, ds);
                writer.ShapeFileOpen();
                writer.InitDbf();
                writers.Add(group, writer);
            }
            return writer;

        }

        /// <summary>
        /// Each successful Terminate advances progress from 90 toward 95. With 4 writers, the
        /// second gives 2/4*5+90 = 92.5, which Math.Round's default to-even rounding turns into 92.
        /// </summary>
        private int TerminateShapeWriters(Dictionary<string, ShapefileWriter> writers)
        {
            var writecount = 0.0;
            //ShapefileWriter end
            foreach (var writer in writers)
            {
                if(-1 == writer.Value.Terminate())
                {
                    this.WriteError = writer.Value.ErrorMessage;
                    return -1;
                }
                writecount++;
                this.NotifyProgress(Constant.GISDataOutputTitleName, Math.Round(writecount / writers.Count * 5 + 90, 0));
            }
            return 0;
        }

        /// <summary>
        /// Sorting makes the order of OutputFiles independent of dictionary order. The list is not
        /// cleared here, so names from earlier conversions on the same instance remain.
        /// </summary>
        private void CloseShapeWriters(Dictionary<string, ShapefileWriter> writers)
        {
            foreach (var writer in writers)
            {
                writer.Value.ShapeFileClose();
                this.OutputFiles.Add(writer.Value.OutputFileName);
            }

            this.OutputFiles.Sort();
        }

        /// <summary>
        /// Combines the CSV's base name and the group, for example "case1.csv" with group "5339"
        /// gives shpFolder/case1_5339. No extension is added here.
        /// </summary>
        protected string MakeShapeFilePath(string csvFilePath, string shpFolder, string meshGroup)
        {
            var orgFileName = Path.GetFileNameWithoutExtension(csvFilePath);
            var name = this.MakeFileName(orgFileName, meshGroup);
            return Path.Combine(shpFolder, name);
        }

        /// <summary>
        /// 数値を指定した小数点以下の桁数の文字列に変換して返す
        /// </summary>
        /// <param name="value">数値</param>
        /// <param name="decimalLen">小数点以下の長さ</param>
        /// <returns></returns>
        protected string ToDecimalString(double value, int decimalLen)
        {
             // The "f" format gives fixed-point output padded to decimalLen digits, for example
             // 1.5 with 3 gives "1.500".
             return value.ToString($"f{decimalLen}");
        }

        /// <summary>
        /// 整数値を出力可能な文字列に変換して返す(Null値の場合は0を返す)
        /// </summary>
        /// <param name="value">数値</param>
        /// <returns></returns>
        protected string ToNullableString(int? value)
        {
            if (value == null)
            {
                return "0";
            }
            else
            {
                return value.ToString();
            }
        }
        /// <summary>
        /// 数値を出力可能な文字列に変換して返す(Null値の場合は小数部を0で埋めた0を返す)
        /// </summary>
        /// <param name="value">数値</param>
        /// <param name="decimalLength">小数部の長さ</param>
        /// <returns></returns>
        protected string ToNullableString(double? value, int decimalLength)
        {
            if (value == null)
            {
                // Padding to decimalLength + 2 characters leaves room for "0.", so decimalLength 3
                // gives "0.000".
                return "0.".PadRight(decimalLength + 2, '0');
            }
            else
            {
                return value.ToString();
            }
        }

        protected void SetDbfMeshcode(dbfSetting ds, byte length)
        {
            // A numeric field with 0 decimals whose width is the mesh code length passed in.
            ds.AddField("MESH", length, 0, 'N');
        }

        protected void SetDbfAltitude(dbfSetting ds)
        {
            // In a dBASE numeric field the width of 10 includes the decimal point and any sign.
            // With 2 decimals, that leaves room for up to 7 integer digits.
            ds.AddField("標高", 10, ElevationDecimalLen, 'N');
        }

        protected void SetDbfDepth(dbfSetting ds)
        {
            ds.AddField("浸水深", 10, DepthDecimalLen, 'N');
            this.SetDbfDepthRank(ds);
        }

        protected void SetDbfDepthRank(dbfSetting ds)
        {
            // A width of 2 with no decimals holds ranks from 0 to 99.
            ds.AddField("浸水深ﾗﾝｸ", 2, 0, 'N');
        }

        protected void SetDbfSpeed(dbfSetting ds)
        {
            ds.AddField("流速", 10, SpeedDecimalLen, 'N');
            this.SetDbfSpeedRank(ds);
        }
        protected void SetDbfSpeedRank(dbfSetting ds)
        {
            ds.AddField("流速ﾗﾝｸ", 2, 0, 'N');
        }

        protected List<dPoint> Coordinate2Point<T>(T mesh)
            where T : MeshEntity
        {
            // Point order follows the mesh's Coordinates, so the polygon's vertex order is
            // whatever the CSV reader produced.
            return mesh.Coordinates.Select(c => this.Coordinate2Point(c)).ToList();
        }

        /// <summary>
        /// Longitude becomes X and latitude becomes Y, matching the x/y order of GIS geographic
        /// coordinates.
        /// </summary>
        protected dPoint Coordinate2Point(CoordinateEntity coord)
        {
            return new dPoint()
            {
                X = coord.Lon,
                Y = coord.Lat
            };
        }

        protected void CreateFolder(string folderPath)
        {
            // The existence check avoids a needless CreateDirectory call. CreateDirectory also
            // creates any missing parent folders.
            if (Directory.Exists(folderPath))
            {
                return;
            }

            Directory.CreateDirectory(folderPath);
        }

        /// <summary>
        /// A null or empty group leaves the base name unchanged, so unsplit output uses the CSV's
        /// own name.
        /// </summary>
        protected virtual string MakeFileName(string name, string meshcode)
        {
            var filename = name;
            if (!string.IsNullOrEmpty(meshcode))
            {
                filename = name + "_" + meshcode;
            }
            return filename;
        }
    }
}
