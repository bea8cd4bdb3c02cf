/*
 * Plain data tree for a KML document: Kml holds the kml node, which holds one Document with its
 * named styles and placemarks, and each placemark holds polygons built from coordinate rings.
 * KmlWriter reads the Document's pieces and turns them into elements. The types here do no
 * validation or defaulting, so null lists reach the writer as they are.
 */
using System;
using System.Collections.Generic;

namespace KmlLib.Node
{
    /// <summary>KML文書</summary>
    public class Kml
    {
        public KmlNode kml { get; set; }
    }

    /// <summary>kml要素</summary>
    public class KmlNode
    {
        public Document Doc { get; set; }
    }

    /// <summary>Document要素</summary>
    public class Document
    {
        public string Name { get; set; }
        public List<Style> Styles { get; set; }
        public List<Placemark> Placemarks { get; set; }
    }

    /// <summary>Style要素（Idで参照される）</summary>
    public class Style
    {
        public string Id { get; set; }
        public List<StyleBase> Styles { get; set; }
    }

    /// <summary>色を持つスタイルの基底</summary>
    public abstract class StyleBase
    {
        /// <summary>
        /// The four channels are kept separately; KmlWriter writes them as two hex digits each, in
        /// alpha, blue, green, red order.
        /// </summary>
        public byte ColorAlpha { get; set; }
        public byte ColorBlue { get; set; }
        public byte ColorGreen { get; set; }
        public byte ColorRed { get; set; }
    }

    /// <summary>LineStyle要素</summary>
    public class LineStyle : StyleBase
    {
        public double Width { get; set; }
    }

    /// <summary>PolyStyle要素</summary>
    public class PolyStyle : StyleBase
    {
    }

    /// <summary>Placemark要素</summary>
    public class Placemark
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>Style.Id（#なし）</summary>
        public string StyleUrl { get; set; }
        /// <summary>nullなら出力しない</summary>
        public TimeSpan TimeSpan { get; set; }
        public List<Polygon> Polygons { get; set; }
    }

    /// <summary>TimeSpan要素</summary>
    public class TimeSpan
    {
        /// <summary>
        /// This class sits in the same namespace, so Placemark's TimeSpan property uses it rather
        /// than System.TimeSpan, which is why that property can be null.
        /// </summary>
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
    }

    /// <summary>Polygon要素</summary>
    public class Polygon
    {
        public LinearRing OuterBoundaryIs { get; set; }
        /// <summary>nullなら穴なし</summary>
        public List<LinearRing> InnerBoundaryIs { get; set; }
    }

    /// <summary>LinearRing要素</summary>
    public class LinearRing
    {
        public List<Coodinate> Coodinates { get; set; }
    }

    /// <summary>経緯度</summary>
    public class Coodinate
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }
}
