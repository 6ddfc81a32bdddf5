// Stand-in for the author's ControlLibrary (not available here): the version information, the
// About box and the message box that StockCode shows, written from their callers.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;

namespace ControlLibrary;

/// <summary>
/// バージョン情報 (AboutBox 表示用)
/// </summary>
public class VersionInfo
{
    public VersionInfo(Assembly assembly)
    {
        Version version = assembly.GetName().Version ?? new Version(1, 0, 0);
        VersionStr = $"{version.Major}.{version.Minor}.{version.Build}";
        VersionNum = version.Major * 10000 + version.Minor * 100 + version.Build;
    }

    public string VersionStr { get; }
    /// <summary>
    /// Major * 10000 + Minor * 100 + Build
    /// </summary>
    public int VersionNum { get; }
    public string Title { get; set; } = string.Empty;
    public string VectorUrl { get; set; } = string.Empty;
    public string Copyright { get; set; } = string.Empty;
    public ImageSource? IconImage { get; set; }
    public bool DarkMode { get; set; }
    public bool AutoMode { get; set; }
}

/// <summary>
/// Aboutボックス
/// </summary>
public class AboutDialog : Window
{
    public AboutDialog(VersionInfo info)
    {
        Title = info.Title;
        SizeToContent = SizeToContent.WidthAndHeight;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;

        var link = new Hyperlink(new Run(info.VectorUrl));
        link.Click += (s, e) => Win32API.Execute(this, "open", info.VectorUrl);
        var panel = new StackPanel { Margin = new Thickness(16) };
        panel.Children.Add(new Image { Source = info.IconImage, Width = 32, Height = 32, HorizontalAlignment = HorizontalAlignment.Left });
        panel.Children.Add(new TextBlock { Text = info.Title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 4) });
        panel.Children.Add(new TextBlock { Text = info.Copyright });
        panel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 4, 0, 12) });
        // IsCancel closes the dialog on a click and on Esc.
        panel.Children.Add(new Button { Content = "OK", IsDefault = true, IsCancel = true, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right });
        Content = panel;

        Loaded += (s, e) => new ColorTheme().Setup(this, info.DarkMode, info.AutoMode, false);
    }

    /// <summary>
    /// owner のウィンドウハンドルを親にしてモーダル表示する
    /// </summary>
    public bool? Show3(nint owner, object? _)
    {
        new WindowInteropHelper(this).Owner = owner;
        return ShowDialog();
    }
}

public static class MsgBox
{
    public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image)
    {
        return MessageBox.Show(owner, text, caption, button, image);
    }
}
