/*
 * Adds two string-to-double parse helpers built on double.TryParse: one returns null when the text
 * cannot be parsed, the other returns a caller-given default.
 */
namespace SinsuiComposer.Extensions {
    /// <summary>
    /// Double拡張メソッド定義
    /// </summary>
    
    internal static class Extension {
        /// <summary>
        /// デフォルト値（Null）付きのDouble.Parse
        /// </summary>
        /// <param name="value"></param>
        public static double? DoubleParseOrDefault(this string value) {
            double result = 0;
            return double.TryParse(value, out result) ? result : (double?)null;
        }

        /// <summary>
        /// デフォルト値付きのDouble.Parse
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        public static double DoubleParseOrDefault(this string value, double defaultValue) {
            double result = 0;
            // A null or non-numeric value such as "abc" gives defaultValue; CsvCaseDepthFile
            // passes 0 for flow speed.
            return double.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
