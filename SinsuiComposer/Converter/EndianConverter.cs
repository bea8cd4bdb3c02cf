/*
 * Puts a byte array into the requested byte order, relative to the machine's own order.
 */
using System;
using System.Linq;

namespace SinsuiComposer.Converter
{
    /// <summary>
    /// エンディアン変換ユーティリティ
    /// </summary>
	public class EndianConverter
    {

        public enum Endian
        {
            Little, Big
        }

        public static byte[] Convert(byte[] b, Endian e)
        {
            // The bytes are reversed only when the machine order differs from e; otherwise the
            // same array instance comes back, not a copy.
            if ((BitConverter.IsLittleEndian && e == Endian.Big)
             || (!BitConverter.IsLittleEndian && e == Endian.Little))
            {
                return b.Reverse().ToArray();
            }
            else
            {
                return b;
            }
        }

    }
}
