/*
 * Mutable latitude and longitude pair that DxfWriter uses as its legend cursor.
 */
namespace DxfLib
{
    public class coord
    {
        public double lat;
        public double lon;
    }
}
