/*
 * Base for KML converters. It maps each ConvertMode to an attribute name, a unit and a Japanese
 * data name. It builds a Kml document whose styles come from the in-range colours of a
 * ColorReader, and it leaves the placemark list empty for subclasses to fill. Subclasses supply
 * each Style by overriding GetStyle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshReader;
using KmlLib;
using KmlLib.Node;
using SinsuiComposer.Utility;
using FeatureLib;
using static FeatureLib.ColorReader;
using SinsuiComposer.BuisinessLogic.Entities;

namespace SinsuiComposer.Converter
{
	internal class KmlConverter : Converter
    {
        /// <summary>
        /// Bundles what one output mode needs: its labels, selectors that pull the plotted value
        /// from a MeshData or a DepthMeshEntity, and the colour table.
        /// </summary>
        protected class DataProperty
        {
            public string Attr { get; set; }
            public string Unit { get; set; }
            public string DataName { get; set; }
            public Func<MeshData, double> ValueSelector { get; set; }
            public Func<DepthMeshEntity, double> EntityValueSelector { get; set; }
            public ColorReader ColReader { get; set; }
        }
        public enum ConvertMode
        {
            Depth,
            Speed,
            Time,
            Dzone,
            Highestwl
        }

        protected string GetKmlTitle(string id, string dataName, string dataType)
        {
            // A null or empty dataType drops the suffix, so (A, 浸水深, null) gives A(浸水深), while a
            // dataType of max gives A(浸水深_max).
            if (string.IsNullOrEmpty(dataType))
            {
                return string.Format("{0}({1})", id, dataName);
            }
            else
            {
                return string.Format("{0}({1}_{2})", id, dataName, dataType);
            }
        }

        protected string GetAttr(ConvertMode mode)
        {
            // The enum name itself is the attribute, e.g. Depth, and it also prefixes the style
            // names.
            return mode.ToString();
        }

        protected string GetUnit(ConvertMode mode)
        {
            switch (mode)
            {
                case ConvertMode.Depth: return "m";
                case ConvertMode.Time: return "分";
                case ConvertMode.Highestwl: return "m";
                // Speed and Dzone have no unit and get an empty string.
                default: return string.Empty;
            }
        }

        protected string GetDataName(ConvertMode mode)
        {
            switch (mode)
            {
                case ConvertMode.Depth: return "浸水深";
                case ConvertMode.Speed: return "流速";
                case ConvertMode.Time: return "浸水時間";
                case ConvertMode.Dzone: return "危険区域";
                case ConvertMode.Highestwl: return "基準水位";
                default: return string.Empty;
            }
        }

        protected Kml CreateKml(string name, DataProperty prop)
        {
            return new Kml()
            {
                kml = new KmlNode()
                {
                    Doc = new Document()
                    {
                        Name = name,
                        Styles = prop.ColReader.GetColorList()
                                              .Where(c => !c.IsOutOfRange)
                                              .Select(c => GetStyle(c, prop.Attr))
                                              .ToList(),
                        Placemarks = new List<Placemark>()
                    }
                }
            };
        }

        protected List<Style> GetStyles(DataProperty prop)
        {
            return prop.ColReader.GetColorList()
                                 .Where(c => !c.IsOutOfRange)
                                 .Select(c => GetStyle(c, prop.Attr))
                                 .ToList();
        }

        /// <summary>
        /// スタイル取得
        /// </summary>
        protected virtual Style GetStyle(ColorBox color, string attr)
        {
            // The base returns null, so the styles built by CreateKml and GetStyles are null
            // unless a subclass overrides this method.
            return null;
        }

        /// <summary>
        /// スタイル名を生成
        /// </summary>
        protected string CreateStyleName(string attr, ColorBox color)
        {
            // Joins the attribute and the colour Id with an underscore, e.g. Depth and 3 give
            // Depth_3.
            return string.Format("{0}_{1}", attr, color.Id);
        }

    }
}
