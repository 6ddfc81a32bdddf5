// Stand-in for the author's SvgConvert helper (not available here): turns an SVG stream into a
// WPF bitmap through SharpVectors.Converters.SvgPngConverter, which hands on to Svg.Skia.
using System;
using System.IO;
using System.Windows.Media.Imaging;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;

namespace SvgConvert;

public class ImageSvg
{
    private readonly WpfDrawingSettings _settings;

    public ImageSvg(WpfDrawingSettings settings)
    {
        _settings = settings;
    }

    /// <summary>
    /// SVG 自身のサイズで描画する
    /// </summary>
    public bool OriginalSize { get; set; }

    /// <summary>
    /// Convert で作成した画像
    /// </summary>
    public BitmapImage? BitmapImage { get; private set; }

    /// <summary>
    /// SVG を画像にする。SVG でない時は false で画像なし
    /// </summary>
    public bool Convert(Stream stream)
    {
        BitmapImage = null;
        byte[]? png;
        try { png = SvgPngConverter.ToPng(stream, _settings, OriginalSize); }
        catch (Exception) { return false; }
        if (png is null) { return false; }
        var image = new BitmapImage();
        image.BeginInit();
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = new MemoryStream(png);
        image.EndInit();
        image.Freeze();
        BitmapImage = image;
        return true;
    }
}
