namespace DxfLib
{
    public class maxBox
    {
        /// <summary>
        /// Starts at MaxValue so the first point always lowers the minimum.
        /// </summary>
        public double minY = double.MaxValue;
        /// <summary>
        /// Starts at 0, so coordinates that are all negative never raise the maximum.
        /// </summary>
        public double maxY = 0;
        public double minX = double.MaxValue;
        public double maxX = 0;
    }
}
