// Stand-in for the author's ControlLibrary (not available here): the Windows calls that
// StockCode makes, written from its callers.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ControlLibrary;

public static class Win32API
{
    public const int WM_SYSCOMMAND = 0x0112;
    private const int WM_COPYDATA = 0x004A;
    private const int WM_NCRBUTTONUP = 0x00A5;
    private const int HTCAPTION = 2;
    private const int HTSYSMENU = 3;
    private const int SC_MOUSEMENU = 0xF090;
    private const int SW_SHOWNORMAL = 1;

    [StructLayout(LayoutKind.Sequential)]
    private struct COPYDATASTRUCT
    {
        public nint dwData;
        public int cbData;
        public nint lpData;
    }

    [DllImport("user32.dll")]
    public static extern bool SetProcessDpiAwarenessContext(nint value);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern nint SendMessage(nint hWnd, int msg, nint wParam, nint lParam);

    [DllImport("user32.dll", EntryPoint = "SendMessageW")]
    private static extern nint SendCopyMessage(nint hWnd, int msg, nint wParam, ref COPYDATASTRUCT lParam);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern nint ShellExecute(nint hwnd, string verb, string file, string? parameters, string? directory, int showCmd);

    /// <summary>
    /// 実行中のプログラム (ファイル名) のメインウィンドウ、無ければ 0
    /// </summary>
    public static nint GetHwndFromName(string fileName)
    {
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileName)))
        {
            if (process.MainWindowHandle != 0) { return process.MainWindowHandle; }
        }
        return 0;
    }

    /// <summary>
    /// WM_COPYDATA で文字列 (UTF-16, 終端含む) を送る
    /// </summary>
    public static void SendCopyData(nint hWnd, nint from, string text)
    {
        var data = new COPYDATASTRUCT { cbData = (text.Length + 1) * 2, lpData = Marshal.StringToHGlobalUni(text) };
        try { SendCopyMessage(hWnd, WM_COPYDATA, from, ref data); }
        finally { Marshal.FreeHGlobal(data.lpData); }
    }

    /// <summary>
    /// ウィンドウ位置 "left,top,width,height"
    /// </summary>
    public static string GetWindowPosition(Window window)
    {
        Rect rect = window.RestoreBounds;
        if (rect.IsEmpty) { return string.Empty; }
        return string.Join(",", new[] { rect.Left, rect.Top, rect.Width, rect.Height }
            .Select(value => value.ToString(CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// GetWindowPosition の文字列を戻す。空または使えない時は false
    /// </summary>
    public static bool SetWindowPosition(string position, Window window)
    {
        double[] values = position.Split(',')
            .Select(text => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : double.NaN)
            .ToArray();
        if (values.Length != 4 || values.Any(double.IsNaN) || values[2] <= 0 || values[3] <= 0) { return false; }
        window.Left = values[0];
        window.Top = values[1];
        window.Width = values[2];
        window.Height = values[3];
        return true;
    }

    public static void Execute(Window window, string verb, string file)
    {
        ShellExecute(new WindowInteropHelper(window).Handle, verb, file, null, null, SW_SHOWNORMAL);
    }

    /// <summary>
    /// Where Windows would open its own system menu (a click on the window's icon, a right click
    /// on the title bar or the icon), calls show instead. Alt+Space reaches the window as a key
    /// first, where the caller handles it.
    /// </summary>
    public static void SystemMenu(Action show, int msg, nint wParam, ref bool handled)
    {
        bool menu = (msg == WM_SYSCOMMAND && ((int)wParam & 0xFFF0) == SC_MOUSEMENU)
            || (msg == WM_NCRBUTTONUP && ((int)wParam == HTCAPTION || (int)wParam == HTSYSMENU));
        if (!menu) { return; }
        show();
        handled = true;
    }
}
