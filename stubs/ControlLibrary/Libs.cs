// Stand-in for the author's ControlLibrary (not available here): the general helpers that
// StockCode calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ControlLibrary;

public static class Libs
{
    /// <summary>
    /// アプリ共通の HttpClient
    /// </summary>
    public static HttpClient Http { get; } = new();

    /// <summary>
    /// source の最初の start から次の end までの文字列を取り出す
    /// </summary>
    public static bool GetText([NotNullWhen(true)] out string? text, string source, string start, string end)
    {
        text = null;
        int first = source.IndexOf(start, StringComparison.Ordinal);
        if (first < 0) { return false; }
        first += start.Length;
        int last = source.IndexOf(end, first, StringComparison.Ordinal);
        if (last < 0) { return false; }
        text = source.Substring(first, last - first);
        return true;
    }

    public static int CheckValue(string value, int defValue)
    {
        return int.TryParse(value, out int result) ? result : defValue;
    }

    public static string CheckValue(string value, string defValue)
    {
        return string.IsNullOrEmpty(value) ? defValue : value;
    }

    /// <summary>
    /// The switches to apply, in order. An argument that starts with prefix hands over the text
    /// after it, unescaped, as data, and the words in it that start with '/' as switches.
    /// </summary>
    public static List<string> ArgumentSplit(string[] args, string prefix, out string data)
    {
        data = string.Empty;
        var switches = new List<string>();
        foreach (string arg in args)
        {
            if (arg.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                data = Uri.UnescapeDataString(arg.Substring(prefix.Length));
                switches.AddRange(data.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Where(word => word.StartsWith('/')));
            }
            else { switches.Add(arg); }
        }
        return switches;
    }

    /// <summary>
    /// ストアアプリで動作中か (パッケージフォルダー名に発行者IDを含む)、及びアプリ名
    /// </summary>
    public static bool GetStoreLocal(string exePath, string publisher, out string appName)
    {
        appName = Path.GetFileNameWithoutExtension(exePath);
        string? folder = Path.GetDirectoryName(exePath);
        return folder is not null && folder.Contains(publisher, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// ビジュアルツリー上で最も近い T 型の親
    /// </summary>
    public static T? FindAncestor<T>(DependencyObject? element) where T : DependencyObject
    {
        while (element is not null and not T)
        {
            element = VisualTreeHelper.GetParent(element);
        }
        return element as T;
    }

    /// <summary>
    /// ListView 自身の ScrollViewer をホイールの回転分スクロールする
    /// </summary>
    public static bool LVWheel(ListView? listView, MouseWheelEventArgs e)
    {
        if (listView is null || FindChild<ScrollViewer>(listView) is not ScrollViewer viewer) { return false; }
        double lines = (double)e.Delta / Mouse.MouseWheelDeltaForOneLine * SystemParameters.WheelScrollLines;
        viewer.ScrollToVerticalOffset(viewer.VerticalOffset - lines);
        return true;
    }

    private static T? FindChild<T>(DependencyObject parent) where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if ((child as T ?? FindChild<T>(child)) is T found) { return found; }
        }
        return null;
    }
}
