/*
 * Reads CSV input for the composer. csvsplit splits one line into fields while honouring
 * double-quoted commas and doubled quotes. GetMaxCSVHeader reads only the first four lines of a
 * Shift_JIS file into a MaxCSVHeader, and takes the split count from the mesh code on the fourth
 * line through MeshUtility.
 */
using System;
using System.Linq;
using System.Text;

using KmlLib;
using KmlLib.Node;
using MeshLib.Entity;
using SinsuiComposer.Utility;
using MeshLib;
using System.IO;


namespace SinsuiComposer.Converter
{
    public class Common
    {
        /// <summary>
        /// 1行分のデータを分割します。
        /// </summary>
        /// <param name="s">分割前の文字列</param>
        /// <returns>分割後(,で分割された順)の文字列列</returns>
        public static string[] csvsplit(String s)
        {

            // Percent is escaped first so that placeholder-like text already in the input
            // survives, and {%pa} is restored last; for example, input {%cl} stays {%cl} rather
            // than turning into a comma.
            s = s.Replace("%", "{%pa}");
            s = s.Replace("\"\"", "{%dq}");
            string[] ss = s.Split('"');
            // After splitting on quotes, the odd indexes lie inside quotes, so only their commas
            // are hidden; joining with an empty string drops the quote marks, so the line
            // a,"b,c",""d"" yields the fields a, b,c and "d".
            for (int i = 1; i < ss.Length; i += 2)
            {

                ss[i] = ss[i].Replace(",", "{%cl}");
            }
            s = String.Join("", ss);
            string[] ret = s.Split(',');
            for (int i = 0; i < ret.Length; i++)
            {
                // Trimming happens after the quotes are removed, so spaces at the edges of a
                // quoted field are lost too.
                ret[i] = ret[i].Trim();
                ret[i] = ret[i].Replace("{%dq}", "\"");
                ret[i] = ret[i].Replace("{%cl}", ",");
                ret[i] = ret[i].Replace("{%pa}", "%");
            }
            return ret;
        }


        public static MaxCSVHeader GetMaxCSVHeader(string csvFilePath)
        {
            string meshCode = string.Empty;
            string header = string.Empty;
            string title = string.Empty;
            int meshCount = 0;

            // CSVファイルをオープン
            using (StreamReader sr = new StreamReader(csvFilePath, Encoding.GetEncoding("Shift_JIS")))
            {
                for (int i = 0; sr.Peek() >= 0; i++)
                {
                    string lineString = sr.ReadLine();
                    // Header lines use a plain comma split, not csvsplit, so quoted commas are not
                    // honoured here.
                    string[] fields = lineString.Split(',').Select(x => x.Trim()).ToArray();

                    switch (i)
                    {
                        case 0:
                            // タイトル
                            title = fields[0];
                            break;

                        case 1:
                            // メッシュ数
                            meshCount = int.Parse(fields[0]);
                            break;

                        case 2:
                            // ヘッダ情報
                            header = lineString;
                            break;

                        case 3:
                            // 区域コード情報
                            meshCode = fields[0];
                            break;
                    }

                    if (i > 2) { break; }
                }

                return new MaxCSVHeader
                {
                    csvFilePath = csvFilePath,
                    csvHeader = header,
                    csvTitle = title,
                    meshCount = meshCount,
                    splitCount = GetSplitCnt(meshCode)
                };

            }
        }


        private static int GetSplitCnt(string meshCode)
        {
            double lon = 0d, lat = 0d;
            int splitCnt = 0;
            // 中心座標を求めるためだけに使うメソッドなので
            // 悪さはしないということで実行
            MeshUtility.Mesh2Lonlat(meshCode, out lon, out lat, out splitCnt);
            return splitCnt;
        }

    }

}
