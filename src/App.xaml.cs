/*
 * Starts the WPF application and cleans up at exit. OnStartup first sets process DPI awareness,
 * then finds whether it runs as a store app and derives the work folder from that. It then exits
 * if another instance holds the mutex key, and applies culture and theme switches from the
 * arguments. Only after that does it load settings and show the main window. OnExit releases the
 * instance check and the theme hook. AboutDlg refills the shared VerInfo on each call before
 * showing the dialog.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

using ControlLibrary;
using StockCode.Properties;

namespace StockCode
{
    public partial class App : Application
    {
        // アプリケーションとブラウザ間のデータ転送に使用する文字列
        public const string ArgsURL = "stockcode-list:";

        /// <summary>
        /// mutex name
        /// </summary>
        private const string MxKey = "MELVOLIA.StockCode";

        // カレントアプリ解析クラス
        private CurrentApp _currentApp = new();

        /// <summary>
        /// ワークフォルダー
        /// </summary>
        public static string WorkPath { get; private set; } = string.Empty;

        /// <summary>
        /// ストアアプリで動作中か
        /// </summary>
        public static bool StoreApp { get; private set; } = false;

        /// <summary>
        /// Darkモード
        /// </summary>
        public static bool DarkMode { get; private set; } = true;

        /// <summary>
        /// 自動モード
        /// </summary>
        public static bool AutoMode { get; private set; } = false;

        /// <summary>
        /// AboutBoxに表示するバージョン情報
        /// </summary>
        public static VersionInfo VerInfo { get; private set; } =
            new(Assembly.GetExecutingAssembly());

        protected override void OnStartup(StartupEventArgs e)
        {
            // This method must be called early, before any window handles are created.
            Win32API.SetProcessDpiAwarenessContext(-4);

            base.OnStartup(e);

            // デフォルトのユーザーデータフォルダーを取得する
            StoreApp = Libs.GetStoreLocal(
                Environment.GetCommandLineArgs()[0], "00000A.Publisher.xxxxxx",
                out string appName);

            // Depends on appName, which GetStoreLocal sets through its out parameter, so these two
            // steps must stay in this order.
            WorkPath =
                AssemblyData.GetFilePath(Assembly.GetExecutingAssembly(), appName);

            // 二重起動防止、使用開始を通知
            if (!_currentApp.CheckCurrent(MxKey, "", true))
            {
                // Returning here skips culture, theme, settings and window setup for a duplicate
                // instance.
                Shutdown();
                return;
            }

            string strCulture = string.Empty;
            // Switches are matched case-insensitively and unknown ones are ignored. When switches
            // repeat, the last one wins: "/dark /light" ends with DarkMode false. With no "/ja" or
            // "/en", an empty culture string is passed on.
            foreach (string p in Libs.ArgumentSplit(e.Args, ArgsURL, out string _))
            {
                switch (p.ToLower())
                {
                    case "/ja": strCulture = "ja-JP"; break;
                    case "/en": strCulture = "en-US"; break;
                    // Auto mode clears DarkMode, so only AutoMode stays set.
                    case "/auto": { AutoMode = true; DarkMode = false; break; }
                    case "/dark": { AutoMode = false; DarkMode = true; break; }
                    case "/light": { AutoMode = false; DarkMode = false; break; }
                }
            }

            // app言語
            StockCode.Properties.Resources.Culture = Lang.SetCultureInfo(strCulture);

            // ダークモード対応
            ColorTheme.DllHook(DarkMode, AutoMode);

            // Settings load after the duplicate check, so a second instance never reads them.
            Settings.Default.LoadSetting();

            new MainWindow().Show();
        }

        /// <summary>Aboutボックスの表示</summary>
        public static void AboutDlg(IntPtr hwnd, bool dark)
        {
            // バージョン情報
            VerInfo.Title = $"{StockCode.Properties.Resources.AppName} Version {VerInfo.VersionStr}";
            VerInfo.VectorUrl = "https://software.example/soft/stockcode.html";
            VerInfo.Copyright = "Copyright 2024-2025.";
            VerInfo.IconImage = new BitmapImage(new Uri(
                "pack://application:,,,/Resources/StockCode.ico"));

            // Dark/Lightモード
            VerInfo.DarkMode = dark;
            // Dark comes from the caller, but auto mode comes from the startup switches.
            VerInfo.AutoMode = AutoMode;

            // Aboutボックスの表示
            new AboutDialog(VerInfo).Show3(hwnd, null);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // アプリケーションの使用終了を通知
            _currentApp.Close();

            // ダークモード対応
            ColorTheme.DllFree();

            base.OnExit(e);
        }
    }
}
