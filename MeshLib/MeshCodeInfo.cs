/*
 * Holds a grid mesh code split into per-level row (Y) and column (X) indexes, parses them from a
 * digit string, rebuilds the string for any level, and yields neighbouring cells. The string
 * constructor fills levels from coarse to fine only as far as the code's length allows. The copy
 * constructor lets each neighbour method change a copy while the original instance stays as it
 * was. The neighbour methods step the finest index and carry or borrow into coarser ones like an
 * odometer, using the last-index constants and SplitCount to know where each level wraps. The edge
 * checks use the same limits to tell whether a cell sits on the border of its enclosing block.
 */
namespace MeshLib
{
    public class MeshCodeInfo
    {
        #region 最後尾の添字

        /// <summary>
        /// 第1次地域区画最後尾の添字
        /// </summary>
        private const int LastIndex1 = 99;

        /// <summary>
        /// 第2次地域区画最後尾の添字
        /// </summary>
        private const int LastIndex2 = 7;

        /// <summary>
        /// 第3次地域区画最後尾の添字
        /// </summary>
        private const int LastIndex3 = 9;

        #endregion 最後尾の添字

        #region プロパティ

        /// <summary>
        /// Y1 and X1 are the two-digit first-level row and column, Y2/X2 and Y3/X3 are single-digit
        /// second- and third-level indexes, and Y4/X4 are the fourth-level pair whose width depends
        /// on SplitCount; levels not present in the parsed string stay 0.
        /// </summary>
        public int Y1
        {
            get;
            set;
        }

        public int X1
        {
            get;
            set;
        }

        public int Y2
        {
            get;
            set;
        }

        public int X2
        {
            get;
            set;
        }

        public int Y3
        {
            get;
            set;
        }

        public int X3
        {
            get;
            set;
        }

        public int Y4
        {
            get;
            set;
        }

        public int X4
        {
            get;
            set;
        }

        /// <summary>
        /// Single digit taken from the ninth character of the code and written back unchanged
        /// between the third-level part and Y4 in GetMeshcode4.
        /// </summary>
        public int SplitSign
        {
            get;
            set;
        }

        /// <summary>
        /// Number of fourth-level divisions per side, obtained from MeshUtility.GetSplitCount; it
        /// sets both the digit width in Length4 and the wrap point in GetLastIndex4.
        /// </summary>
        public int SplitCount
        {
            get;
            set;
        }

        /// <summary>
        /// 第4次メッシュコードの文字数
        /// 100 -> 2
        /// 200 -> 3
        /// </summary>
        public int Length4
        {
            get
            {
                // Any count up to 100 fits in two digits per axis (indexes 0-99); larger counts,
                // such as 200, need three.
                if (SplitCount <= 100)
                    return 2;
                else
                    return 3;
            }//get
        }//Length4

        #endregion プロパティ

        #region コンストラクタ

        public MeshCodeInfo(string meshcode)
        {
            // Each deeper level is read only when the string is long enough, so a 6-character code
            // fills levels 1 and 2 and leaves the rest at 0; non-digit characters make int.Parse
            // throw.
            var l = meshcode.Length;

            if (l >= 4)
            {
                // For "53393599" this gives Y1=53, X1=39, Y2=3, X2=5, Y3=9 and X3=9.
                this.Y1 = int.Parse(meshcode.Substring(0, 2));
                this.X1 = int.Parse(meshcode.Substring(2, 2));

                if (l >= 6)
                {
                    this.Y2 = int.Parse(meshcode.Substring(4, 1));
                    this.X2 = int.Parse(meshcode.Substring(5, 1));

                    if (l >= 8)
                    {
                        this.Y3 = int.Parse(meshcode.Substring(6, 1));
                        this.X3 = int.Parse(meshcode.Substring(7, 1));

                        if (l >= 9)
                        {
                            this.SplitSign = int.Parse(meshcode.Substring(8, 1));
                            // SplitCount must be set before Length4 is read, because the width of
                            // Y4 and X4 comes from it; a string shorter than 9 plus twice that
                            // width makes Substring throw.
                            this.SplitCount = MeshUtility.GetSplitCount(meshcode);

                            var l4 = this.Length4;
                            this.Y4 = int.Parse(meshcode.Substring(9, l4));
                            this.X4 = int.Parse(meshcode.Substring(9 + l4, l4));
                        }//if
                    }//if
                }//if
            }//if
        }//コンストラクタ

        /// <summary>
        /// 複製
        /// </summary>
        public MeshCodeInfo(MeshCodeInfo info)
        {
            // Copies every field so the neighbour methods can modify the copy without touching
            // this instance.
            this.Y1 = info.Y1;
            this.X1 = info.X1;
            this.Y2 = info.Y2;
            this.X2 = info.X2;
            this.Y3 = info.Y3;
            this.X3 = info.X3;
            this.Y4 = info.Y4;
            this.X4 = info.X4;
            this.SplitSign = info.SplitSign;
            this.SplitCount = info.SplitCount;
        }//コンストラクタ

        #endregion コンストラクタ

        public string GetMeshCode(MeshcodeDimension dimension)
        {
            // Any value other than First, Second or Third falls through to the fourth-level code.
            switch (dimension)
            {
                case MeshcodeDimension.First:
                    return GetMeshcode1();

                case MeshcodeDimension.Second:
                    return GetMeshcode2();

                case MeshcodeDimension.Third:
                    return GetMeshcode3();

                default:
                    return GetMeshcode4();
            }//switch
        }//GetMeshCode

        public string GetMeshcode1()
        {
            // D2 pads to two digits, so Y1=5 and X1=39 give "0539".
            var meshcode = string.Format("{0:D2}{1:D2}", this.Y1, this.X1);

            return meshcode;
        }//GetMeshcode1

        public string GetMeshcode2()
        {
            var meshcode1 = this.GetMeshcode1();

            // Y2 and X2 are written without padding, which keeps them to one character each only
            // while they stay in 0-9.
            var meshcode = string.Format("{0}{1}{2}", meshcode1, this.Y2, this.X2);

            return meshcode;
        }//GetMeshcode2

        public string GetMeshcode3()
        {
            var meshcode2 = this.GetMeshcode2();

            var meshcode = string.Format("{0}{1}{2}", meshcode2, this.Y3, this.X3);

            return meshcode;
        }//GetMeshcode3

        public string GetMeshcode4()
        {
            var meshcode3 = this.GetMeshcode3();

            // Builds a custom numeric format of Length4 zeros, so with SplitCount 200 (width 3)
            // Y4=5 becomes "005" and the code has the width the constructor reads back.
            var format = string.Empty.PadLeft(this.Length4, '0');
            var y = this.Y4.ToString(format);
            var x = this.X4.ToString(format);

            var meshcode = string.Format("{0}{1}{2}{3}", meshcode3, this.SplitSign, y, x);

            return meshcode;

        }//GetMeshcode4

        /// <summary>
        /// 第4次区画最後尾の添字
        /// </summary>
        public int GetLastIndex4()
        {
            // Indexes run from 0, so a SplitCount of 100 gives 99 as the last fourth-level index.
            return this.SplitCount - 1;
        }//GetLastIndex4

        /// <summary>
        /// 各次元で最後尾の添字を取得する
        /// </summary>
        public int GetLastIndex(MeshcodeDimension dimension)
        {
            switch (dimension)
            {
                case MeshcodeDimension.First:
                    return MeshCodeInfo.LastIndex1;

                case MeshcodeDimension.Second:
                    return MeshCodeInfo.LastIndex2;

                case MeshcodeDimension.Third:
                    return MeshCodeInfo.LastIndex3;

                default:
                    return this.GetLastIndex4();
            }//switch
        }//GetLastIndex

        /// <summary>
        /// 各次元において区画上端かどうか
        /// </summary>
        public bool IsTopEdge(MeshcodeDimension dimension)
        {
            // Every dimension requires Y4 at its last index; only Second also requires Y3 at 9, so
            // the other dimensions are judged by Y4 alone.
            if (this.Y4 != this.GetLastIndex4())
                return false;

            if (dimension == MeshcodeDimension.Second)
                if (this.Y3 != MeshCodeInfo.LastIndex3)
                    return false;

            return true;
        }//IsTopEdge

        /// <summary>
        /// 各次元において区画下端かどうか
        /// </summary>
        public bool IsBottomEdge(MeshcodeDimension dimension)
        {
            // Same pattern as IsTopEdge, with the lower limit 0 for Y4 and, for Second, for Y3.
            if (this.Y4 != 0)
                return false;

            if (dimension == MeshcodeDimension.Second)
                if (this.Y3 != 0)
                    return false;

            return true;
        }//IsBottomEdge

        /// <summary>
        /// 各次元において区画右端かどうか
        /// </summary>
        public bool IsRightEdge(MeshcodeDimension dimension)
        {
            // Same pattern as IsTopEdge applied to X4 and, for Second, X3.
            if (this.X4 != this.GetLastIndex4())
                return false;

            if (dimension == MeshcodeDimension.Second)
                if (this.X3 != MeshCodeInfo.LastIndex3)
                    return false;

            return true;
        }//IsRightEdge

        /// <summary>
        /// 各次元において区画左端かどうか
        /// </summary>
        public bool IsLeftEdge(MeshcodeDimension dimension)
        {
            // Same pattern as IsBottomEdge applied to X4 and, for Second, X3.
            if (this.X4 != 0)
                return false;

            if (dimension == MeshcodeDimension.Second)
                if (this.X3 != 0)
                    return false;

            return true;
        }//IsLeftEdge

        #region 隣接する北 -> 東 -> 南 -> 西

        public MeshCodeInfo GetUpperMeshcodeInfo()
        {
            var info = new MeshCodeInfo(this);

            // Steps north like an odometer: when Y4 passes its last index it wraps to 0 and
            // carries into Y3, then Y2 (which wraps after 7), then Y1. With SplitCount 100, Y4=99,
            // Y3=9 and Y2=7, all three reset to 0 and Y1 grows by 1; Y1 itself is not bounded
            // here.
            info.Y4++;

            if (info.Y4 > info.GetLastIndex4())
            {
                info.Y4 = 0;
                info.Y3++;

                if (info.Y3 > MeshCodeInfo.LastIndex3)
                {
                    info.Y3 = 0;
                    info.Y2++;

                    if (info.Y2 > MeshCodeInfo.LastIndex2)
                    {
                        info.Y2 = 0;
                        info.Y1++;
                    }//if
                }//if
            }//if

            return info;
        }//GetUpperMeshcodeInfo

        /// <summary>
        /// 下
        /// </summary>
        public MeshCodeInfo GetLowerMeshcodeInfo()
        {
            var info = new MeshCodeInfo(this);

            // The borrow mirrors GetUpperMeshcodeInfo: an index falling below 0 resets to its
            // level's last index (SplitCount-1, 9, 7) and decrements the next coarser index.
            info.Y4--;

            if (info.Y4 < 0)
            {
                info.Y4 = info.GetLastIndex4();
                info.Y3--;

                if (info.Y3 < 0)
                {
                    info.Y3 = MeshCodeInfo.LastIndex3;
                    info.Y2--;

                    if (info.Y2 < 0)
                    {
                        info.Y2 = MeshCodeInfo.LastIndex2;
                        info.Y1--;
                    }//if
                }//if
            }//if

            return info;
        }//GetLowerMeshcodeInfo

        /// <summary>
        /// 東
        /// </summary>
        public MeshCodeInfo GetRighterMeshcodeInfo()
        {
            var info = new MeshCodeInfo(this);

            // Same carry chain as GetUpperMeshcodeInfo, applied to the X indexes.
            info.X4++;

            if (info.X4 > info.GetLastIndex4())
            {
                info.X4 = 0;
                info.X3++;

                if (info.X3 > MeshCodeInfo.LastIndex3)
                {
                    info.X3 = 0;
                    info.X2++;

                    if (info.X2 > MeshCodeInfo.LastIndex2)
                    {
                        info.X2 = 0;
                        info.X1++;
                    }//if
                }//if
            }//if

            return info;
        }//GetRighterMeshcodeInfo

        /// <summary>
        /// 西
        /// </summary>
        public MeshCodeInfo GetLefterMeshcodeInfo()
        {
            var info = new MeshCodeInfo(this);

            // Same borrow chain as GetLowerMeshcodeInfo, applied to the X indexes; X1 is
            // decremented without a lower bound.
            info.X4--;

            if (info.X4 < 0)
            {
                info.X4 = info.GetLastIndex4();
                info.X3--;

                if (info.X3 < 0)
                {
                    info.X3 = MeshCodeInfo.LastIndex3;
                    info.X2--;

                    if (info.X2 < 0)
                    {
                        info.X2 = MeshCodeInfo.LastIndex2;
                        info.X1--;
                    }//if
                }//if
            }//if

            return info;
        }//GetLefterMeshcodeInfo

        #endregion 隣接する北 -> 東 -> 南 -> 西
    }//MeshCodeInfo
}//MeshLib
