/*
 * Turns a composed maxall CSV into KML files coloured by immersion depth and by flow speed.
 * ConvertKml loads two colour tables, splits the CSV into temporary text files by the chosen
 * output mode and format-checks each part. For each of the two properties it calls CreateMeshKml,
 * which groups cells by output key and writes one KML file per group. Mesh2Placemark ranks each
 * cell with the colour table and gathers the cells of one colour as polygons under a single
 * placemark, whose style URL matches the style built by GetStyle. The temporary folder is removed
 * on every exit, and results are 0, -1 for a missing colour table or a format error, and -2 when
 * the running flag is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureLib;
using KmlLib.Node;
using KmlLib.Writer;
using MeshLib;
using MeshLib.Entity;
using SinsuiComposer.BuisinessLogic.Entities;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.Common;
using SinsuiComposer.Utility;
using static SinsuiComposer.Utility.FileSplitInfo;
using System.IO;

namespace SinsuiComposer.Converter
{
    class Mesh2Kml : KmlConverter
    {
        /// <summary>
        /// Starts false; each divided file and each output group checks it and returns -2 while it
        /// is false, so setRunning(true) must be called first.
        /// </summary>
        protected bool isRun;

        public Mesh2Kml()
        {

        }

        /// <summary>
        /// データ属性一覧取得
        /// </summary>
        /// <param name="depthPath"></param>
        /// <param name="speedPath"></param>
        /// <returns></returns>
        protected List<DataProperty> GetDataProperty(string depthPath, string speedPath)
        {
            // Exactly two entries, depth then speed, each producing its own set of KML files;
            // ReadColor gets the colour file paths in that same order.
            var props = new List<DataProperty>
                            {
                                new DataProperty
                                {
                                    Attr = GetAttr(ConvertMode.Depth),
                                    Unit = GetUnit(ConvertMode.Depth),
                                    DataName = GetDataName(ConvertMode.Depth),
                                    ValueSelector = mesh => mesh.Depth,
                                    EntityValueSelector = mesh => mesh.FloodDepth,
                                    ColReader = ColorReader.ReadColor(depthPath)
                                },
                                new DataProperty
                                {
                                    Attr = GetAttr(ConvertMode.Speed),
                                    Unit = GetUnit(ConvertMode.Speed),
                                    DataName = GetDataName(ConvertMode.Speed),
                                    ValueSelector = mesh => mesh.Speed,
                                    EntityValueSelector = mesh => mesh.FlowSpeed,
                                    ColReader = ColorReader.ReadColor(speedPath)
                                }
                            };
            // The unit is copied only to readers that loaded, and a null reader is left for
            // ConvertKml to reject with -1.
            props.ForEach(p => { if (p.ColReader != null) p.ColReader.Unit = p.Unit; });
            return props;
        }

        /// <summary>
        /// スレッドの停止フラグをセットする
        /// </summary>
        /// <param name="isRun"></param>
        public void setRunning(bool isRun)
        {
            this.isRun = isRun;
        }

        protected bool IsOk(List<FormatCheckResult> results)
        {
            // An empty result list counts as OK.
            if (results.Any(c => c.Result != ResultCode.OK))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// （浸水想定区域図合成）maxall.csvからKML出力（色・速度）
        /// </summary>
        /// <param name="rootFolder">出力先ルートフォルダ</param>
        /// <param name="csvFilePath">maxall.csvのファイルパス</param>
        /// <param name="speedcolorfile">色・速度変換ファイルのファイルパス</param>
        /// <param name="depthcolorfile">色・水深変換ファイルのファイルパス</param>
        /// <param name="fileIdentifier">タイトル名</param>
        /// <param name="outputMode">出力モード</param>
        /// <returns></returns>
        public int ConvertKml(string rootFolder, string csvFilePath, string speedcolorfile, string depthcolorfile, string fileIdentifier, FileSplit outputMode)
        {
            // Passes 25 as the prog argument.
            return ConvertKml(rootFolder, csvFilePath, speedcolorfile, depthcolorfile, fileIdentifier, outputMode, 25);// default:25
        }

        /// <summary>
        /// （浸水想定区域図合成）maxall.csvからKML出力（色・速度）
        /// </summary>
        /// <param name="rootFolder">出力先ルートフォルダ</param>
        /// <param name="maxcsvfile">maxall.csvのファイルパス</param>
        /// <param name="speedcolorfile">色・速度変換ファイルのファイルパス</param>
        /// <param name="depthcolorfile">色・水深変換ファイルのファイルパス</param>
        /// <param name="fileIdentifier">タイトル名</param>
        /// <param name="outputMode">出力モード</param>
        /// <param name="prog">進捗率（1～99）</param>
        /// <returns></returns>
        protected int ConvertKml(string rootFolder, string maxcsvfile, string speedcolorfile, string depthcolorfile, string fileIdentifier, FileSplit outputMode, int prog)
        {
            double progval = 0.0;
            try
            {
                var props = GetDataProperty(depthcolorfile, speedcolorfile);
                // Checked before the CSV is divided, so a missing colour table returns -1 before
                // any part file is written.
                if (props.Any(p => p.ColReader == null)) return -1;

                // Writes the divided parts into Constant.TempFolder, and the loop below picks them
                // up from there with the *.txt pattern.
                new CsvMaxAllFile(maxcsvfile).csvDivide(outputMode);

                // The CSV name without extension becomes the KML file-name prefix, and the full
                // file name becomes each placemark's description.
                string subTitle = Path.GetFileNameWithoutExtension(maxcsvfile);
               string[] files = Directory.GetFiles(SinsuiComposer.Common.Constant.TempFolder, "*.txt");
                foreach (string divfile in files)
                {

                    if (isRun == false)
                    {
                        return -2;
                    }

                    // CSV読み込みとフォーマットチェック
                    CsvMaxAllFile csvFile = new CsvMaxAllFile(divfile);
                    // The divided files carry no header block, hence the no-header check; the
                    // first failing part aborts with -1, so later parts are not converted.
                    List<FormatCheckResult> results = csvFile.CheckFormatNoHeader();
                    if (!IsOk(results))
                    {
                        return -1;
                    }


                    string representMeshcode = GlobalValue.GetRepresentMeshcode(GlobalValue.CsvTypes.Maxall);
                    foreach (DataProperty prop in props)
                    {
                        #region データ編集

                        // The arguments map as follows: the subTitle parameter gets an empty
                        // string, fileName gets the CSV base name, and description gets the CSV
                        // file name with extension.
                        int retVal;
                        // Rank and colour use EntityValueSelector (FloodDepth / FlowSpeed), not
                        // ValueSelector. The -1 times mean no time span is written.
                        retVal = this.CreateMeshKml(rootFolder, "", subTitle, fileIdentifier, Path.GetFileName(maxcsvfile), prop, -1, -1,
                                                    csvFile.MeshEntities, prop.EntityValueSelector, outputMode, representMeshcode, prog);
                        if (retVal < 0) return retVal;
                    }
                    #endregion
                    // Progress counts finished divided files; for example, the 3rd of 8 gives
                    // 37.5, which Math.Round makes 38.
                    progval = progval + 1;

                    double dprog = Math.Round((progval / files.Length) * 100, 0);
                    NotifyProgress(Constant.KMLDataOutputTitleName, dprog);
                   
                }
            }
            finally
            {
                // 一時フォルダの削除
                if(Directory.Exists(Constant.TempFolder))
                {
                    // Deleted recursively on every exit path, including early returns and
                    // exceptions, so parts from this run are not left for the next one.
                    Directory.Delete(Constant.TempFolder, true);
                }

            }

            return 0;
        }

        /// <summary>
        /// KMLファイル作成
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rootFolder"></param>
        /// <param name="subTitle"></param>
        /// <param name="fileName"></param>
        /// <param name="fileIdentifier"></param>
        /// <param name="description"></param>
        /// <param name="prop"></param>
        /// <param name="timeBegin"></param>
        /// <param name="timeEnd"></param>
        /// <param name="meshs"></param>
        /// <param name="valueSelector"></param>
        /// <param name="outputMode"></param>
        /// <param name="representMeshcode"></param>
        /// <param name="prog"></param>
        /// <returns></returns>
        protected int CreateMeshKml<T>(string rootFolder, string subTitle, string fileName, string fileIdentifier, string description, DataProperty prop,
                                   int timeBegin, int timeEnd, List<T> meshs, Func<T, double> valueSelector, FileSplit outputMode, string representMeshcode, int prog) where T : MeshEntity
        {
            // All KML files go into one KML subfolder of rootFolder, which is created on demand.
            string dest = Path.Combine(rootFolder, Constant.KMLDirectoryName);
            if (!Directory.Exists(dest))
            {
                Directory.CreateDirectory(dest);
            }
            // Each dictionary entry becomes one KML file whose name ends with that entry's key.
            Dictionary<string, List<T>> outputMeshList = Util.GetOutputMeshList(meshs, outputMode, representMeshcode);
            foreach (var kv in outputMeshList)
            {
                if (isRun == false)
                {
                    return (-2);
                }
                // For example, fileName "maxall", an attribute "depth" and key "K" give
                // "maxall_DEPTH_K"; no extension is added here.
                string kmlFileName = MakeFileName(fileName + "_" + prop.Attr.ToUpper(), kv.Key);
                string kmlPath = Path.Combine(dest, kmlFileName);
                string kmlTitle = GetKmlTitle(fileIdentifier, prop.DataName, subTitle);
                // The writer is disposed for each file, so one group's file is complete before the
                // next is started.
                using (var kml = new KmlWriter(kmlPath))
                {
                    kml.Create(kmlTitle, GetStyles(prop));
                    List<Placemark> placemarks = Mesh2Placemark(kv.Value, prop, timeBegin, timeEnd, description, valueSelector);
                    kml.WritePlacemarks(placemarks);
                }

            }

            return 0;
        }

        /// <summary>
        /// KMLファイル名作成
        /// </summary>
        /// <param name="name"></param>
        /// <param name="meshcode"></param>
        /// <returns></returns>
        protected virtual string MakeFileName(string name, string meshcode)
        {
            // A null or empty key leaves the name unchanged.
            var kmlFileName = name;
            if (!String.IsNullOrEmpty(meshcode))
            {
                kmlFileName += "_" + meshcode;
            }
            return kmlFileName;
        }


        
        /// <summary>
        /// KMLスタイル作成
        /// </summary>
        /// <param name="color"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        protected override Style GetStyle(ColorReader.ColorBox color, string attr)
        {
            // The Id comes from the same CreateStyleName(attr, color) call that Mesh2Placemark
            // uses for StyleUrl, which is what ties each placemark to this style.
            Style style = new Style {Id = CreateStyleName(attr, color)};

            style.Styles = new List<StyleBase>
                               {
                                   new LineStyle()
                                       {
                                           // Outline and fill take the same four colour channels,
                                           // and the outline is given width 0.
                                           ColorAlpha = (byte)color.Alpha, 
                                           ColorBlue = (byte)color.Blue, 
                                           ColorGreen = (byte)color.Green, 
                                           ColorRed = (byte)color.Red, 
                                           Width = 0
                                       },
                                   new PolyStyle()
                                       {
                                           ColorAlpha = (byte)color.Alpha, 
                                           ColorBlue = (byte)color.Blue, 
                                           ColorGreen = (byte)color.Green, 
                                           ColorRed = (byte)color.Red
                                       }
                               };
            return style;
        }

        /// <summary>
        /// Placemarkリスト作成
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="meshs">メッシュ情報のリスト</param>
        /// <param name="prop">データ属性情報</param>
        /// <param name="timeBegin">開始時刻</param>
        /// <param name="timeEnd">終了時刻</param>
        /// <param name="description">説明</param>
        /// <param name="valueSelector">Mesh2カラー検索</param>
        /// <returns></returns>
        protected List<Placemark> Mesh2Placemark<T>(List<T> meshs, DataProperty prop, int timeBegin, int timeEnd, string description,
                                                Func<T, double> valueSelector) where T : MeshEntity
        {
            // Builds a placemark with an empty polygon list for one colour; a time span is
            // attached only when timeBegin is positive, so 0 and -1 both mean none.
            Func<ColorReader.ColorBox, Placemark> createPlacemark = color =>
                                                            {
                                                                KmlLib.Node.TimeSpan timespan = null;
                                                                if (timeBegin > 0)
                                                                {
                                                                    timespan = new KmlLib.Node.TimeSpan()
                                                                                   {
                                                                                       Begin = Minute2DateTime(timeBegin),
                                                                                       End = Minute2DateTime(timeEnd)
                                                                                   };
                                                                }
                                                                Placemark placemark = new Placemark
                                                                                          {
                                                                                              Name = color.Name,
                                                                                              Description = description,
                                                                                              StyleUrl =
                                                                                                  CreateStyleName(prop.Attr, color),
                                                                                              TimeSpan = timespan,
                                                                                              Polygons = new List<KmlLib.Node.Polygon>()
                                                                                          };
                                                                return placemark;
                                                            };

            List<Placemark> placemarks = new List<Placemark>();

            // 選択した色の数ループする
            var ranks = prop.ColReader.GetColorList().Select((c, i) => new { Rank = i, Name = c.Name }).ToList();
            foreach (var rank in ranks)
            {
                // Ranks that the colour reader marks as out of range get no placemark, so cells
                // ranked there are left out.
                if (prop.ColReader.IsOutOfRange(rank.Rank))
                    continue; // -1:範囲外エラーの色

                var targets = new { Rank = rank.Rank, Meshs = new List<MeshEntity>() };
                foreach (T mesh in meshs)
                {
                    // Matching is by colour name rather than index, so a cell lands under every
                    // rank whose name equals that of its own rank; the whole mesh list is scanned
                    // once per rank.
                    int i = prop.ColReader.getRank(valueSelector(mesh));
                    if (rank.Name == prop.ColReader.GetName(i))
                    {
                        targets.Meshs.Add(mesh);
                    }
                }

                // A colour with no cells produces no placemark.
                if (targets.Meshs.Count > 0)
                {
                    Placemark pmark = createPlacemark(prop.ColReader.GetColorList()[targets.Rank]);
                    // ポリゴンリスト
                    List<KmlLib.Node.Polygon> polygons = MeshUtility.GetPolygons(targets.Meshs, null, true).Select(p => MeshPolygon2KmlPolygon(p)).ToList();
                    pmark.Polygons.AddRange(polygons);
                    placemarks.Add(pmark);
                }
            }
            return placemarks;
        }

        /// <summary>
        /// MeshエリアのポリゴンをKMLポリゴンに変換
        /// </summary>
        /// <param name="poly">変換対象のactivepolygon</param>
        /// <returns></returns>
        protected KmlLib.Node.Polygon MeshPolygon2KmlPolygon(MeshLib.Entity.Polygon poly)
        {
            KmlLib.Node.Polygon ret = new KmlLib.Node.Polygon();
            ret.OuterBoundaryIs = new LinearRing {Coodinates = poly.OuterBoundary.Select(b => MeshCoord2KmlCoord(b)).ToList()};

            // Inner rings are added only when the mesh polygon has them; otherwise InnerBoundaryIs
            // stays unset.
            if (poly.InnerBoundary != null)
            {
                ret.InnerBoundaryIs = new List<LinearRing>();
                foreach (List<CoordinateEntity> inner in poly.InnerBoundary)
                {
                    ret.InnerBoundaryIs.Add(new LinearRing {Coodinates = inner.Select(b => MeshCoord2KmlCoord(b)).ToList()});
                }
            }

            return ret;
        }

        /// <summary>
        /// Mesh座標をKML座標に変換
        /// </summary>
        /// <param name="coord">変換対象の座標</param>
        /// <returns></returns>
        protected Coodinate MeshCoord2KmlCoord(CoordinateEntity coord)
        {
            // Only longitude and latitude are carried over, and no altitude is set.
            return new Coodinate {Longitude = coord.Lon, Latitude = coord.Lat};
        }

        /// <summary>
        /// 時間（分）をDateTimeに変換
        /// </summary>
        /// <param name="minute">変換対象の時間（単位は分）</param>
        /// <returns></returns>
        protected DateTime Minute2DateTime(int minute)
        {
            // Counts from the default DateTime value; for example, 90 gives one hour thirty
            // minutes after it.
            return new DateTime().AddMinutes(minute);
        }
    }
}
