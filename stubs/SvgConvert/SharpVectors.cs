// Stand-in for SharpVectors (not served here): the drawing settings that StockCode passes, and a
// converter that hands the SVG rendering on to Svg.Skia.
using System.IO;
using SkiaSharp;
using Svg;
using Svg.Skia;

namespace SharpVectors.Renderers.Wpf
{
    public class WpfDrawingSettings
    {
        /// <summary>
        /// Without the original size, the image takes the size of the SVG's viewBox.
        /// </summary>
        public bool EnsureViewboxSize { get; set; }
        /// <summary>
        /// The root viewBox is dropped, so the content is drawn in its own units.
        /// </summary>
        public bool IgnoreRootViewbox { get; set; }
    }
}

namespace SharpVectors.Converters
{
    using SharpVectors.Renderers.Wpf;

    public static class SvgPngConverter
    {
        /// <summary>
        /// SVG を Svg.Skia で描画して PNG にする。originalSize の時は SVG 自身のサイズ
        /// </summary>
        public static byte[]? ToPng(Stream stream, WpfDrawingSettings settings, bool originalSize)
        {
            var document = SvgDocument.Open<SvgDocument>(stream);
            SvgViewBox box = document.ViewBox;
            if (settings.IgnoreRootViewbox) { document.ViewBox = SvgViewBox.Empty; }
            var svg = new SKSvg();
            var picture = svg.FromSvgDocument(document);
            if (picture is null || picture.CullRect.Width <= 0) { return null; }
            float scale = !originalSize && settings.EnsureViewboxSize && 0 < box.Width
                ? box.Width / picture.CullRect.Width : 1;
            using var png = new MemoryStream();
            return svg.Save(png, SKColors.Transparent, SKEncodedImageFormat.Png, 100, scale, scale) ? png.ToArray() : null;
        }
    }
}
