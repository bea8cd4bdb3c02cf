/*
 * Writes a DXF drawing as plain text. A constructor opens the output file; callers then emit a
 * header template, filled rectangles for polygon features, a border, colour legends and a footer
 * template, and finally dispose the writer. Each entity is written as group-code and value line
 * pairs, with latitude as Y and longitude as X. Each RGB colour is reduced to the nearest entry of
 * a 256-entry table, and that entry's index becomes the colour number. WritePolygon grows a shared
 * bounding box that WriteOutline and the first WriteLegend read, so polygons must come before
 * either, and a position cursor carries each legend's end point into the next legend call.
 */
using System;
using System.IO;
using System.Linq;

using FeatureLib;


namespace DxfLib
{
    /// <summary>
    /// Holds one open StreamWriter for the whole file, so a single instance produces one drawing.
    /// Every write only appends, so the order of calls is the order of the file's contents, and the
    /// instance must be disposed to flush and close the file.
    /// </summary>
    public class DxfWriter : IDisposable
    {

        /// <summary>
        /// Appended by the path constructor to the path it receives, so callers pass the path
        /// without any extension.
        /// </summary>
        protected const string Extension = ".DXF";
        /// <summary>
        /// WriteLegend uses this one value as the side of each colour swatch, as the caption's text
        /// height, as the indent of the swatch column and as the vertical step unit. It is in the
        /// same units as the drawing coordinates.
        /// </summary>
        protected const double LegendMargin = 0.00063;
        /// <summary>
        /// Height of each range label in the legend. It equals LegendMargin, so labels are as tall
        /// as the swatches beside them.
        /// </summary>
        protected const double LegendTextSize = 0.00063;
        /// <summary>
        /// Gap between a swatch and its label, and also added to LegendMargin to give the row
        /// pitch: 0.00063 + 0.0001 = 0.00073 per legend row.
        /// </summary>
        protected const double LegendTextMargin = 0.0001;

        /// <summary>
        /// Code page 932 encoding shared by every instance and used for the whole file. Header,
        /// footer, layer names and label text, including the full-width characters from han2zen,
        /// are all encoded with it rather than with the StreamWriter default.
        /// </summary>
        protected static readonly System.Text.Encoding enc = System.Text.Encoding.GetEncoding(932);

        /// <summary>
        /// RGB triple for the legend caption. getDXFColor maps (255,255,255) to entry 7, the first
        /// table entry at zero distance.
        /// </summary>
        protected static readonly int[] LegendTextColor = { 255, 255, 255 };

        public string ErrorMessage { get; private set; } = "";

        /// <summary>
        /// Full output path including the extension, set by the path constructor. The file is
        /// already open by the time this is assigned, so giving it a different value afterwards
        /// does not change where output goes.
        /// </summary>
        public string dxfFilePath { get; set; }

        /// <summary>
        /// Target of every method that does not take its own StreamWriter. The parameterless
        /// constructor leaves it null, so CreateHeader, WritePolygon, WriteOutline, WriteLegend and
        /// WriteFooter work only on instances built with a file path, or on a subclass that assigns
        /// it.
        /// </summary>
        protected StreamWriter Writer { get; set; }

        /// <summary>
        /// 256 RGB triples indexed by the colour number that is written after group code 62.
        /// getDXFColor searches it. The parameterless constructor fills every slot, so no entry is
        /// null when a search runs.
        /// </summary>
        private int[][] dxfcolor = new int[256][];

        /// <summary>
        /// Border colour as red, green and blue. It is public and mutable, so a change made before
        /// WriteOutline takes effect in that call.
        /// </summary>
        public int[] OutlineColor = { 255, 255, 255 };     // 白

        /// <summary>
        /// WriteOutline reads this by index: [0] is added above maxY, [1] to the right of maxX, [2]
        /// below minY and [3] to the left of minX. The first WriteLegend call also uses [0] and [1]
        /// to start at the border's top-right corner.
        /// </summary>
        public double[] OutlineMargin = { 0.005, 0.005, 0.005, 0.005 };      // 上下左右
        /// <summary>
        /// Layer name given to each of the four border lines.
        /// </summary>
        public string OutlineLayerName = "outline";

        /// <summary>
        /// Running bounding box of every polygon point written so far. It starts inverted, with
        /// mins at MaxValue and maxes at MinValue, so the first polygon sets all four bounds. Until
        /// then WriteOutline and the first WriteLegend would work from those extreme values.
        /// </summary>
        protected maxBox max = new maxBox();

        /// <summary>
        /// Legend cursor. (0,0) means no legend has been written yet; otherwise it holds where the
        /// previous WriteLegend stopped. Terminate resets it.
        /// </summary>
        protected coord Coord = new coord();

        /// <summary>
        /// Chains to the parameterless constructor first, so the colour table is filled before
        /// anything is written. It then prepares the directory and opens the file with append set
        /// to false, which overwrites any existing file of the same name.
        /// </summary>
        public DxfWriter(string filePathWithoutExtension) : this() {
            // GetDirectoryName returns an empty string for a bare name such as "map". In that case
            // no directory is created and the file is opened relative to the current working
            // directory.
            var dname = Path.GetDirectoryName(filePathWithoutExtension);
            if (!string.IsNullOrEmpty(dname) && !Directory.Exists(dname))
            {
                Directory.CreateDirectory(dname);
            };
            // Example: "out/map" gives the directory "out", created if absent, and the file
            // "out/map.DXF".
            this.dxfFilePath = filePathWithoutExtension + Extension;
            // The writer uses the shared code-page encoding, and it stays open until Dispose;
            // other code trying to open the same path meanwhile may be refused.
            this.Writer = new System.IO.StreamWriter(this.dxfFilePath, false, DxfWriter.enc);
        }

        /// <summary>
        /// Writes the header template with its time stamps filled in. Since output is appended in
        /// call order, this belongs before any entity call, and only once per file.
        /// </summary>
        public void CreateHeader() {
            var header = this.GetDxfHeader();
            this.Writer.Write(header);
        }

    /// <summary>
    /// Writes one polygon feature as a filled axis-aligned rectangle spanning Points[0] and
    /// Points[2], coloured by the numeric value in Attr, then widens the shared bounding box.
    /// Returns 0 on success. It returns -1 when the rectangle write reports a nonzero result, and
    /// in that case the box is left unchanged. Points needs at least three entries, and Attr must
    /// parse as a double, or an exception is thrown before anything is written.
    /// </summary>
    public int WritePolygon(FeatureLib.PolyGon pl, string layerName, ColorReader colorReader) {
            // double.Parse follows the current culture's number format. The parsed value goes to
            // ColorReader.getColor, whose result becomes the fill colour.
            var color = colorReader.getColor(double.Parse(pl.Attr));
            // Points[0] and Points[2] are treated as opposite corners. Points[1] and any later
            // points affect only the bounding box below. Y is passed as latitude and X as
            // longitude.
            var p0 = pl.Points[0];
            var p2 = pl.Points[2];
            if (this.solidWrite(layerName, color, p0.Y, p0.X, p2.Y, p2.X) != 0) { return -1; };

            // The bounds use all points, not just the two corners. Example: points (0,0), (5,1),
            // (4,3) fill a rectangle from (0,0) to (4,3) but raise maxX to 5.
            if (max != null)
            {
                max.maxX = Math.Max(max.maxX, pl.Points.Max(p => p.X));
                max.maxY = Math.Max(max.maxY, pl.Points.Max(p => p.Y));
                max.minX = Math.Min(max.minX, pl.Points.Min(p => p.X));
                max.minY = Math.Min(max.minY, pl.Points.Min(p => p.Y));
            }
            return 0;
        }

        /// <summary>
        /// Fills the colour table that getDXFColor searches. The position of each triple is the
        /// number emitted for group 62, so reordering or editing entries changes which colour
        /// number a given RGB input receives.
        /// </summary>
        public DxfWriter()
        {

            // Entry 0 keeps the default zeros of a new int array. Entries 1 and 10 are both
            // (255,0,0); because the search keeps the first strict minimum, pure red always maps
            // to 1 and never to 10.
            dxfcolor[0] = new int[3];
            dxfcolor[1] = new int[3];
            //赤
            dxfcolor[1][0] = 255;
            dxfcolor[1][1] = 0;
            dxfcolor[1][2] = 0;
            //黄
            dxfcolor[2] = new int[3];
            dxfcolor[2][0] = 255;
            dxfcolor[2][1] = 255;
            dxfcolor[2][2] = 0;
            //緑
            dxfcolor[3] = new int[3];
            dxfcolor[3][0] = 0;
            dxfcolor[3][1] = 255;
            dxfcolor[3][2] = 0;
            //青緑
            dxfcolor[4] = new int[3];
            dxfcolor[4][0] = 0;
            dxfcolor[4][1] = 255;
            dxfcolor[4][2] = 255;
            //青
            dxfcolor[5] = new int[3];
            dxfcolor[5][0] = 0;
            dxfcolor[5][1] = 0;
            dxfcolor[5][2] = 255;
            //マゼンダ
            dxfcolor[6] = new int[3];
            dxfcolor[6][0] = 255;
            dxfcolor[6][1] = 0;
            dxfcolor[6][2] = 255;
            //白
            dxfcolor[7] = new int[3];
            dxfcolor[7][0] = 255;
            dxfcolor[7][1] = 255;
            dxfcolor[7][2] = 255;
            //グレー
            dxfcolor[8] = new int[3];
            dxfcolor[8][0] = 128;
            dxfcolor[8][1] = 128;
            dxfcolor[8][2] = 128;
            //薄いグレー
            dxfcolor[9] = new int[3];
            dxfcolor[9][0] = 192;
            dxfcolor[9][1] = 192;
            dxfcolor[9][2] = 192;
            // Entries from 10 onward carry no label. A triple that repeats an earlier one, such as
            // entry 255 matching entry 7, is never returned, because the earlier index wins ties.
            dxfcolor[10] = new int[3];
            dxfcolor[10][0] = 255;
            dxfcolor[10][1] = 0;
            dxfcolor[10][2] = 0;
            dxfcolor[11] = new int[3];
            dxfcolor[11][0] = 255;
            dxfcolor[11][1] = 127;
            dxfcolor[11][2] = 127;
            dxfcolor[12] = new int[3];
            dxfcolor[12][0] = 204;
            dxfcolor[12][1] = 0;
            dxfcolor[12][2] = 0;
            dxfcolor[13] = new int[3];
            dxfcolor[13][0] = 204;
            dxfcolor[13][1] = 102;
            dxfcolor[13][2] = 102;
            dxfcolor[14] = new int[3];
            dxfcolor[14][0] = 153;
            dxfcolor[14][1] = 0;
            dxfcolor[14][2] = 0;
            dxfcolor[15] = new int[3];
            dxfcolor[15][0] = 153;
            dxfcolor[15][1] = 76;
            dxfcolor[15][2] = 76;
            dxfcolor[16] = new int[3];
            dxfcolor[16][0] = 127;
            dxfcolor[16][1] = 0;
            dxfcolor[16][2] = 0;
            dxfcolor[17] = new int[3];
            dxfcolor[17][0] = 127;
            dxfcolor[17][1] = 63;
            dxfcolor[17][2] = 63;
            dxfcolor[18] = new int[3];
            dxfcolor[18][0] = 76;
            dxfcolor[18][1] = 0;
            dxfcolor[18][2] = 0;
            dxfcolor[19] = new int[3];
            dxfcolor[19][0] = 76;
            dxfcolor[19][1] = 38;
            dxfcolor[19][2] = 38;
            dxfcolor[20] = new int[3];
            dxfcolor[20][0] = 255;
            dxfcolor[20][1] = 63;
            dxfcolor[20][2] = 0;
            dxfcolor[21] = new int[3];
            dxfcolor[21][0] = 255;
            dxfcolor[21][1] = 159;
            dxfcolor[21][2] = 127;
            dxfcolor[22] = new int[3];
            dxfcolor[22][0] = 204;
            dxfcolor[22][1] = 51;
            dxfcolor[22][2] = 0;
            dxfcolor[23] = new int[3];
            dxfcolor[23][0] = 204;
            dxfcolor[23][1] = 127;
            dxfcolor[23][2] = 102;
            dxfcolor[24] = new int[3];
            dxfcolor[24][0] = 153;
            dxfcolor[24][1] = 38;
            dxfcolor[24][2] = 0;
            dxfcolor[25] = new int[3];
            dxfcolor[25][0] = 153;
            dxfcolor[25][1] = 95;
            dxfcolor[25][2] = 76;
            dxfcolor[26] = new int[3];
            dxfcolor[26][0] = 127;
            dxfcolor[26][1] = 31;
            dxfcolor[26][2] = 0;
            dxfcolor[27] = new int[3];
            dxfcolor[27][0] = 127;
            dxfcolor[27][1] = 79;
            dxfcolor[27][2] = 63;
            dxfcolor[28] = new int[3];
            dxfcolor[28][0] = 76;
            dxfcolor[28][1] = 19;
            dxfcolor[28][2] = 0;
            dxfcolor[29] = new int[3];
            dxfcolor[29][0] = 76;
            dxfcolor[29][1] = 47;
            dxfcolor[29][2] = 38;
            dxfcolor[30] = new int[3];
            dxfcolor[30][0] = 255;
            dxfcolor[30][1] = 127;
            dxfcolor[30][2] = 0;
            dxfcolor[31] = new int[3];
            dxfcolor[31][0] = 255;
            dxfcolor[31][1] = 191;
            dxfcolor[31][2] = 127;
            dxfcolor[32] = new int[3];
            dxfcolor[32][0] = 204;
            dxfcolor[32][1] = 102;
            dxfcolor[32][2] = 0;
            dxfcolor[33] = new int[3];
            dxfcolor[33][0] = 204;
            dxfcolor[33][1] = 153;
            dxfcolor[33][2] = 102;
            dxfcolor[34] = new int[3];
            dxfcolor[34][0] = 153;
            dxfcolor[34][1] = 76;
            dxfcolor[34][2] = 0;
            dxfcolor[35] = new int[3];
            dxfcolor[35][0] = 153;
            dxfcolor[35][1] = 114;
            dxfcolor[35][2] = 76;
            dxfcolor[36] = new int[3];
            dxfcolor[36][0] = 127;
            dxfcolor[36][1] = 63;
            dxfcolor[36][2] = 0;
            dxfcolor[37] = new int[3];
            dxfcolor[37][0] = 127;
            dxfcolor[37][1] = 95;
            dxfcolor[37][2] = 63;
            dxfcolor[38] = new int[3];
            dxfcolor[38][0] = 76;
            dxfcolor[38][1] = 38;
            dxfcolor[38][2] = 0;
            dxfcolor[39] = new int[3];
            dxfcolor[39][0] = 76;
            dxfcolor[39][1] = 57;
            dxfcolor[39][2] = 38;
            dxfcolor[40] = new int[3];
            dxfcolor[40][0] = 255;
            dxfcolor[40][1] = 191;
            dxfcolor[40][2] = 0;
            dxfcolor[41] = new int[3];
            dxfcolor[41][0] = 255;
            dxfcolor[41][1] = 223;
            dxfcolor[41][2] = 127;
            dxfcolor[42] = new int[3];
            dxfcolor[42][0] = 204;
            dxfcolor[42][1] = 153;
            dxfcolor[42][2] = 0;
            dxfcolor[43] = new int[3];
            dxfcolor[43][0] = 204;
            dxfcolor[43][1] = 178;
            dxfcolor[43][2] = 102;
            dxfcolor[44] = new int[3];
            dxfcolor[44][0] = 153;
            dxfcolor[44][1] = 114;
            dxfcolor[44][2] = 0;
            dxfcolor[45] = new int[3];
            dxfcolor[45][0] = 153;
            dxfcolor[45][1] = 133;
            dxfcolor[45][2] = 76;
            dxfcolor[46] = new int[3];
            dxfcolor[46][0] = 127;
            dxfcolor[46][1] = 95;
            dxfcolor[46][2] = 0;
            dxfcolor[47] = new int[3];
            dxfcolor[47][0] = 127;
            dxfcolor[47][1] = 111;
            dxfcolor[47][2] = 63;
            dxfcolor[48] = new int[3];
            dxfcolor[48][0] = 76;
            dxfcolor[48][1] = 57;
            dxfcolor[48][2] = 0;
            dxfcolor[49] = new int[3];
            dxfcolor[49][0] = 76;
            dxfcolor[49][1] = 66;
            dxfcolor[49][2] = 38;
            dxfcolor[50] = new int[3];
            dxfcolor[50][0] = 255;
            dxfcolor[50][1] = 255;
            dxfcolor[50][2] = 0;
            dxfcolor[51] = new int[3];
            dxfcolor[51][0] = 255;
            dxfcolor[51][1] = 255;
            dxfcolor[51][2] = 127;
            dxfcolor[52] = new int[3];
            dxfcolor[52][0] = 204;
            dxfcolor[52][1] = 204;
            dxfcolor[52][2] = 0;
            dxfcolor[53] = new int[3];
            dxfcolor[53][0] = 204;
            dxfcolor[53][1] = 204;
            dxfcolor[53][2] = 102;
            dxfcolor[54] = new int[3];
            dxfcolor[54][0] = 153;
            dxfcolor[54][1] = 153;
            dxfcolor[54][2] = 0;
            dxfcolor[55] = new int[3];
            dxfcolor[55][0] = 153;
            dxfcolor[55][1] = 153;
            dxfcolor[55][2] = 76;
            dxfcolor[56] = new int[3];
            dxfcolor[56][0] = 127;
            dxfcolor[56][1] = 127;
            dxfcolor[56][2] = 0;
            dxfcolor[57] = new int[3];
            dxfcolor[57][0] = 127;
            dxfcolor[57][1] = 127;
            dxfcolor[57][2] = 63;
            dxfcolor[58] = new int[3];
            dxfcolor[58][0] = 76;
            dxfcolor[58][1] = 76;
            dxfcolor[58][2] = 0;
            dxfcolor[59] = new int[3];
            dxfcolor[59][0] = 76;
            dxfcolor[59][1] = 76;
            dxfcolor[59][2] = 38;
            dxfcolor[60] = new int[3];
            dxfcolor[60][0] = 191;
            dxfcolor[60][1] = 255;
            dxfcolor[60][2] = 0;
            dxfcolor[61] = new int[3];
            dxfcolor[61][0] = 223;
            dxfcolor[61][1] = 255;
            dxfcolor[61][2] = 127;
            dxfcolor[62] = new int[3];
            dxfcolor[62][0] = 153;
            dxfcolor[62][1] = 204;
            dxfcolor[62][2] = 0;
            dxfcolor[63] = new int[3];
            dxfcolor[63][0] = 178;
            dxfcolor[63][1] = 204;
            dxfcolor[63][2] = 102;
            dxfcolor[64] = new int[3];
            dxfcolor[64][0] = 114;
            dxfcolor[64][1] = 153;
            dxfcolor[64][2] = 0;
            dxfcolor[65] = new int[3];
            dxfcolor[65][0] = 133;
            dxfcolor[65][1] = 153;
            dxfcolor[65][2] = 76;
            dxfcolor[66] = new int[3];
            dxfcolor[66][0] = 95;
            dxfcolor[66][1] = 127;
            dxfcolor[66][2] = 0;
            dxfcolor[67] = new int[3];
            dxfcolor[67][0] = 111;
            dxfcolor[67][1] = 127;
            dxfcolor[67][2] = 63;
            dxfcolor[68] = new int[3];
            dxfcolor[68][0] = 57;
            dxfcolor[68][1] = 76;
            dxfcolor[68][2] = 0;
            dxfcolor[69] = new int[3];
            dxfcolor[69][0] = 66;
            dxfcolor[69][1] = 76;
            dxfcolor[69][2] = 38;
            dxfcolor[70] = new int[3];
            dxfcolor[70][0] = 127;
            dxfcolor[70][1] = 255;
            dxfcolor[70][2] = 0;
            dxfcolor[71] = new int[3];
            dxfcolor[71][0] = 191;
            dxfcolor[71][1] = 255;
            dxfcolor[71][2] = 127;
            dxfcolor[72] = new int[3];
            dxfcolor[72][0] = 102;
            dxfcolor[72][1] = 204;
            dxfcolor[72][2] = 0;
            dxfcolor[73] = new int[3];
            dxfcolor[73][0] = 153;
            dxfcolor[73][1] = 204;
            dxfcolor[73][2] = 102;
            dxfcolor[74] = new int[3];
            dxfcolor[74][0] = 76;
            dxfcolor[74][1] = 153;
            dxfcolor[74][2] = 0;
            dxfcolor[75] = new int[3];
            dxfcolor[75][0] = 114;
            dxfcolor[75][1] = 153;
            dxfcolor[75][2] = 76;
            dxfcolor[76] = new int[3];
            dxfcolor[76][0] = 63;
            dxfcolor[76][1] = 127;
            dxfcolor[76][2] = 0;
            dxfcolor[77] = new int[3];
            dxfcolor[77][0] = 95;
            dxfcolor[77][1] = 127;
            dxfcolor[77][2] = 63;
            dxfcolor[78] = new int[3];
            dxfcolor[78][0] = 38;
            dxfcolor[78][1] = 76;
            dxfcolor[78][2] = 0;
            dxfcolor[79] = new int[3];
            dxfcolor[79][0] = 57;
            dxfcolor[79][1] = 76;
            dxfcolor[79][2] = 38;
            dxfcolor[80] = new int[3];
            dxfcolor[80][0] = 63;
            dxfcolor[80][1] = 255;
            dxfcolor[80][2] = 0;
            dxfcolor[81] = new int[3];
            dxfcolor[81][0] = 159;
            dxfcolor[81][1] = 255;
            dxfcolor[81][2] = 127;
            dxfcolor[82] = new int[3];
            dxfcolor[82][0] = 51;
            dxfcolor[82][1] = 204;
            dxfcolor[82][2] = 0;
            dxfcolor[83] = new int[3];
            dxfcolor[83][0] = 127;
            dxfcolor[83][1] = 204;
            dxfcolor[83][2] = 102;
            dxfcolor[84] = new int[3];
            dxfcolor[84][0] = 38;
            dxfcolor[84][1] = 153;
            dxfcolor[84][2] = 0;
            dxfcolor[85] = new int[3];
            dxfcolor[85][0] = 95;
            dxfcolor[85][1] = 153;
            dxfcolor[85][2] = 76;
            dxfcolor[86] = new int[3];
            dxfcolor[86][0] = 31;
            dxfcolor[86][1] = 127;
            dxfcolor[86][2] = 0;
            dxfcolor[87] = new int[3];
            dxfcolor[87][0] = 79;
            dxfcolor[87][1] = 127;
            dxfcolor[87][2] = 63;
            dxfcolor[88] = new int[3];
            dxfcolor[88][0] = 19;
            dxfcolor[88][1] = 76;
            dxfcolor[88][2] = 0;
            dxfcolor[89] = new int[3];
            dxfcolor[89][0] = 47;
            dxfcolor[89][1] = 76;
            dxfcolor[89][2] = 38;
            dxfcolor[90] = new int[3];
            dxfcolor[90][0] = 0;
            dxfcolor[90][1] = 255;
            dxfcolor[90][2] = 0;
            dxfcolor[91] = new int[3];
            dxfcolor[91][0] = 127;
            dxfcolor[91][1] = 255;
            dxfcolor[91][2] = 127;
            dxfcolor[92] = new int[3];
            dxfcolor[92][0] = 0;
            dxfcolor[92][1] = 204;
            dxfcolor[92][2] = 0;
            dxfcolor[93] = new int[3];
            dxfcolor[93][0] = 102;
            dxfcolor[93][1] = 204;
            dxfcolor[93][2] = 102;
            dxfcolor[94] = new int[3];
            dxfcolor[94][0] = 0;
            dxfcolor[94][1] = 153;
            dxfcolor[94][2] = 0;
            dxfcolor[95] = new int[3];
            dxfcolor[95][0] = 76;
            dxfcolor[95][1] = 153;
            dxfcolor[95][2] = 76;
            dxfcolor[96] = new int[3];
            dxfcolor[96][0] = 0;
            dxfcolor[96][1] = 127;
            dxfcolor[96][2] = 0;
            dxfcolor[97] = new int[3];
            dxfcolor[97][0] = 63;
            dxfcolor[97][1] = 127;
            dxfcolor[97][2] = 63;
            dxfcolor[98] = new int[3];
            dxfcolor[98][0] = 0;
            dxfcolor[98][1] = 76;
            dxfcolor[98][2] = 0;
            dxfcolor[99] = new int[3];
            dxfcolor[99][0] = 38;
            dxfcolor[99][1] = 76;
            dxfcolor[99][2] = 38;
            dxfcolor[100] = new int[3];
            dxfcolor[100][0] = 0;
            dxfcolor[100][1] = 255;
            dxfcolor[100][2] = 63;
            dxfcolor[101] = new int[3];
            dxfcolor[101][0] = 127;
            dxfcolor[101][1] = 255;
            dxfcolor[101][2] = 159;
            dxfcolor[102] = new int[3];
            dxfcolor[102][0] = 0;
            dxfcolor[102][1] = 204;
            dxfcolor[102][2] = 51;
            dxfcolor[103] = new int[3];
            dxfcolor[103][0] = 102;
            dxfcolor[103][1] = 204;
            dxfcolor[103][2] = 127;
            dxfcolor[104] = new int[3];
            dxfcolor[104][0] = 0;
            dxfcolor[104][1] = 153;
            dxfcolor[104][2] = 38;
            dxfcolor[105] = new int[3];
            dxfcolor[105][0] = 76;
            dxfcolor[105][1] = 153;
            dxfcolor[105][2] = 95;
            dxfcolor[106] = new int[3];
            dxfcolor[106][0] = 0;
            dxfcolor[106][1] = 127;
            dxfcolor[106][2] = 31;
            dxfcolor[107] = new int[3];
            dxfcolor[107][0] = 63;
            dxfcolor[107][1] = 127;
            dxfcolor[107][2] = 79;
            dxfcolor[108] = new int[3];
            dxfcolor[108][0] = 0;
            dxfcolor[108][1] = 76;
            dxfcolor[108][2] = 19;
            dxfcolor[109] = new int[3];
            dxfcolor[109][0] = 38;
            dxfcolor[109][1] = 76;
            dxfcolor[109][2] = 47;
            dxfcolor[110] = new int[3];
            dxfcolor[110][0] = 0;
            dxfcolor[110][1] = 255;
            dxfcolor[110][2] = 127;
            dxfcolor[111] = new int[3];
            dxfcolor[111][0] = 127;
            dxfcolor[111][1] = 255;
            dxfcolor[111][2] = 191;
            dxfcolor[112] = new int[3];
            dxfcolor[112][0] = 0;
            dxfcolor[112][1] = 204;
            dxfcolor[112][2] = 102;
            dxfcolor[113] = new int[3];
            dxfcolor[113][0] = 102;
            dxfcolor[113][1] = 204;
            dxfcolor[113][2] = 153;
            dxfcolor[114] = new int[3];
            dxfcolor[114][0] = 0;
            dxfcolor[114][1] = 153;
            dxfcolor[114][2] = 76;
            dxfcolor[115] = new int[3];
            dxfcolor[115][0] = 76;
            dxfcolor[115][1] = 153;
            dxfcolor[115][2] = 114;
            dxfcolor[116] = new int[3];
            dxfcolor[116][0] = 0;
            dxfcolor[116][1] = 127;
            dxfcolor[116][2] = 63;
            dxfcolor[117] = new int[3];
            dxfcolor[117][0] = 63;
            dxfcolor[117][1] = 127;
            dxfcolor[117][2] = 95;
            dxfcolor[118] = new int[3];
            dxfcolor[118][0] = 0;
            dxfcolor[118][1] = 76;
            dxfcolor[118][2] = 38;
            dxfcolor[119] = new int[3];
            dxfcolor[119][0] = 38;
            dxfcolor[119][1] = 76;
            dxfcolor[119][2] = 57;
            dxfcolor[120] = new int[3];
            dxfcolor[120][0] = 0;
            dxfcolor[120][1] = 255;
            dxfcolor[120][2] = 191;
            dxfcolor[121] = new int[3];
            dxfcolor[121][0] = 127;
            dxfcolor[121][1] = 255;
            dxfcolor[121][2] = 223;
            dxfcolor[122] = new int[3];
            dxfcolor[122][0] = 0;
            dxfcolor[122][1] = 204;
            dxfcolor[122][2] = 153;
            dxfcolor[123] = new int[3];
            dxfcolor[123][0] = 102;
            dxfcolor[123][1] = 204;
            dxfcolor[123][2] = 178;
            dxfcolor[124] = new int[3];
            dxfcolor[124][0] = 0;
            dxfcolor[124][1] = 153;
            dxfcolor[124][2] = 114;
            dxfcolor[125] = new int[3];
            dxfcolor[125][0] = 76;
            dxfcolor[125][1] = 153;
            dxfcolor[125][2] = 133;
            dxfcolor[126] = new int[3];
            dxfcolor[126][0] = 0;
            dxfcolor[126][1] = 127;
            dxfcolor[126][2] = 95;
            dxfcolor[127] = new int[3];
            dxfcolor[127][0] = 63;
            dxfcolor[127][1] = 127;
            dxfcolor[127][2] = 111;
            dxfcolor[128] = new int[3];
            dxfcolor[128][0] = 0;
            dxfcolor[128][1] = 76;
            dxfcolor[128][2] = 57;
            dxfcolor[129] = new int[3];
            dxfcolor[129][0] = 38;
            dxfcolor[129][1] = 76;
            dxfcolor[129][2] = 66;
            dxfcolor[130] = new int[3];
            dxfcolor[130][0] = 0;
            dxfcolor[130][1] = 255;
            dxfcolor[130][2] = 255;
            dxfcolor[131] = new int[3];
            dxfcolor[131][0] = 127;
            dxfcolor[131][1] = 255;
            dxfcolor[131][2] = 255;
            dxfcolor[132] = new int[3];
            dxfcolor[132][0] = 0;
            dxfcolor[132][1] = 204;
            dxfcolor[132][2] = 204;
            dxfcolor[133] = new int[3];
            dxfcolor[133][0] = 102;
            dxfcolor[133][1] = 204;
            dxfcolor[133][2] = 204;
            dxfcolor[134] = new int[3];
            dxfcolor[134][0] = 0;
            dxfcolor[134][1] = 153;
            dxfcolor[134][2] = 153;
            dxfcolor[135] = new int[3];
            dxfcolor[135][0] = 76;
            dxfcolor[135][1] = 153;
            dxfcolor[135][2] = 153;
            dxfcolor[136] = new int[3];
            dxfcolor[136][0] = 0;
            dxfcolor[136][1] = 127;
            dxfcolor[136][2] = 127;
            dxfcolor[137] = new int[3];
            dxfcolor[137][0] = 63;
            dxfcolor[137][1] = 127;
            dxfcolor[137][2] = 127;
            dxfcolor[138] = new int[3];
            dxfcolor[138][0] = 0;
            dxfcolor[138][1] = 76;
            dxfcolor[138][2] = 76;
            dxfcolor[139] = new int[3];
            dxfcolor[139][0] = 38;
            dxfcolor[139][1] = 76;
            dxfcolor[139][2] = 76;
            dxfcolor[140] = new int[3];
            dxfcolor[140][0] = 0;
            dxfcolor[140][1] = 191;
            dxfcolor[140][2] = 255;
            dxfcolor[141] = new int[3];
            dxfcolor[141][0] = 127;
            dxfcolor[141][1] = 223;
            dxfcolor[141][2] = 255;
            dxfcolor[142] = new int[3];
            dxfcolor[142][0] = 0;
            dxfcolor[142][1] = 153;
            dxfcolor[142][2] = 204;
            dxfcolor[143] = new int[3];
            dxfcolor[143][0] = 102;
            dxfcolor[143][1] = 178;
            dxfcolor[143][2] = 204;
            dxfcolor[144] = new int[3];
            dxfcolor[144][0] = 0;
            dxfcolor[144][1] = 114;
            dxfcolor[144][2] = 153;
            dxfcolor[145] = new int[3];
            dxfcolor[145][0] = 76;
            dxfcolor[145][1] = 133;
            dxfcolor[145][2] = 153;
            dxfcolor[146] = new int[3];
            dxfcolor[146][0] = 0;
            dxfcolor[146][1] = 95;
            dxfcolor[146][2] = 127;
            dxfcolor[147] = new int[3];
            dxfcolor[147][0] = 63;
            dxfcolor[147][1] = 111;
            dxfcolor[147][2] = 127;
            dxfcolor[148] = new int[3];
            dxfcolor[148][0] = 0;
            dxfcolor[148][1] = 57;
            dxfcolor[148][2] = 76;
            dxfcolor[149] = new int[3];
            dxfcolor[149][0] = 38;
            dxfcolor[149][1] = 66;
            dxfcolor[149][2] = 76;
            dxfcolor[150] = new int[3];
            dxfcolor[150][0] = 0;
            dxfcolor[150][1] = 127;
            dxfcolor[150][2] = 255;
            dxfcolor[151] = new int[3];
            dxfcolor[151][0] = 127;
            dxfcolor[151][1] = 191;
            dxfcolor[151][2] = 255;
            dxfcolor[152] = new int[3];
            dxfcolor[152][0] = 0;
            dxfcolor[152][1] = 102;
            dxfcolor[152][2] = 204;
            dxfcolor[153] = new int[3];
            dxfcolor[153][0] = 102;
            dxfcolor[153][1] = 153;
            dxfcolor[153][2] = 204;
            dxfcolor[154] = new int[3];
            dxfcolor[154][0] = 0;
            dxfcolor[154][1] = 76;
            dxfcolor[154][2] = 153;
            dxfcolor[155] = new int[3];
            dxfcolor[155][0] = 76;
            dxfcolor[155][1] = 114;
            dxfcolor[155][2] = 153;
            dxfcolor[156] = new int[3];
            dxfcolor[156][0] = 0;
            dxfcolor[156][1] = 63;
            dxfcolor[156][2] = 127;
            dxfcolor[157] = new int[3];
            dxfcolor[157][0] = 63;
            dxfcolor[157][1] = 95;
            dxfcolor[157][2] = 127;
            dxfcolor[158] = new int[3];
            dxfcolor[158][0] = 0;
            dxfcolor[158][1] = 38;
            dxfcolor[158][2] = 76;
            dxfcolor[159] = new int[3];
            dxfcolor[159][0] = 38;
            dxfcolor[159][1] = 57;
            dxfcolor[159][2] = 76;
            dxfcolor[160] = new int[3];
            dxfcolor[160][0] = 0;
            dxfcolor[160][1] = 63;
            dxfcolor[160][2] = 255;
            dxfcolor[161] = new int[3];
            dxfcolor[161][0] = 127;
            dxfcolor[161][1] = 159;
            dxfcolor[161][2] = 255;
            dxfcolor[162] = new int[3];
            dxfcolor[162][0] = 0;
            dxfcolor[162][1] = 51;
            dxfcolor[162][2] = 204;
            dxfcolor[163] = new int[3];
            dxfcolor[163][0] = 102;
            dxfcolor[163][1] = 127;
            dxfcolor[163][2] = 204;
            dxfcolor[164] = new int[3];
            dxfcolor[164][0] = 0;
            dxfcolor[164][1] = 38;
            dxfcolor[164][2] = 153;
            dxfcolor[165] = new int[3];
            dxfcolor[165][0] = 76;
            dxfcolor[165][1] = 95;
            dxfcolor[165][2] = 153;
            dxfcolor[166] = new int[3];
            dxfcolor[166][0] = 0;
            dxfcolor[166][1] = 31;
            dxfcolor[166][2] = 127;
            dxfcolor[167] = new int[3];
            dxfcolor[167][0] = 63;
            dxfcolor[167][1] = 79;
            dxfcolor[167][2] = 127;
            dxfcolor[168] = new int[3];
            dxfcolor[168][0] = 0;
            dxfcolor[168][1] = 19;
            dxfcolor[168][2] = 76;
            dxfcolor[169] = new int[3];
            dxfcolor[169][0] = 38;
            dxfcolor[169][1] = 47;
            dxfcolor[169][2] = 76;
            dxfcolor[170] = new int[3];
            dxfcolor[170][0] = 0;
            dxfcolor[170][1] = 0;
            dxfcolor[170][2] = 255;
            dxfcolor[171] = new int[3];
            dxfcolor[171][0] = 127;
            dxfcolor[171][1] = 127;
            dxfcolor[171][2] = 255;
            dxfcolor[172] = new int[3];
            dxfcolor[172][0] = 0;
            dxfcolor[172][1] = 0;
            dxfcolor[172][2] = 204;
            dxfcolor[173] = new int[3];
            dxfcolor[173][0] = 102;
            dxfcolor[173][1] = 102;
            dxfcolor[173][2] = 204;
            dxfcolor[174] = new int[3];
            dxfcolor[174][0] = 0;
            dxfcolor[174][1] = 0;
            dxfcolor[174][2] = 153;
            dxfcolor[175] = new int[3];
            dxfcolor[175][0] = 76;
            dxfcolor[175][1] = 76;
            dxfcolor[175][2] = 153;
            dxfcolor[176] = new int[3];
            dxfcolor[176][0] = 0;
            dxfcolor[176][1] = 0;
            dxfcolor[176][2] = 127;
            dxfcolor[177] = new int[3];
            dxfcolor[177][0] = 63;
            dxfcolor[177][1] = 63;
            dxfcolor[177][2] = 127;
            dxfcolor[178] = new int[3];
            dxfcolor[178][0] = 0;
            dxfcolor[178][1] = 0;
            dxfcolor[178][2] = 76;
            dxfcolor[179] = new int[3];
            dxfcolor[179][0] = 38;
            dxfcolor[179][1] = 38;
            dxfcolor[179][2] = 76;
            dxfcolor[180] = new int[3];
            dxfcolor[180][0] = 63;
            dxfcolor[180][1] = 0;
            dxfcolor[180][2] = 255;
            dxfcolor[181] = new int[3];
            dxfcolor[181][0] = 159;
            dxfcolor[181][1] = 127;
            dxfcolor[181][2] = 255;
            dxfcolor[182] = new int[3];
            dxfcolor[182][0] = 51;
            dxfcolor[182][1] = 0;
            dxfcolor[182][2] = 204;
            dxfcolor[183] = new int[3];
            dxfcolor[183][0] = 127;
            dxfcolor[183][1] = 102;
            dxfcolor[183][2] = 204;
            dxfcolor[184] = new int[3];
            dxfcolor[184][0] = 38;
            dxfcolor[184][1] = 0;
            dxfcolor[184][2] = 153;
            dxfcolor[185] = new int[3];
            dxfcolor[185][0] = 95;
            dxfcolor[185][1] = 76;
            dxfcolor[185][2] = 153;
            dxfcolor[186] = new int[3];
            dxfcolor[186][0] = 31;
            dxfcolor[186][1] = 0;
            dxfcolor[186][2] = 127;
            dxfcolor[187] = new int[3];
            dxfcolor[187][0] = 79;
            dxfcolor[187][1] = 63;
            dxfcolor[187][2] = 127;
            dxfcolor[188] = new int[3];
            dxfcolor[188][0] = 19;
            dxfcolor[188][1] = 0;
            dxfcolor[188][2] = 76;
            dxfcolor[189] = new int[3];
            dxfcolor[189][0] = 47;
            dxfcolor[189][1] = 38;
            dxfcolor[189][2] = 76;
            dxfcolor[190] = new int[3];
            dxfcolor[190][0] = 127;
            dxfcolor[190][1] = 0;
            dxfcolor[190][2] = 255;
            dxfcolor[191] = new int[3];
            dxfcolor[191][0] = 191;
            dxfcolor[191][1] = 127;
            dxfcolor[191][2] = 255;
            dxfcolor[192] = new int[3];
            dxfcolor[192][0] = 102;
            dxfcolor[192][1] = 0;
            dxfcolor[192][2] = 204;
            dxfcolor[193] = new int[3];
            dxfcolor[193][0] = 153;
            dxfcolor[193][1] = 102;
            dxfcolor[193][2] = 204;
            dxfcolor[194] = new int[3];
            dxfcolor[194][0] = 76;
            dxfcolor[194][1] = 0;
            dxfcolor[194][2] = 153;
            dxfcolor[195] = new int[3];
            dxfcolor[195][0] = 114;
            dxfcolor[195][1] = 76;
            dxfcolor[195][2] = 153;
            dxfcolor[196] = new int[3];
            dxfcolor[196][0] = 63;
            dxfcolor[196][1] = 0;
            dxfcolor[196][2] = 127;
            dxfcolor[197] = new int[3];
            dxfcolor[197][0] = 95;
            dxfcolor[197][1] = 63;
            dxfcolor[197][2] = 127;
            dxfcolor[198] = new int[3];
            dxfcolor[198][0] = 38;
            dxfcolor[198][1] = 0;
            dxfcolor[198][2] = 76;
            dxfcolor[199] = new int[3];
            dxfcolor[199][0] = 57;
            dxfcolor[199][1] = 38;
            dxfcolor[199][2] = 76;
            dxfcolor[200] = new int[3];
            dxfcolor[200][0] = 191;
            dxfcolor[200][1] = 0;
            dxfcolor[200][2] = 255;
            dxfcolor[201] = new int[3];
            dxfcolor[201][0] = 223;
            dxfcolor[201][1] = 127;
            dxfcolor[201][2] = 255;
            dxfcolor[202] = new int[3];
            dxfcolor[202][0] = 153;
            dxfcolor[202][1] = 0;
            dxfcolor[202][2] = 204;
            dxfcolor[203] = new int[3];
            dxfcolor[203][0] = 178;
            dxfcolor[203][1] = 102;
            dxfcolor[203][2] = 204;
            dxfcolor[204] = new int[3];
            dxfcolor[204][0] = 114;
            dxfcolor[204][1] = 0;
            dxfcolor[204][2] = 153;
            dxfcolor[205] = new int[3];
            dxfcolor[205][0] = 133;
            dxfcolor[205][1] = 76;
            dxfcolor[205][2] = 153;
            dxfcolor[206] = new int[3];
            dxfcolor[206][0] = 95;
            dxfcolor[206][1] = 0;
            dxfcolor[206][2] = 127;
            dxfcolor[207] = new int[3];
            dxfcolor[207][0] = 111;
            dxfcolor[207][1] = 63;
            dxfcolor[207][2] = 127;
            dxfcolor[208] = new int[3];
            dxfcolor[208][0] = 57;
            dxfcolor[208][1] = 0;
            dxfcolor[208][2] = 76;
            dxfcolor[209] = new int[3];
            dxfcolor[209][0] = 66;
            dxfcolor[209][1] = 38;
            dxfcolor[209][2] = 76;
            dxfcolor[210] = new int[3];
            dxfcolor[210][0] = 255;
            dxfcolor[210][1] = 0;
            dxfcolor[210][2] = 255;
            dxfcolor[211] = new int[3];
            dxfcolor[211][0] = 255;
            dxfcolor[211][1] = 127;
            dxfcolor[211][2] = 255;
            dxfcolor[212] = new int[3];
            dxfcolor[212][0] = 204;
            dxfcolor[212][1] = 0;
            dxfcolor[212][2] = 204;
            dxfcolor[213] = new int[3];
            dxfcolor[213][0] = 204;
            dxfcolor[213][1] = 102;
            dxfcolor[213][2] = 204;
            dxfcolor[214] = new int[3];
            dxfcolor[214][0] = 153;
            dxfcolor[214][1] = 0;
            dxfcolor[214][2] = 153;
            dxfcolor[215] = new int[3];
            dxfcolor[215][0] = 153;
            dxfcolor[215][1] = 76;
            dxfcolor[215][2] = 153;
            dxfcolor[216] = new int[3];
            dxfcolor[216][0] = 127;
            dxfcolor[216][1] = 0;
            dxfcolor[216][2] = 127;
            dxfcolor[217] = new int[3];
            dxfcolor[217][0] = 127;
            dxfcolor[217][1] = 63;
            dxfcolor[217][2] = 127;
            dxfcolor[218] = new int[3];
            dxfcolor[218][0] = 76;
            dxfcolor[218][1] = 0;
            dxfcolor[218][2] = 76;
            dxfcolor[219] = new int[3];
            dxfcolor[219][0] = 76;
            dxfcolor[219][1] = 38;
            dxfcolor[219][2] = 76;
            dxfcolor[220] = new int[3];
            dxfcolor[220][0] = 255;
            dxfcolor[220][1] = 0;
            dxfcolor[220][2] = 191;
            dxfcolor[221] = new int[3];
            dxfcolor[221][0] = 255;
            dxfcolor[221][1] = 127;
            dxfcolor[221][2] = 223;
            dxfcolor[222] = new int[3];
            dxfcolor[222][0] = 204;
            dxfcolor[222][1] = 0;
            dxfcolor[222][2] = 153;
            dxfcolor[223] = new int[3];
            dxfcolor[223][0] = 204;
            dxfcolor[223][1] = 102;
            dxfcolor[223][2] = 178;
            dxfcolor[224] = new int[3];
            dxfcolor[224][0] = 153;
            dxfcolor[224][1] = 0;
            dxfcolor[224][2] = 114;
            dxfcolor[225] = new int[3];
            dxfcolor[225][0] = 153;
            dxfcolor[225][1] = 76;
            dxfcolor[225][2] = 133;
            dxfcolor[226] = new int[3];
            dxfcolor[226][0] = 127;
            dxfcolor[226][1] = 0;
            dxfcolor[226][2] = 95;
            dxfcolor[227] = new int[3];
            dxfcolor[227][0] = 127;
            dxfcolor[227][1] = 63;
            dxfcolor[227][2] = 111;
            dxfcolor[228] = new int[3];
            dxfcolor[228][0] = 76;
            dxfcolor[228][1] = 0;
            dxfcolor[228][2] = 57;
            dxfcolor[229] = new int[3];
            dxfcolor[229][0] = 76;
            dxfcolor[229][1] = 38;
            dxfcolor[229][2] = 66;
            dxfcolor[230] = new int[3];
            dxfcolor[230][0] = 255;
            dxfcolor[230][1] = 0;
            dxfcolor[230][2] = 127;
            dxfcolor[231] = new int[3];
            dxfcolor[231][0] = 255;
            dxfcolor[231][1] = 127;
            dxfcolor[231][2] = 191;
            dxfcolor[232] = new int[3];
            dxfcolor[232][0] = 204;
            dxfcolor[232][1] = 0;
            dxfcolor[232][2] = 102;
            dxfcolor[233] = new int[3];
            dxfcolor[233][0] = 204;
            dxfcolor[233][1] = 102;
            dxfcolor[233][2] = 153;
            dxfcolor[234] = new int[3];
            dxfcolor[234][0] = 153;
            dxfcolor[234][1] = 0;
            dxfcolor[234][2] = 76;
            dxfcolor[235] = new int[3];
            dxfcolor[235][0] = 153;
            dxfcolor[235][1] = 76;
            dxfcolor[235][2] = 114;
            dxfcolor[236] = new int[3];
            dxfcolor[236][0] = 127;
            dxfcolor[236][1] = 0;
            dxfcolor[236][2] = 63;
            dxfcolor[237] = new int[3];
            dxfcolor[237][0] = 127;
            dxfcolor[237][1] = 63;
            dxfcolor[237][2] = 95;
            dxfcolor[238] = new int[3];
            dxfcolor[238][0] = 76;
            dxfcolor[238][1] = 0;
            dxfcolor[238][2] = 38;
            dxfcolor[239] = new int[3];
            dxfcolor[239][0] = 76;
            dxfcolor[239][1] = 38;
            dxfcolor[239][2] = 57;
            dxfcolor[240] = new int[3];
            dxfcolor[240][0] = 255;
            dxfcolor[240][1] = 0;
            dxfcolor[240][2] = 63;
            dxfcolor[241] = new int[3];
            dxfcolor[241][0] = 255;
            dxfcolor[241][1] = 127;
            dxfcolor[241][2] = 159;
            dxfcolor[242] = new int[3];
            dxfcolor[242][0] = 204;
            dxfcolor[242][1] = 0;
            dxfcolor[242][2] = 51;
            dxfcolor[243] = new int[3];
            dxfcolor[243][0] = 204;
            dxfcolor[243][1] = 102;
            dxfcolor[243][2] = 127;
            dxfcolor[244] = new int[3];
            dxfcolor[244][0] = 153;
            dxfcolor[244][1] = 0;
            dxfcolor[244][2] = 38;
            dxfcolor[245] = new int[3];
            dxfcolor[245][0] = 153;
            dxfcolor[245][1] = 76;
            dxfcolor[245][2] = 95;
            dxfcolor[246] = new int[3];
            dxfcolor[246][0] = 127;
            dxfcolor[246][1] = 0;
            dxfcolor[246][2] = 31;
            dxfcolor[247] = new int[3];
            dxfcolor[247][0] = 127;
            dxfcolor[247][1] = 63;
            dxfcolor[247][2] = 79;
            dxfcolor[248] = new int[3];
            dxfcolor[248][0] = 76;
            dxfcolor[248][1] = 0;
            dxfcolor[248][2] = 19;
            dxfcolor[249] = new int[3];
            dxfcolor[249][0] = 76;
            dxfcolor[249][1] = 38;
            dxfcolor[249][2] = 47;
            dxfcolor[250] = new int[3];
            dxfcolor[250][0] = 51;
            dxfcolor[250][1] = 51;
            dxfcolor[250][2] = 51;
            dxfcolor[251] = new int[3];
            dxfcolor[251][0] = 91;
            dxfcolor[251][1] = 91;
            dxfcolor[251][2] = 91;
            dxfcolor[252] = new int[3];
            dxfcolor[252][0] = 132;
            dxfcolor[252][1] = 132;
            dxfcolor[252][2] = 132;
            dxfcolor[253] = new int[3];
            dxfcolor[253][0] = 173;
            dxfcolor[253][1] = 173;
            dxfcolor[253][2] = 173;
            dxfcolor[254] = new int[3];
            dxfcolor[254][0] = 214;
            dxfcolor[254][1] = 214;
            dxfcolor[254][2] = 214;
            dxfcolor[255] = new int[3];
            dxfcolor[255][0] = 255;
            dxfcolor[255][1] = 255;
            dxfcolor[255][2] = 255;
        }
        #region dxfで線を出力
        /// <summary>
        /// Emits one LINE entity from (long1, lat1) to (long2, lat2). Group 0 names the entity
        /// type, 8 the layer, 6 the linetype, 62 the colour number, 10 and 20 the start X and Y,
        /// and 11 and 21 the end X and Y. No Z values are written, and it returns 0
        /// unconditionally.
        /// </summary>
        public int lineWrite(StreamWriter sw, string layerName, RGBAColor color,
            double lat1, double long1, double lat2, double long2)
        {

            // Each value goes on the line after its group code; a DXF reader pairs lines two by
            // two, so an extra or missing line shifts every following pair.
            sw.WriteLine("0");
            sw.WriteLine("LINE");
            sw.WriteLine("8");
            sw.WriteLine(layerName);
            // The linetype is fixed to CONTINUOUS on the entity itself, so border lines are solid
            // whatever the layer's own linetype is.
            sw.WriteLine("6");
            sw.WriteLine("CONTINUOUS");
            // The colour number is the nearest table index to the RGB value, computed again on
            // every call; alpha is not considered.
            sw.WriteLine("62");
            sw.WriteLine(this.getDXFColor(color));

            // Longitude is written as X and latitude as Y, the same mapping used by textWrite and
            // solidWrite.
            sw.WriteLine("10");
            sw.WriteLine(long1.ToString());
            sw.WriteLine("20");
            sw.WriteLine(lat1.ToString());
            sw.WriteLine("11");
            sw.WriteLine(long2.ToString());
            sw.WriteLine("21");
            sw.WriteLine(lat2.ToString());

            return 0;
        }
        #endregion
        #region dxfで文字を出力
        /// <summary>
        /// Emits one TEXT entity with its insertion point at (long1, lat1). Group 40 carries the
        /// text height, 41 a width factor of 1, 50 a rotation of 0 and group 1 the string itself.
        /// The string is written as-is, so a line break inside it would split the code-value
        /// pairing. Returns 0 unconditionally.
        /// </summary>
        public int textWrite(StreamWriter sw, string layerName, RGBAColor color, string text, double textsize,
            double lat1, double long1)
        {

            sw.WriteLine("0");
            sw.WriteLine("TEXT");
            sw.WriteLine("8");
            sw.WriteLine(layerName);
            sw.WriteLine("62");
            sw.WriteLine(getDXFColor(color));

            sw.WriteLine("10");
            sw.WriteLine(long1.ToString());
            sw.WriteLine("20");
            sw.WriteLine(lat1.ToString());
            // textsize goes through the WriteLine overload for double, so it is formatted the same
            // way as the ToString() calls above.
            sw.WriteLine("40");
            sw.WriteLine(textsize);
            sw.WriteLine("41");
            sw.WriteLine(1);
            // WriteLine(0.0) prints "0", which DXF reads as a zero rotation angle.
            sw.WriteLine("50");
            sw.WriteLine(0.0);
            // Group 1 must follow the numeric groups here so the entity ends with the string value
            // before the next group 0 starts a new entity.
            sw.WriteLine("1");
            sw.WriteLine(text);
            return 0;
        }
        #endregion

        #region dxfで四角(塗りつぶし)を出力
        /// <summary>
        /// Overload that writes to this instance's own file; WritePolygon uses it.
        /// </summary>
        public int solidWrite(string layerName, RGBAColor color, double lat1, double long1,
            double lat2, double long2 )
        {
            return this.solidWrite(this.Writer, layerName, color, lat1, long1, lat2, long2);
        }

        /// <summary>
        /// Emits one SOLID entity filling the axis-aligned rectangle between (long1, lat1) and
        /// (long2, lat2), with every corner at Z 0. DXF SOLID joins its third and fourth points in
        /// swapped order, so the corners are listed zig-zag. Example: lat 0..1 and long 0..2 give
        /// (0,0), (0,1), (2,0), (2,1), which fills the rectangle. Listing them around the perimeter
        /// instead would draw two triangles meeting at a point.
        /// </summary>
        public int solidWrite(StreamWriter sw, string layerName, RGBAColor color, 
            double lat1, double long1,
            double lat2, double long2 ) {
            sw.WriteLine("0");
            sw.WriteLine("SOLID");
            sw.WriteLine("8");
            sw.WriteLine(layerName);
            sw.WriteLine("62");
            sw.WriteLine(this.getDXFColor(color));

            // Corner order is (long1,lat1), (long1,lat2), (long2,lat1), (long2,lat2); swapping the
            // last two would give the bow-tie shape described above.
            sw.WriteLine("10");
            sw.WriteLine(long1.ToString());
            sw.WriteLine("20");
            sw.WriteLine(lat1.ToString());
            // Group 30 and the later 3x codes give each corner's Z. They are the literal text
            // "0.0", unlike X and Y, which are formatted from doubles.
            sw.WriteLine("30");
            sw.WriteLine("0.0");
            sw.WriteLine("11");
            sw.WriteLine(long1.ToString());
            sw.WriteLine("21");
            sw.WriteLine(lat2.ToString());
            sw.WriteLine("31");
            sw.WriteLine("0.0");
            sw.WriteLine("12");
            sw.WriteLine(long2.ToString());
            sw.WriteLine("22");
            sw.WriteLine(lat1.ToString());
            sw.WriteLine("32");
            sw.WriteLine("0.0");
            sw.WriteLine("13");
            sw.WriteLine(long2.ToString());
            sw.WriteLine("23");
            sw.WriteLine(lat2.ToString());
            sw.WriteLine("33");
            sw.WriteLine("0.0");

            return 0;
        }
        #endregion

        #region DXFの色をRGBAから引く
        /// <summary>
        /// Returns the index of the table entry closest to the colour, measured by the sum of the
        /// absolute red, green and blue differences; alpha is ignored. Ties keep the lowest index,
        /// because only a strictly smaller distance replaces the current best. Example: (250,5,0)
        /// is 10 from entry 1 and also 10 from entry 10, so 1 is returned; (0,0,0) matches entry 0
        /// exactly.
        /// </summary>
        int getDXFColor(RGBAColor rgba)
        {
            // For components within 0..255 no distance can exceed 765, so starting at 1000 makes
            // entry 0 replace it on the first iteration, and some index is always chosen.
            int diff = 1000;
            int mindiffnum=0;
            for (int i = 0; i < this.dxfcolor.Length; i++)
            {
                // Each of the three terms is at most 255 for in-range components, so the sum
                // cannot overflow an int.
                int checkerdiff = Math.Abs(this.dxfcolor[i][0] -rgba.Red)
                    + Math.Abs(this.dxfcolor[i][1] -rgba.Green)
                    + Math.Abs(this.dxfcolor[i][2] -rgba.Blue);
                // Strict less-than keeps the earliest of equally close entries; changing it to
                // less-or-equal would prefer the last one, for example 10 instead of 1 for pure
                // red.
                if (checkerdiff < diff)
                {
                    mindiffnum = i;
                    diff = checkerdiff;
                }
            }
            // The result is always between 0 and 255, a valid colour number for group 62.
            return mindiffnum;

        }
        #endregion

        // 日付をJulianに変換
        public static double DateTime2Julian(DateTime dateTime) {
            // Produces a fractional day count: the ticks since DateTime.MinValue plus a fixed
            // offset of 1721425.5 days, divided by ticks per day. Example: DateTime.MinValue gives
            // 1721425.5, each further day adds 1 and each hour adds 1/24. The Kind and time zone
            // are not adjusted, so the clock value passed in is used as it stands.
            var day = TimeSpan.TicksPerDay;
            // The factor is a double, so diff and the sum below are computed in floating point
            // rather than as long ticks.
            var diff = 1721425.5 * day;
            return (dateTime.Ticks + diff) / day;
        }

        #region 半角数字を全角にする
        /// <summary>
        /// Returns a copy of s with ASCII digits 0–9 and the period replaced by their full-width
        /// forms. Every other character, including minus signs, letters and the wave dash, is left
        /// unchanged. Example: "12.5mm" becomes "１２．５mm". A null s throws on the first Replace.
        /// </summary>
        public static string han2zen(string s)
        {
            // Each row pairs an ASCII character with the full-width character that replaces it; no
            // replacement target is also a source, so the order of rows does not matter.
            char[,] hantozen = {
                { '0', '０' },
                { '1', '１' },
                { '2', '２' },
                { '3', '３' },
                { '4', '４' },
                { '5', '５' },
                { '6', '６' },
                { '7', '７' },
                { '8', '８' },
                { '9', '９' },
                { '.', '．' }
            };

            string result = s;

            // hantozen.Length counts all 22 cells and GetLength(1) is 2, so the loop runs once per
            // row, 11 times, and picks up any row added to the table.
            for (int i = 0; i < hantozen.Length / hantozen.GetLength(1); i++)
            {
                result = result.Replace(hantozen[i, 0], hantozen[i, 1]);
            }

            return result;
        }
        #endregion

        #region 外枠出力
        /// <summary>
        /// Draws the border as four separate LINE entities around the polygon bounding box widened
        /// by OutlineMargin. It goes along the top edge left to right, down the right edge, right
        /// to left along the bottom and up the left edge. Example: bounds X 10..20 and Y 30..40
        /// with every margin 0.005 give corners (9.995, 29.995) and (20.005, 40.005). It needs at
        /// least one WritePolygon call first. Always returns 0.
        /// </summary>
        public int WriteOutline()
        {

            // 外枠
            double oln_lat0 = this.max.minY - this.OutlineMargin[2];
            double oln_lon0 = this.max.minX - this.OutlineMargin[3];
            double oln_lat2 = this.max.maxY + this.OutlineMargin[0];
            double oln_lon2 = this.max.maxX + this.OutlineMargin[1];

            // OutlineColor is read at call time and turned into a colour number inside lineWrite,
            // once for each edge.
            RGBAColor c = new RGBAColor { Red = OutlineColor[0], Green = OutlineColor[1], Blue = OutlineColor[2] }; // 外枠の色 (白)

            // Arguments are latitude then longitude for each end, so (oln_lat2, oln_lon0) is the
            // top-left corner, and each edge starts where the previous one ended.
            this.lineWrite(this.Writer, this.OutlineLayerName, c, oln_lat2, oln_lon0, oln_lat2, oln_lon2); // 1辺目
            this.lineWrite(this.Writer, this.OutlineLayerName, c, oln_lat2, oln_lon2, oln_lat0, oln_lon2); // 2辺目
            this.lineWrite(this.Writer, this.OutlineLayerName, c, oln_lat0, oln_lon2, oln_lat0, oln_lon0); // 3辺目
            this.lineWrite(this.Writer, this.OutlineLayerName, c, oln_lat0, oln_lon0, oln_lat2, oln_lon0); // 4辺目
            return 0;
        }
        #endregion

        #region Header Info
        /// <summary>
        /// Loads the header template text and puts the current local time, as a day count from
        /// DateTime2Julian, in place of both the {TDCREATE} and {TDUPDATE} tokens, so the two
        /// stamps are identical. Every occurrence of each token is replaced, and a template without
        /// them is returned unchanged.
        /// </summary>
        public string GetDxfHeader()
        {
            // The template is read fresh on each call, so calling this twice yields two
            // independent strings.
            string s = data.dxfHed;
            double julianDate = DxfWriter.DateTime2Julian(DateTime.Now);
            // The same computed value is used for both tokens, so they cannot differ even if the
            // clock moves between the two replacements.
            return s.Replace("{TDCREATE}", julianDate.ToString())
                .Replace("{TDUPDATE}", julianDate.ToString());
        }
        #endregion

        #region 凡例出力
        /// <summary>
        /// Writes one colour legend: a caption, then, for each colour-list entry after the first, a
        /// filled square in that colour beside a label "from～to unit" in the same colour, each row
        /// below the last. The first call starts just right of the border's top-right corner. Later
        /// calls continue below where the previous legend ended, so several legends stack in one
        /// column. Always returns 0.
        /// </summary>
        public int WriteLegend(string legendLayerName, string legendCaption, string unitCaption, ColorReader colorReader)
        {
            double d2_lat0 = 0;
            double d2_lon0 = 0;

            // A cursor of (0,0) marks the first legend since construction or reset, and that case
            // uses the bounding box plus margins, so polygons must be written first. A legend that
            // ended exactly at (0,0) would make the next call start over at the border corner.
            if (this.Coord.lat==0 && this.Coord.lon==0)
            {
                // Example: maxX 20, maxY 40 and margins 0.005 give a start at latitude 40.005 and
                // longitude 20.005 + 0.00063 = 20.00563.
                d2_lat0 = this.max.maxY + this.OutlineMargin[0];
                d2_lon0 = this.max.maxX + this.OutlineMargin[1];
                d2_lon0 += LegendMargin;
            }
            else
            {
                // When continuing, the saved cursor is the last row's swatch corner. Moving down
                // two LegendMargin steps leaves a gap between legends, and moving left one
                // LegendMargin cancels the swatch indent, so successive captions line up.
                d2_lat0 = Coord.lat;
                d2_lon0 = Coord.lon;
                d2_lat0 -= LegendMargin * 2;
                d2_lon0 -= LegendMargin * 1;
            }

            // 凡例の色 (白色)
            RGBAColor clr = new RGBAColor();
            // LegendTextColor is copied here for the caption only; each row uses its own list
            // colour for both swatch and label.
            clr.Red = LegendTextColor[0];
            clr.Green = LegendTextColor[1];
            clr.Blue = LegendTextColor[2];

            // 凡例を 1件づつ出力
            var lst = colorReader.GetColorList();

            // The caption uses LegendMargin as its text height and sits at the starting point
            // itself; the rows go below it.
            this.textWrite(this.Writer, legendLayerName, clr, legendCaption, LegendMargin, d2_lat0, d2_lon0); // 凡例の見出し　"気温"など
            // Indents the swatch column one LegendMargin to the right of the caption's start.
            d2_lon0 += LegendMargin;
            // Starts at 1, so entry 0 of the colour list never gets a row; a list with one entry
            // or none yields only the caption.
            for ( int i=1; i<lst.Count; i++ ) { 
                d2_lat0 -= LegendMargin + LegendTextMargin;  // 1行分下にずらす。 間隔は約 0.00073
                // Each swatch is a LegendMargin square whose lower-left corner is the current
                // cursor, filled with the row's own colour, and its label starts LegendTextMargin
                // to the right of the square.
                RGBAColor cl1 = lst[i];
                // 四角(塗りつぶし)で凡例の色を出力

                this.solidWrite(this.Writer, legendLayerName, cl1, d2_lat0, d2_lon0, d2_lat0 + LegendMargin, d2_lon0 + LegendMargin);
                // 凡例の文字列を作成　"x～yabc"
                string range;
                // A ToRange of exactly Double.MaxValue marks an open-ended top class, labelled
                // with only its lower bound: FromRange 30 with unit "mm" gives "30.0mm～".
                // Otherwise both bounds are written to one decimal, for example 10 and 20 give
                // "10.0～20.0mm".
                if ( lst[i].ToRange == Double.MaxValue )
                {
                    range = lst[i].FromRange.ToString("f1") + unitCaption + "～";
                }
                else
                {
                    range = lst[i].FromRange.ToString("f1") + "～" + lst[i].ToRange.ToString("f1") + unitCaption;
                }
                // Turns digits and periods into full-width characters, for example "10.0～20.0mm"
                // becomes "１０．０～２０．０mm". The unit text passes through unchanged unless it contains
                // digits or periods.
                range = han2zen(range);

                // x～yの部分の文字を出力
                this.textWrite(this.Writer, legendLayerName, cl1, range, LegendTextSize, d2_lat0, d2_lon0 + LegendMargin + LegendTextMargin);
            }


            // Saves the last row's position, or the caption position plus the indent when no rows
            // were written, so the next WriteLegend call continues below it.
            this.Coord.lat = d2_lat0;
            this.Coord.lon = d2_lon0;

            return 0;
        }
        #endregion
        /// <summary>
        /// Appends the footer template unchanged. It belongs after every entity and before Dispose,
        /// since nothing written after it would be placed where the template expects.
        /// </summary>
        public void WriteFooter()
        {
            this.Writer.Write(data.dxfFut);
        }
        #region Dispose
        /// <summary>
        /// Called only from Dispose with disposing true, so it runs at most once per instance.
        /// </summary>
        private void Terminate()
        {
            // Disposing the StreamWriter flushes buffered text and closes the file; any later
            // write through Writer throws ObjectDisposedException.
            this.Writer.Dispose();
            // Resets the legend cursor to (0,0), so legend placement would start over at the
            // border corner.
            this.Coord = new coord();
        }
        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent: once set, further calls do nothing, so the writer is never
        /// disposed twice.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Follows the dispose pattern: only a call with disposing true releases the writer, and
        /// the flag is set either way so the work happens at most once. Subclasses can override it
        /// to release their own resources and call this base version.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Terminate();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point, also called at the end of a using block. It closes the file, and
        /// only once it has run is all buffered DXF text written out.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion
    }
}
