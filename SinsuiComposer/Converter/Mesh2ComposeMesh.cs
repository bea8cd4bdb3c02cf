/*
 * Merges several maxall-style CSV files that may use different cell split counts into one CSV at a
 * common, finer split count. ComposeMaxAllCSV reads each file's header and takes the least common
 * multiple of the split counts. SplitMeshDataRead expands every data row into the fine cells it
 * covers and hands each one to a shared MeshCodeManager, which keeps the deepest immersion per
 * cell. OutPutSinsuiCompose then writes three header lines and one row per stored cell,
 * recomputing corner coordinates from the cell code. The isRun flag starts false, so
 * setRunning(true) must be called first, and any stop check that sees false ends the work with -2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeshLib.Entity;
using MeshLib;
using SinsuiComposer.BuisinessLogic.Result;
using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.Common;
using static SinsuiComposer.Utility.FileSplitInfo;

namespace SinsuiComposer.Converter
{
    class Mesh2ComposeMesh : Converter
    {
        /// <summary>
        /// Polled once per read line and once per written row; false at any of those checks makes
        /// the running method return -2.
        /// </summary>
        protected bool isRun;
        /// <summary>
        /// Lives only for one ComposeMaxAllCSV call: it is created before reading and set to null
        /// in that call's finally block, so OutPutSinsuiCompose can only work while that call is in
        /// progress.
        /// </summary>
        private MeshCodeManager meshCodeManager;


        public Mesh2ComposeMesh()
        {

        }

        /// <summary>
        /// スレッドの停止フラグをセットする
        /// </summary>
        /// <param name="isRun"></param>
        public void setRunning(bool isRun)
        {
            this.isRun = isRun;
        }

        /// <summary>
        /// maxall.csv合成
        /// </summary>
        /// <param name="destFolderPath">出力先フォルダ</param>
        /// <param name="csvFilePath">出力先ファイルパス</param>
        /// <param name="inputFiles">入力ファイルパスの配列</param>
        /// <returns></returns>
        public int ComposeMaxAllCSV(string destFolderPath,string csvFilePath, string[] inputFiles)
        {
            try
            {
                // Headers are read in the given order, and the first one later supplies the
                // output's title and column header line, so inputFiles must hold at least one
                // path.
                List<MaxCSVHeader> headerList = GetMaxCSVHeaderList(inputFiles);
                // The fine split count every file is expanded to; for example, files split 20 and
                // 50 both become 100.
                int lcm = GetTargetSplitCnt(headerList);
                int retVal = 0;
                meshCodeManager = new MeshCodeManager();
                for (int i = 0; i < headerList.Count; i++)
                {
                    // A negative result (-2 on stop) aborts at once, so later files are not read
                    // and nothing is written.
                    retVal = SplitMeshDataRead(lcm, headerList[i]);
                    if(retVal < 0)
                    {
                        return retVal;
                    }
                }

                // meshCount is the number of distinct fine cells gathered, not the sum of the
                // input counts, because a cell covered by more than one file is merged into one
                // entry.
                MaxCSVHeader newHeader = new MaxCSVHeader()
                                         {
                                             csvHeader = headerList[0].csvHeader,
                                             csvTitle = headerList[0].csvTitle,
                                             meshCount = this.meshCodeManager.Count()
                                         };
                if(!Directory.Exists(destFolderPath))
                {
                    Directory.CreateDirectory(destFolderPath);
                }
                // Reads this.meshCodeManager, so it must run here, before the finally block clears
                // it.
                retVal = OutPutSinsuiCompose(destFolderPath, Constant.TempFolder, csvFilePath, newHeader);
                return retVal;

            }
            finally
            {
                // Cleared in finally so the dictionaries are dropped even when a parse throws or
                // the read stops early.
                this.meshCodeManager = null;
            }
        }

        private List<MaxCSVHeader> GetMaxCSVHeaderList(string[] inputFiles)
        {
            List<MaxCSVHeader> headerList = new List<MaxCSVHeader>();
            for (var i = 0; i < inputFiles.Length; i++)
            {
                // The header fields used later are splitCount, meshCount, csvFilePath, csvTitle
                // and csvHeader.
                MaxCSVHeader header = Common.GetMaxCSVHeader(inputFiles[i]);
                headerList.Add(header);
            }
            return headerList;
        }

        /// <summary>
        /// Returns the common split count for all headers. With one file it is that file's own
        /// count; with more it is their least common multiple, for example 20 and 50 give 100.
        /// </summary>
        private int GetTargetSplitCnt(List<MaxCSVHeader> maxCSVHeaderList)
        {
            int Lcm = 0;
            for (var i = 0; i < maxCSVHeaderList.Count; i++)
            {
                // The first header seeds the value, so the multiple is taken with itself first and
                // then with each later file.
                if(i==0)
                {
                    Lcm = maxCSVHeaderList[i].splitCount;   
                }

                switch (maxCSVHeaderList.Count)
                {
                    case 0:
                        break;
                    case 1:
                        Lcm = maxCSVHeaderList[0].splitCount;
                        break;
                    default:
                        Lcm = MathCalc.getLcm(Lcm, maxCSVHeaderList[i].splitCount);// 最小公倍数
                        break;
                }
            }
            return Lcm;
        }

        private int SplitMeshDataRead(int Lcm, MaxCSVHeader csvHeader)
        {
            // The number of fine cells each original cell spans per side; Lcm is a multiple of
            // splitCount, so the division is exact, e.g. 100 / 20 = 5.
            int num = Lcm / csvHeader.splitCount;
            using (var sr = new StreamReader(csvHeader.csvFilePath, Encoding.GetEncoding("Shift_JIS")))
            {
                // Three leading lines come before the data rows, so at most meshCount + 3 lines
                // are read, and Peek ends the loop early if the file is shorter.
                for (int i = 0; i < csvHeader.meshCount + 3; i++)
                {
                    if(sr.Peek() < 0)
                    {
                        break;
                    }
                    // Checked before each line is read, so a stop request takes effect within one
                    // row.
                    if (isRun == false)
                    {
                        return (-2);
                    }
                    string readLine = sr.ReadLine();
                    if (i>2)
                    {
                        // Columns are 0 cell code, 1 elevation, 2 immersion depth, 3 flow rate
                        // (may be empty), and 4 to 11 four longitude/latitude pairs from
                        // lower-left counterclockwise to upper-left; any unparsable number throws
                        // out of the method.
                        string[] arry = readLine.Split(',').Select(x => x.Trim()).ToArray();
                        CoordinateEntity leftLower = new CoordinateEntity(double.Parse(arry[4]), double.Parse(arry[5]));
                        CoordinateEntity rightLower = new CoordinateEntity(double.Parse(arry[6]), double.Parse(arry[7]));
                        CoordinateEntity rightUpper = new CoordinateEntity(double.Parse(arry[8]), double.Parse(arry[9]));
                        CoordinateEntity leftUpper = new CoordinateEntity(double.Parse(arry[10]), double.Parse(arry[11]));
                        MaxCSVLineData4Compose lineData = new MaxCSVLineData4Compose()
                                      {
                                          meshCode = arry[0],
                                          elevation = arry[1],
                                          depthofImmersion = arry[2],
                                          flowRate = arry[3],
                                          divCount = num,
                                          meshCoord = new MeshEntity(arry[0], double.Parse(arry[2]), leftLower, rightLower, rightUpper, leftUpper),
                                          beforeSplitCount = csvHeader.splitCount,
                                          afterSplitCount = Lcm
                                      };

                        // With divCount 5, each row yields 25 fine codes, all of which get this
                        // row's values.
                        List<string> outputMeshList = GetAfterMeshCode(lineData);
                        for (int j = 0; j < outputMeshList.Count; j++)
                        {
                            decimal? flowRate = null;
                            // An empty flow column becomes null, which is written back out as an
                            // empty field.
                            if (!String.Empty.Equals(lineData.flowRate))
                            {
                                flowRate = decimal.Parse(lineData.flowRate);
                            }
                            // Each fine code gets its own MaxCSVValue, so a later depth update in
                            // MeshCodeManager changes only that cell.
                            MaxCSVValue maxCSVVal = new MaxCSVValue()
                                                    {
                                                        depthofImmersion = decimal.Parse(lineData.depthofImmersion),
                                                        elevation = decimal.Parse(lineData.elevation),
                                                        flowRate = flowRate
                                                    };
                            // If the cell already exists from an earlier row or file, only a
                            // greater depth replaces the stored one.
                            meshCodeManager.SetValue(outputMeshList[j], maxCSVVal);
                        }

                    }
                    // Progress is reported every 100 lines as a rounded percentage of meshCount +
                    // 3; for example, i = 200 with meshCount 997 gives 201 / 1000, which rounds to
                    // 20.
                    if (i % 100 == 0)
                    {
                        double prog = Math.Round((double)(i + 1) / (csvHeader.meshCount + 3) * 100, 0);
                        NotifyProgress(Constant.ComposeTitleName + "(" + csvHeader.csvFilePath + "の読み込み)", prog);
                    }
                }
            }
            return 0;

        }




        /// <summary>
        /// Builds the fine cell codes covered by one cell. The first eight characters are kept. The
        /// sub-cell Y/X indices (two digits each in a 13-character code, three digits in a
        /// 15-character code) are multiplied by divCount and then expanded over a divCount x
        /// divCount block. For example, X=3 and divCount=4 give X 12..15.
        /// </summary>
        private List<string> GetAfterMeshCode(MaxCSVLineData4Compose data)
        {
            List<string> rtnList = new List<string>();
            int divCount = data.divCount;
            string meshcode = data.meshCode;
            string afterMeshCode = string.Empty;
            int afterSplitCount = data.afterSplitCount;
            int meshX = 0;
            int meshY = 0;
            int startX = 0;
            int startY = 0;
            int digits = 0;
            // The first eight characters are copied unchanged; character 8 is not read and is
            // replaced by suffix below.
            string meshCode3 = meshcode.Substring(0, 8);
            int length = meshcode.Length;
            // Any other length leaves X and Y at 0, so the block starts at the first sub-cell.
            if (length == 13)
            {
                meshY = int.Parse(meshcode.Substring(9, 2));
                meshX = int.Parse(meshcode.Substring(11, 2));
            }
            else if (length == 15)
            {
                meshY = int.Parse(meshcode.Substring(9, 3));
                meshX = int.Parse(meshcode.Substring(12, 3));
            }
            // Example: divCount 5 and Y 03 give startY 15, so rows 15 to 19 are produced.
            startX = meshX * divCount;
            startY = meshY * divCount;
            int suffix = 0;
            // Maps the target split count to the digit written after the eight-character prefix;
            // 20 and 200 share digit 2 and differ only in index width, and an unlisted count gives
            // 0.
            switch (afterSplitCount)
            {
                case 10:
                    suffix = 1;
                    break;

                case 20:
                    suffix = 2;
                    break;

                case 25:
                    suffix = 5;
                    break;

                case 40:
                    suffix = 3;
                    break;

                case 50:
                    suffix = 6;
                    break;

                case 80:
                    suffix = 4;
                    break;

                case 100:
                    suffix =7;
                    break;

                case 200:
                    suffix = 2;
                    break;

                case 250:
                    suffix = 5;
                    break;

                case 400:
                    suffix = 3;
                    break;

                case 500:
                    suffix = 6;
                    break;

                case 800:
                    suffix = 4;
                    break;

                case 1000:
                    suffix = 7;
                    break;
                default:
                    suffix = 0;
                    break;
            }
            // Counts up to 100 use two-digit indices and counts of 200 and above use three; an
            // unlisted count keeps digits at 0, so its indices are written without padding.
            switch (afterSplitCount)
            {
                case 10:
                case 20:
                case 25:
                case 40:
                case 50:
                case 80:
                case 100:
                    digits = 2;
                    break;

                case 200:
                case 250:
                case 400:
                case 500:
                case 800:
                case 1000:
                    digits = 3;
                    break;
            }

            // Produces divCount × divCount codes with X in the outer loop; for example, divCount 2
            // from Y 1, X 3 gives the Y/X pairs 2/6, 3/6, 2/7 and 3/7.
            for (int i = 0; i < divCount; i++)
            {
                for (int j = 0; j < divCount; j++)
                {
                    // The code is laid out as prefix, split digit, Y, then X; j steps Y and i steps
                    // X.
                    afterMeshCode = meshCode3 + suffix.ToString() + string.Format("{0:D" + digits + "}", startY + j) + string.Format("{0:D" + digits + "}", startX + i);
                    rtnList.Add(afterMeshCode);
                }
            }
            return rtnList;
        }


        /// <summary>
        /// 浸水想定区域図合成データ出力
        /// </summary>
        /// <param name="outPutDir"></param>
        /// <param name="srcDir"></param>
        /// <param name="fileName"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public int OutPutSinsuiCompose(string outPutDir, string srcDir, string fileName, MaxCSVHeader header)
        {
            int outCount = 0;

            string outputFilePath = Path.Combine(outPutDir, fileName);
            // Any existing file at that path is overwritten, since append is false.
            using (StreamWriter writer = new StreamWriter(outputFilePath, false, Encoding.GetEncoding("Shift-JIS")))
            {
                // Writes three header lines: the title, the merged cell count and the column
                // header, which mirror the three lines skipped on read.
                writer.WriteLine(header.csvTitle);
                writer.WriteLine(header.meshCount);
                writer.WriteLine(header.csvHeader);

                // Rows follow the dictionary's enumeration order grouped by eight-character
                // prefix, and each full code is rebuilt by joining the prefix and the remainder.
                foreach (var kv3cmMeshRecord in meshCodeManager.depth)
                {
                    string meshCode3 = kv3cmMeshRecord.Key;
                    var kv4CmMeshRecord = kv3cmMeshRecord.Value;
                    foreach (var kv4cmCode in kv4CmMeshRecord)
                    {
                        string meshCode4 = kv4cmCode.Key;
                        string allMeshcode = meshCode3 + meshCode4;
                        // Checked once per row; returning -2 here leaves a partly written file.
                        if (isRun == false)
                        {
                            return (-2);
                        }

                        MaxCSVValue vals = kv4cmCode.Value;
                        string flowVal;
                        // A null flow rate is written as an empty field, so every row still has
                        // twelve columns.
                        if (!vals.flowRate.HasValue)
                        {
                            flowVal = "";
                        }
                        else
                        {
                            flowVal = vals.flowRate.ToString();
                        }
                        // Corners are recomputed from the fine code rather than taken from the
                        // input rows, then rounded to eight decimal places below.
                        MeshEntity coord = GetCoordinate(allMeshcode);

                        string outputVal = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}"
                                                         , allMeshcode
                                                         , vals.elevation
                                                         , vals.depthofImmersion
                                                         , flowVal
                                                         , Math.Round(coord.P1Coordinate.Lon, 8)
                                                         , Math.Round(coord.P1Coordinate.Lat, 8)
                                                         , Math.Round(coord.P2Coordinate.Lon, 8)
                                                         , Math.Round(coord.P2Coordinate.Lat, 8)
                                                         , Math.Round(coord.P3Coordinate.Lon, 8)
                                                         , Math.Round(coord.P3Coordinate.Lat, 8)
                                                         , Math.Round(coord.P4Coordinate.Lon, 8)
                                                         , Math.Round(coord.P4Coordinate.Lat, 8)
                                                         );
                        writer.WriteLine(outputVal);
                        outCount++;

                        // Every 100 rows, progress is the row count over meshCount + 3.
                        if (outCount % 100 == 0)
                        {
                            double prog = Math.Round((double)outCount / (header.meshCount + 3) * 100, 0);
                            NotifyProgress(Constant.ComposeTitleName + "(" + outputFilePath + "の書き込み)", prog);
                        }
                    }
                }

            }
            return 0;
        }

        /// <summary>
        /// Builds the cell's four corners from the point MeshUtility.Mesh2Lonlat returns: P1 at
        /// that point, P2 east of it, P3 north-east and P4 north, which matches the input's corner
        /// order.
        /// </summary>
        private MeshEntity GetCoordinate(string meshCode)
        {
            double longitude;
            double latitude;
            int division;
            MeshUtility.Mesh2Lonlat(meshCode, out longitude, out latitude, out division);
            // The cell size is the base mesh width and height divided by the returned division;
            // for example, a division of 10 gives cells one tenth as wide and high.
            double interval_lon = MeshUtility._3meshWidth / division; // 間隔(東西)
            double interval_lat = MeshUtility._3meshHeight / division; // 間隔(南北)
            MeshEntity meshObj = new MeshEntity
            {
                P1Coordinate = new CoordinateEntity(longitude,  latitude),
                P2Coordinate = new CoordinateEntity(longitude + interval_lon, latitude),
                P3Coordinate = new CoordinateEntity(longitude + interval_lon, latitude + interval_lat),
                P4Coordinate = new CoordinateEntity(longitude, latitude + interval_lat)
            };
            return meshObj;
        }


    }

    /// <summary>
    /// Holds one parsed input row plus its expansion data: divCount fine cells per side, and the
    /// split counts before and after composition.
    /// </summary>
    public class MaxCSVLineData4Compose
    {
        public MeshEntity meshCoord = new MeshEntity();
        public string meshCode = string.Empty;
        public string elevation = string.Empty;
        public string depthofImmersion = string.Empty;
        public string flowRate = string.Empty;
        public int divCount;
        public int beforeSplitCount;
        public int afterSplitCount;

    }

    /// <summary>
    /// The values stored for each fine cell; depthofImmersion is the only field MeshCodeManager
    /// changes after insertion.
    /// </summary>
    public class MaxCSVValue
    {
        public decimal elevation;
        public decimal depthofImmersion;
        public decimal? flowRate;
    }
}
