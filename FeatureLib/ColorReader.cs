/*
 * Reads a comma-separated colour table, one band per line, into a sorted list of ColorBox entries,
 * then answers which band a value falls into. readColor parses red, green, blue, alpha, a lower
 * bound (or MIN) and an optional description, and logs malformed lines to Errors. It then sorts
 * the bands by lower bound and closes each band at the next band's lower bound. getColor and
 * getRank scan that list for the band holding a value, and GetId, GetName and IsOutOfRange index
 * it by the rank getRank returned. The static ReadColor wraps loading and returns null when any
 * line failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace FeatureLib
{
    /// <summary>
    /// RGBAの構造体
    /// </summary>
    public class RGBAColor
    {
        /// <summary>Red</summary>
        public Int32 Red;
        /// <summary>Green</summary>
        public Int32 Green;
        /// <summary>Blue</summary>
        public Int32 Blue;
        /// <summary>Alpha</summary>
        public Int32 Alpha;
    }

    /// <summary>
    /// 色の情報を含むCSVファイルを読み込むクラス
    /// </summary>
    public class ColorReader
    {
        #region プロパティ 
        /// <summary>ファイル読み込み時に参照を保持する色リスト</summary>
        private List<ColorBox> cbList = new List<ColorBox>();
        /// <summary>単位長</summary>
        private string valueUnit = string.Empty;
        /// <summary>単位長</summary>
        public string Unit
        {
            get { return valueUnit; }
            // Setting the unit also rewrites it on every band already loaded, so their Name text
            // stays consistent; boxes read later copy valueUnit when they are created.
            set
            {
                valueUnit = value;
                cbList.ForEach(c => c.Unit = value);
            }
        }

        /// <summary>エラーリスト</summary>
        public List<CsvReadError> Errors { get; private set; } = new List<CsvReadError>();
        /// <summary>エラーリスト</summary>
        public static List<CsvReadError> ColorReadError { get; protected set; } = new List<CsvReadError>();
        #endregion

        #region public関数

        #region 読み込み処理

        /// <summary>
        /// 1つのカラーファイルを読み込む
        /// </summary>
        /// <param name="colorfilename">1つのカラーファイルpath</param>
        public void readColor(string colorfilename)
        {
            // Without an explicit encoding the file is read with code page 932.
            this.readColor(colorfilename, Encoding.GetEncoding(932));
        }

        /// <summary>
        /// 1つのカラーファイルを読み込む
        /// </summary>
        /// <param name="colorfilename">1つのカラーファイルpath</param>
        public void readColor(string colorfilename, Encoding encoding)
        {
            using (StreamReader stream = new StreamReader(colorfilename, encoding))
            {
                string line;
                int lineCount = 0;

                // Lines are counted from 1 so each error can point at the file line that caused
                // it; a blank line splits into one element and is reported as an element-count
                // error.
                while ((line = stream.ReadLine()) != null)
                {
                    ++lineCount;

                    string[] str = line.Split(',');

                    int strNum = str.Length;
                    if (strNum == 5 || strNum == 6)
                    {
                        // The box is added before parsing so the out arguments can write straight
                        // into its fields; it is removed again if any value fails.
                        cbList.Add(new ColorBox() { Unit = valueUnit });
                        // Short-circuiting stops at the first failing field. The fifth field must
                        // be a number or MIN; for MIN the failed parse leaves FromRange at 0 until
                        // it is replaced below.
                        if(!int.TryParse(str[0], out cbList.Last().Red) ||
                            !int.TryParse(str[1], out cbList.Last().Green) ||
                            !int.TryParse(str[2], out cbList.Last().Blue) ||
                            !int.TryParse(str[3], out cbList.Last().Alpha) ||
                            (!double.TryParse(str[4], out cbList.Last().FromRange) && str[4].ToUpper() != "MIN"))
                        {
                            // 色を数値化できない場合
                            cbList.Remove(cbList.Last());
                            // エラーとしてリストに記録
                            Errors.Add(new CsvReadError()
                            {
                                ErrorFile = colorfilename,
                                ErrorLine = lineCount,
                                ErrorMessage = "不正な値です。"
                            });
                        }
                        else
                        {
                            // MIN becomes Int32.MinValue, which marks the open lower band that
                            // IsOutOfRange reports.
                            if(str[4].ToUpper() == "MIN")
                            {
                                // 区分けがMINなら、Int32の最小値に変換してリストに記録しておく
                                cbList.Last().FromRange = Int32.MinValue;
                            }

                            // A sixth field is kept verbatim as the description; a comma inside it
                            // would change the element count, and the line would be rejected.
                            if (str.Length > 5)
                            { 
                                cbList.Last().Description = str[5];
                            }
                        }
                    }
                    else
                    {
                        // 要素数が不正
                        Errors.Add(new CsvReadError()
                        {
                            ErrorFile = colorfilename,
                            ErrorLine = lineCount,
                            ErrorMessage = "要素数が異なります。"
                        });
                    }
                }

                // 昇順になっていなかったぜー
                cbList.Sort(CompareRange);
                // ToRangeには次の色のFromの値を入れ切れ
                for (int i = 0; i < cbList.Count - 1; ++i)
                {
                    // Each band ends where the next one starts, so after sorting, lines with MIN,
                    // 10 and 20 give the ranges [MinValue,10), [10,20) and [20,MaxValue). Two
                    // bands with the same lower bound leave one of them with an empty range that
                    // lookups never match.
                    cbList[i].ToRange = cbList[i + 1].FromRange;
                }
                // toぉの上限は最大値にするんだよぉ
                if (cbList.Any())
                {
                    // The top band is left open above by using Double.MaxValue, which Id and Name
                    // treat as having no upper bound.
                    cbList.Last().ToRange = Double.MaxValue;
                }
            }
        }
        /// <summary>
        /// FromRange順に並び替え
        /// </summary>
        /// <param name="a">コンペア対象1</param>
        /// <param name="b">コンペア対象2</param>
        /// <returns>並び替え結果</returns>
        private static int CompareRange(ColorBox a, ColorBox b)
        {
            // Returns the sign of a.FromRange minus b.FromRange, giving ascending order; the
            // difference is taken in double, so the MIN sentinel cannot overflow it.
            if (a.FromRange == b.FromRange)
            {
                return 0;
            }
            else if (0 < a.FromRange - b.FromRange)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 数値(int/uint/double)を渡すと色を返却する
        /// </summary>
        /// <param name="d">数値全般</param>
        /// <returns>色</returns>
        public RGBAColor getColor(double d)
        {
            // If no band contains d, for example when the list is empty or d is below the lowest
            // bound, the returned color keeps all four channels at 0.
            var bColor = new RGBAColor();
            foreach (var c in cbList)
            // 区分毎に見ていくんぞ
            {
                // Bands are half-open, so a value equal to a band's upper bound belongs to the
                // next band.
                if (c.FromRange <= d && d < c.ToRange)
                {
                    // 目標を見つけたらここだーーーーッッ
                    {
                        bColor.Red   = c.Red;
                        bColor.Green = c.Green;
                        bColor.Blue  = c.Blue;
                        bColor.Alpha = c.Alpha;
                        break;
                    }
                }
            }
            return bColor;
        }

        /// <summary>
        /// 数値(int/uint/double)を渡すと色のランクを返却する
        /// </summary>
        /// <param name="d">数値全般</param>
        /// <returns>色のランク</returns>
        public int getRank(double d)
        {
            // The rank is the band's index in the sorted list; when no band matches, 0 is
            // returned, the same as for the first band.
            var retInt = 0;
            for (int i = 0; i < cbList.Count; i++)
            // 区分毎に見ていくんぞ
            {
                if (cbList[i].FromRange <= d && d < cbList[i].ToRange)
                // 目標を見つけたらここだーーーーッッ
                {
                    retInt = i;
                    break;
                }
            }

            return retInt;
        }

        /// <summary>
        /// 色のリストを取得する
        /// </summary>
        /// <returns>色のリスト</returns>
        public List<ColorBox> GetColorList()
        {
            // The live list is returned, so changes the caller makes alter the bands that later
            // lookups use.
            return this.cbList;
        }

        /// <summary>
        /// ランクに対応するIDを取得する
        /// </summary>
        /// <param name="rank">ランク</param>
        /// <returns>ID</returns>
        public string GetId(int rank)
        {
            // rank is an index into the sorted list, normally from getRank; an index outside the
            // list makes the List indexer throw ArgumentOutOfRangeException.
            return this.cbList[rank].Id;
        }

        /// <summary>
        /// ランクに対応する名前を取得する
        /// </summary>
        /// <param name="rank">ランク</param>
        /// <returns>名前</returns>
        public string GetName(int rank)
        {
            return this.cbList[rank].Name;
        }

        /// <summary>
        /// ランクが枠外かどうかを取得する
        /// </summary>
        /// <param name="rank">ランク</param>
        /// <returns>枠外ならtrue</returns>
        public bool IsOutOfRange(int rank)
        {
            return this.cbList[rank].IsOutOfRange;
        }
        #endregion

        #endregion

        #region static public 
        /// <summary>色のファイルを読み込む</summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>成功すればクラスインスタンス、失敗すればnullを返却</returns>
        public static ColorReader ReadColor(string filePath)
        {
            ColorReader cr = new ColorReader();
            cr.readColor(filePath);
            // Any error, even one bad line among many good ones, rejects the whole file.
            if (cr.Errors.Any())
            {
                // この色を使うとエラーがある場合
                ColorReader.ColorReadError.AddRange(cr.Errors);
                // The errors are appended to the static list shared by all readers and are not
                // cleared here, so it collects failures from every file loaded through this
                // method.
                return null;
            }
            return cr;
        }
        #endregion

        #region 内部クラス
        /// <summary>
        /// CSVに記録されている色の情報を格納するクラス
        /// </summary>
        public class ColorBox : RGBAColor
        {
            /// <summary>range単位</summary>
            public string Unit;
            /// <summary>比較元</summary>
            public double FromRange;
            /// <summary>比較先</summary>
            public double ToRange;
            /// <summary>説明文付き</summary>
            public string Description;            

            /// <summary>FromRangeがint32の最小値ではないならFalse</summary>
            public bool IsOutOfRange
            {
                get
                {
                    // A band read as MIN, or one whose bound was written as that same number,
                    // reports true.
                    if (this.FromRange == Int32.MinValue)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>ID</summary>
            public string Id
            {
                get
                {
                    // With FromRange 10 and ToRange 20 this gives over10to20; the top band, open
                    // above, gives just over20.
                    string s = string.Format("over{0}", this.FromRange);
                    if (this.ToRange != Double.MaxValue)
                    {
                        s += string.Format("to{0}", this.ToRange);
                    }
                    return s;
                }
            }

            /// <summary>名称</summary>
            public string Name
            {
                get
                {
                    // With Unit mm, FromRange 10 and ToRange 20 the text is 10mm以上20mm未満; the top
                    // band omits the upper part. Numbers are formatted with the current culture.
                    string s = string.Format("{0}{1}以上", this.FromRange, this.Unit);
                    if (this.ToRange != Double.MaxValue)
                    {
                        s += string.Format("{0}{1}未満", this.ToRange, this.Unit);
                    }
                    return s;
                }
            }
        }
        #endregion
    }
}
