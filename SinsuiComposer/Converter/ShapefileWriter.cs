/*
 * Writes a polygon shapefile set, .shp geometry, .shx index and .dbf attributes in code page 932,
 * all on one base path. ShapeFileOpen creates the files and reserves the 100-byte headers, and
 * InitDbf writes the dbf header and field descriptors. Each WritePolygon appends one record to all
 * three files while widening a running bounding box and count. Terminate rewrites the headers with
 * the final length, box and record count, and ShapeFileClose closes everything. WritePolygon and
 * Terminate catch exceptions, keep the message in ErrorMessage and return -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FeatureLib;

namespace SinsuiComposer.Converter
{
    /// <summary>
    /// ESRIシェープファイル（.shp/.shx/.dbf）を書き出す。
    /// ShapeFileOpen、InitDbf、WritePolygonを繰り返し、Terminateでヘッダを確定してShapeFileCloseで閉じる。
    /// </summary>
    public class ShapefileWriter
    {
        private const int HeaderLength = 100;
        private static readonly Encoding DbfEncoding = Encoding.GetEncoding(932);

        private readonly string basePath;
        private readonly ShapeTypes shapeType;
        private readonly dbfSetting dbf;
        private BinaryWriter shp;
        private BinaryWriter shx;
        private BinaryWriter dbfWriter;
        private int recordCount = 0;
        /// <summary>
        /// Starts inverted so the first polygon's extent replaces it; Terminate zeroes it when no
        /// record was written.
        /// </summary>
        private double xMin = double.MaxValue, yMin = double.MaxValue, xMax = double.MinValue, yMax = double.MinValue;

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>.shpのパス</summary>
        public string OutputFileName { get { return basePath + ".shp"; } }

        /// <summary>
        /// 拡張子なしのパス、シェープタイプ、dbfの設定を受け取る
        /// </summary>
        public ShapefileWriter(string pathWithoutExtension, ShapeTypes type, dbfSetting ds)
        {
            basePath = pathWithoutExtension;
            shapeType = type;
            dbf = ds;
        }

        /// <summary>
        /// 3ファイルを作成し、.shp/.shxのヘッダ領域を確保する
        /// </summary>
        public void ShapeFileOpen()
        {
            shp = new BinaryWriter(File.Create(basePath + ".shp"));
            shx = new BinaryWriter(File.Create(basePath + ".shx"));
            dbfWriter = new BinaryWriter(File.Create(basePath + ".dbf"));
            shp.Write(new byte[HeaderLength]);
            shx.Write(new byte[HeaderLength]);
        }

        /// <summary>
        /// dbfのヘッダとフィールド定義を書き出す（レコード数はTerminateで確定）
        /// </summary>
        public void InitDbf()
        {
            WriteDbfHeader();
            for (int i = 0; i < dbf.FieldName.Count; i++)
            {
                var name = new byte[11];
                var bytes = DbfEncoding.GetBytes(dbf.FieldName[i]);
                Array.Copy(bytes, name, Math.Min(bytes.Length, 10));
                dbfWriter.Write(name);
                dbfWriter.Write(dbf.FieldType[i]);
                dbfWriter.Write(new byte[4]);
                dbfWriter.Write(dbf.FieldLength[i]);
                dbfWriter.Write(dbf.DecimalLength[i]);
                dbfWriter.Write(new byte[14]);
            }
            // 0x0D ends the field descriptor list.
            dbfWriter.Write((byte)0x0D);
        }

        /// <summary>
        /// ポリゴン1件と属性1件を書き出す（外周は閉じた時計回りにする）
        /// </summary>
        /// <returns>0:正常 -1:異常</returns>
        public int WritePolygon(ShapePolyGon polygon)
        {
            try
            {
                // A new list, so closing and reversing below leave polygon.Points itself
                // untouched.
                var points = new List<dPoint>(polygon.Points);
                // Closes the ring, e.g. a four-point square gains a fifth point equal to the
                // first.
                if (points[0].X != points.Last().X || points[0].Y != points.Last().Y)
                {
                    points.Add(points[0]);
                }
                // A positive signed area means counterclockwise with x to the east and y to the
                // north; reversing makes the ring clockwise, the order shapefiles use for outer
                // rings. Example: (0,0),(1,0),(1,1),(0,1),(0,0) sums 0+1+1+0 to an area of 1, so
                // it is reversed.
                if (SignedArea(points) > 0)
                {
                    points.Reverse();
                }
                double pxMin = points.Min(p => p.X), pyMin = points.Min(p => p.Y), pxMax = points.Max(p => p.X), pyMax = points.Max(p => p.Y);
                xMin = Math.Min(xMin, pxMin);
                yMin = Math.Min(yMin, pyMin);
                xMax = Math.Max(xMax, pxMax);
                yMax = Math.Max(yMax, pyMax);

                // Bytes after the record header: shape type 4, box 32, part and point counts 8 (44
                // together), one part index 4, and 16 per point. Five points give 128 bytes,
                // stored as 64 sixteen-bit words.
                var contentLength = 44 + 4 + 16 * points.Count;
                recordCount++;
                // The index offset is the .shp position before this record's header, in 16-bit
                // words; the first record starts after the 100-byte header, so its offset is 50.
                shx.Write(BigEndian((int)(shp.BaseStream.Position / 2)));
                shx.Write(BigEndian(contentLength / 2));

                // Record number (1-based) and length are big-endian; the fields that follow use
                // BinaryWriter's little-endian order.
                shp.Write(BigEndian(recordCount));
                shp.Write(BigEndian(contentLength / 2));
                shp.Write((int)shapeType);
                WriteBox(shp, pxMin, pyMin, pxMax, pyMax);
                shp.Write(1);
                shp.Write(points.Count);
                shp.Write(0);
                foreach (var p in points)
                {
                    shp.Write(p.X);
                    shp.Write(p.Y);
                }

                dbfWriter.Write((byte)' ');
                for (int i = 0; i < dbf.FieldName.Count; i++)
                {
                    var value = i < polygon.Attr.Count ? polygon.Attr[i] : string.Empty;
                    dbfWriter.Write(DbfField(value, dbf.FieldLength[i], dbf.FieldType[i] == 'N'));
                }
                return 0;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// .shp/.shxのヘッダ（ファイル長、範囲）とdbfのレコード数を確定する
        /// </summary>
        /// <returns>0:正常 -1:異常</returns>
        public int Terminate()
        {
            try
            {
                if (recordCount == 0)
                {
                    xMin = yMin = xMax = yMax = 0;
                }
                WriteMainHeader(shp);
                WriteMainHeader(shx);
                // 0x1A end-of-file marker, written before the seek so it sits after the last
                // record.
                dbfWriter.Write((byte)0x1A);
                // WriteDbfHeader writes 32 bytes, so it overwrites only the leading header, now
                // with the final record count, leaving the descriptors intact.
                dbfWriter.Seek(0, SeekOrigin.Begin);
                WriteDbfHeader();
                return 0;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// 3ファイルを閉じる
        /// </summary>
        public void ShapeFileClose()
        {
            foreach (var writer in new[] { shp, shx, dbfWriter })
            {
                if (writer != null) writer.Close();
            }
            shp = shx = dbfWriter = null;
        }

        private void WriteMainHeader(BinaryWriter writer)
        {
            // Taken before seeking, in bytes; the header stores it in 16-bit words, e.g. 228 bytes
            // becomes 114.
            var length = (int)writer.BaseStream.Length;
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write(BigEndian(9994));
            writer.Write(new byte[20]);
            writer.Write(BigEndian(length / 2));
            writer.Write(1000);
            writer.Write((int)shapeType);
            WriteBox(writer, xMin, yMin, xMax, yMax);
            writer.Write(new byte[32]);
            writer.Seek(0, SeekOrigin.End);
        }

        private void WriteDbfHeader()
        {
            var date = dbf.LastUpdate;
            dbfWriter.Write((byte)0x03);
            dbfWriter.Write((byte)(date.Year - 1900));
            dbfWriter.Write((byte)date.Month);
            dbfWriter.Write((byte)date.Day);
            dbfWriter.Write(recordCount);
            // Header length is 32 fixed bytes, plus 32 per field descriptor, plus 1 terminator
            // byte. Record length adds one deletion-flag byte to the field widths.
            dbfWriter.Write((short)(32 + 32 * dbf.FieldName.Count + 1));
            dbfWriter.Write((short)(1 + dbf.FieldLength.Sum(l => l)));
            var reserved = new byte[20];
            reserved[17] = 0x13; // 言語ドライバ: Shift_JIS
            dbfWriter.Write(reserved);
        }

        private static void WriteBox(BinaryWriter writer, double x1, double y1, double x2, double y2)
        {
            writer.Write(x1);
            writer.Write(y1);
            writer.Write(x2);
            writer.Write(y2);
        }

        private static byte[] DbfField(string value, int length, bool numeric)
        {
            var bytes = DbfEncoding.GetBytes(value);
            var field = Enumerable.Repeat((byte)' ', length).ToArray();
            var count = Math.Min(bytes.Length, length);
            // Pads with spaces and truncates to the field length. Numeric values are
            // right-aligned, e.g. "12" in width 5 gives three spaces then 12; others are
            // left-aligned.
            Array.Copy(bytes, 0, field, numeric ? length - count : 0, count);
            return field;
        }

        private static byte[] BigEndian(int value)
        {
            return EndianConverter.Convert(BitConverter.GetBytes(value), EndianConverter.Endian.Big);
        }

        private static double SignedArea(List<dPoint> ring)
        {
            double sum = 0;
            // The ring is already closed, so pairing each point with the next covers every edge.
            for (int i = 0; i < ring.Count - 1; i++)
            {
                sum += ring[i].X * ring[i + 1].Y - ring[i + 1].X * ring[i].Y;
            }
            return sum / 2;
        }
    }
}
