// Stand-in for the author's ControlLibrary (not available here): the small application helpers
// that StockCode calls, written from its callers.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace ControlLibrary;

/// <summary>
/// 変更通知の基底クラス
/// </summary>
public class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

/// <summary>
/// 二重起動防止
/// </summary>
public class CurrentApp
{
    private Mutex? _mutex;

    /// <summary>
    /// Holds the named mutex for key. Returns false when another instance already holds it,
    /// after showing message when one is given. With single false, every instance may run.
    /// </summary>
    public bool CheckCurrent(string key, string message, bool single)
    {
        _mutex = new Mutex(true, key, out bool created);
        if (created || !single) { return true; }
        if (!string.IsNullOrEmpty(message)) { MessageBox.Show(message); }
        Close();
        return false;
    }

    public void Close()
    {
        try { _mutex?.ReleaseMutex(); }
        catch (ApplicationException) { }   // not owned by this instance
        _mutex?.Dispose();
        _mutex = null;
    }
}

public static class AssemblyData
{
    /// <summary>
    /// ローカルアプリケーションデータ下のワークフォルダー (無ければ作成)
    /// </summary>
    public static string GetFilePath(Assembly assembly, string appName)
    {
        string name = string.IsNullOrEmpty(appName) ? assembly.GetName().Name ?? string.Empty : appName;
        string path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name);
        Directory.CreateDirectory(path);
        return path;
    }
}

public static class Lang
{
    /// <summary>
    /// UIカルチャーの設定。空の時はシステムのまま
    /// </summary>
    public static CultureInfo SetCultureInfo(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
        }
        return Thread.CurrentThread.CurrentUICulture;
    }
}
