// Stand-in for the author's ControlLibrary (not available here): the keyword box and the sort
// arrow that StockCode's window uses, written from their callers.
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace ControlLibrary;

/// <summary>
/// 空の時にヒント (Watermark) を表示する ComboBox
/// </summary>
public class ComboBoxAssist : ComboBox
{
    private Adorner? _hint;
    private string _watermark = string.Empty;

    public ComboBoxAssist()
    {
        AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => _hint?.InvalidateVisual()));
        Loaded += (s, e) =>
        {
            if (_hint is null && AdornerLayer.GetAdornerLayer(this) is AdornerLayer layer)
            {
                layer.Add(_hint = new WatermarkAdorner(this));
            }
        };
    }

    public string Watermark
    {
        get => _watermark;
        set { _watermark = value; _hint?.InvalidateVisual(); }
    }

    /// <summary>
    /// ウィンドウの現在の配色にする
    /// </summary>
    public void ChangeTheme()
    {
        if (Window.GetWindow(this) is not Window window) { return; }
        Background = window.Background;
        Foreground = window.Foreground;
        _hint?.InvalidateVisual();
    }

    private sealed class WatermarkAdorner : Adorner
    {
        private readonly ComboBoxAssist _box;

        public WatermarkAdorner(ComboBoxAssist box) : base(box)
        {
            _box = box;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!string.IsNullOrEmpty(_box.Text)) { return; }
            var text = new FormattedText(_box.Watermark, CultureInfo.CurrentUICulture, _box.FlowDirection,
                new Typeface(_box.FontFamily, _box.FontStyle, _box.FontWeight, _box.FontStretch),
                _box.FontSize, _box.Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.PushOpacity(0.5);
            drawingContext.DrawText(text, new Point(_box.Padding.Left + 4, (_box.ActualHeight - text.Height) / 2));
            drawingContext.Pop();
        }
    }
}

/// <summary>
/// 並べ替え中の列ヘッダーに上下の矢印を描く
/// </summary>
public class SortAdorner : Adorner
{
    private static readonly Geometry Up = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
    private static readonly Geometry Down = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

    public SortAdorner(UIElement element, ListSortDirection direction) : base(element)
    {
        Direction = direction;
        IsHitTestVisible = false;
    }

    public ListSortDirection Direction { get; }

    protected override void OnRender(DrawingContext drawingContext)
    {
        Size size = AdornedElement.RenderSize;
        if (size.Width < 20) { return; }
        drawingContext.PushTransform(new TranslateTransform(size.Width - 12, (size.Height - 4) / 2));
        drawingContext.DrawGeometry(Brushes.Gray, null, Direction == ListSortDirection.Ascending ? Up : Down);
        drawingContext.Pop();
    }
}
