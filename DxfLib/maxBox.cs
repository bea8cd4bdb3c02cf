namespace DxfLib
{
    public class maxBox
    {
        /// <summary>
        /// Starts at MaxValue so the first point always lowers the minimum.
        /// </summary>
        public double minY = double.MaxValue;
        /// <summary>
        /// Starts at MinValue so the first point always raises the maximum.
        /// </summary>
        public double maxY = double.MinValue;
        public double minX = double.MaxValue;
        public double maxX = double.MinValue;
    }
}
