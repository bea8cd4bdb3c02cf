/*
 * Streams a KML file through one XmlWriter held for the object's lifetime. The constructor opens
 * the file. Create writes the declaration, the kml and Document start tags, the title and every
 * non-null Style. WritePlacemarks appends Placemark elements into that still-open Document.
 * Dispose ends the document, which closes kml and Document. Calls must come in that order, since
 * WritePlacemarks relies on Create having opened Document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using KmlLib.Node;

namespace KmlLib.Writer
{
    /// <summary>
    /// KMLファイルを書き出す。Createでヘッダとスタイル、WritePlacemarksで地物、Disposeで文書を閉じる。
    /// </summary>
    public class KmlWriter : IDisposable
    {
        protected const string Extension = ".kml";
        protected const string Namespace = "http://www.opengis.net/kml/2.2";

        private XmlWriter writer;

        /// <summary>
        /// 拡張子なしのパスを受け取り、.kmlを付けて開く（既存ファイルは上書き）
        /// </summary>
        public KmlWriter(string filePathWithoutExtension)
        {
            // UTF-8 without a byte order mark, indented; any existing file at that path is
            // replaced.
            writer = XmlWriter.Create(filePathWithoutExtension + Extension, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true });
        }

        /// <summary>
        /// XML宣言、kml、Document（名前、スタイル）を書き出す
        /// </summary>
        public void Create(string title, List<Style> styles)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("kml", Namespace);
            writer.WriteStartElement("Document");
            writer.WriteElementString("name", title);
            foreach (var style in styles.Where(s => s != null))
            {
                writer.WriteStartElement("Style");
                writer.WriteAttributeString("id", style.Id);
                foreach (var sub in style.Styles)
                {
                    writer.WriteStartElement(sub is LineStyle ? "LineStyle" : "PolyStyle");
                    // Hex digits in aabbggrr order, e.g. alpha 255, blue 0, green 128, red 255
                    // gives ff0080ff.
                    writer.WriteElementString("color", string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", sub.ColorAlpha, sub.ColorBlue, sub.ColorGreen, sub.ColorRed));
                    if (sub is LineStyle)
                    {
                        writer.WriteElementString("width", ToText(((LineStyle)sub).Width));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Placemarkを書き出す（ポリゴンはMultiGeometryにまとめる）
        /// </summary>
        public void WritePlacemarks(List<Placemark> placemarks)
        {
            foreach (var placemark in placemarks)
            {
                writer.WriteStartElement("Placemark");
                writer.WriteElementString("name", placemark.Name);
                writer.WriteElementString("description", placemark.Description);
                // StyleUrl holds the bare Style id, so the fragment marker is added here to point
                // at the id written by Create.
                writer.WriteElementString("styleUrl", "#" + placemark.StyleUrl);
                if (placemark.TimeSpan != null)
                {
                    writer.WriteStartElement("TimeSpan");
                    // Written without any time zone suffix; the invariant culture keeps the
                    // separators independent of the machine's settings.
                    writer.WriteElementString("begin", placemark.TimeSpan.Begin.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                    writer.WriteElementString("end", placemark.TimeSpan.End.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                // Every polygon of the placemark goes into one MultiGeometry, even when there is
                // only one.
                writer.WriteStartElement("MultiGeometry");
                foreach (var polygon in placemark.Polygons)
                {
                    writer.WriteStartElement("Polygon");
                    WriteBoundary("outerBoundaryIs", polygon.OuterBoundaryIs);
                    // A null hole list is treated as empty, so no innerBoundaryIs is written.
                    foreach (var inner in polygon.InnerBoundaryIs ?? new List<LinearRing>())
                    {
                        WriteBoundary("innerBoundaryIs", inner);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private void WriteBoundary(string name, LinearRing ring)
        {
            writer.WriteStartElement(name);
            writer.WriteStartElement("LinearRing");
            // Each point becomes longitude,latitude with no altitude, and points are separated by
            // single spaces.
            writer.WriteElementString("coordinates",
                string.Join(" ", ring.Coodinates.Select(c => ToText(c.Longitude) + "," + ToText(c.Latitude))));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static string ToText(double value)
        {
            // The round-trip format with the invariant culture keeps a dot as decimal separator
            // and enough digits to parse back the same double.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 文書を閉じてファイルを閉じる
        /// </summary>
        public void Dispose()
        {
            // The writer is nulled after use, so a second Dispose does nothing.
            if (writer != null)
            {
                writer.WriteEndDocument();
                writer.Dispose();
                writer = null;
            }
        }
    }
}
