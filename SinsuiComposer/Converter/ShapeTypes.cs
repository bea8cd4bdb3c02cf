/*
 * Shape type code written into shapefile headers and records; only polygon is defined.
 */
namespace SinsuiComposer.Converter
{
    /// <summary>
    /// シェープタイプ（ESRIシェープファイルの形状コード）
    /// </summary>
    public enum ShapeTypes
    {
        Polygon = 5,
    }
}
