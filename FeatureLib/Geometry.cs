/*
 * Plain data holders for double-precision points, and for polylines and polygons, each made of an
 * attribute string plus its point list.
 */
using System.Collections.Generic;

namespace FeatureLib
{
    public class dPoint
    {
        #region プロパティ
        public double X;
        public double Y;
        #endregion
    }

    public class PolyLine
    {
        #region プロパティ
        public string Attr;// 属性
        public List<dPoint> Points;
        #endregion
    }

    public class PolyGon
    {
        #region プロパティ
        public string Attr;// 属性
        public List<dPoint> Points;
        #endregion
    }
}
