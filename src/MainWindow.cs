/*
 * Main window for a stock-code lookup tool: it searches a finance site for a keyword, fills an
 * observable list with code, name and chart-image URL, and lets the user copy, drag, open or send
 * the selected entries. Search runs as an async loop over result pages, sharing the _fStop and
 * _fWait flags with the stop button so a confirmation dialog can pause or end it. A WndProc hook
 * drives the custom system menu and automatic theme switching. CheckStockCode classifies a code,
 * CodeEdit turns it into a URL segment, and OpenPage and GraphURL build on that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;
using ControlLibrary;
using StockCode.Properties;
using SvgConvert;

namespace StockCode;

/// <summary>
/// MainWindow.xaml の相互作用ロジック
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Window lookup name of the receiving program; its presence decides whether the send menu item
    /// is enabled and where SendData_Click delivers the data.
    /// </summary>
    private const string GetStock = "getstock.exe";
    private ColorTheme _Theme = new();
    /// <summary>
    /// Tracks the current theme so F6 can toggle it; seeded from the theme helper once the window
    /// has loaded.
    /// </summary>
    private bool _isDark = true;
    /// <summary>
    /// The header last clicked for sorting and its arrow adorner; both are replaced together on
    /// each header click.
    /// </summary>
    private GridViewColumnHeader _stock_curSortCol = null;
    private SortAdorner _stock_curAdorner = null;
    private ObservableCollection<Stockdata> StockList = new();
    public ObservableCollection<string> DataList { get => Settings.Default.KeyList; }
    public MainWindow()
    {
        InitializeComponent();
        this.Loaded += MainWindow_Loaded;
        Title = Properties.Resources.AppName;
        KeyWord.Watermark = Properties.Resources.M_Prompt;
        this.Stocklist.DataContext = this.StockList;
    }
    /// <summary>
    /// ウィンドウがロードされたときの処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // The window handle exists only after loading, so the message hook is attached here rather
        // than in the constructor.
        _Theme.Setup(this, App.DarkMode, App.AutoMode, false);
        HwndSource.FromHwnd(Handle).AddHook(WndProc);
        _isDark = _Theme.DarkMode;
    }
    #region システムメニュー
    /// <summary>
    /// ウィンドウの左上ののコンテキストメニューを表示する。
    /// </summary>
    private void ShowContextMenu()
    {
        // The menu comes from window resources; when it is absent nothing is shown.
        if (SystemMenu is null) { return; }
        SystemMenu.PlacementTarget = this;
        SystemMenu.Placement = PlacementMode.Custom;
        // The placement callback returns a zero offset, so the menu opens at the window's top-left
        // corner.
        SystemMenu.CustomPopupPlacementCallback = placePopup;
        SystemMenu.IsOpen = true;
    }
    /// <summary>
    /// システムメニュー[移動]選択時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Move_Click(object sender, RoutedEventArgs e)
    {
        // Hands the move to the window manager through WM_SYSCOMMAND instead of moving the window
        // in WPF.
        Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(0xF010), IntPtr.Zero);
    }
    /// <summary>
    /// システムメニュー[バージョン情報]選択時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Version_Click(object sender, RoutedEventArgs e)
    {
        App.AboutDlg(Handle, _Theme.DarkMode);
    }
    /// <summary>
    /// システムメニュー[閉じる]選択時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
    #endregion

    #region 右クリックコンテキストメニュー
    /// <summary>
    /// リスト右クリック時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Stocklist_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        // Marking the event handled on an empty list stops the menu from opening at all.
        if (this.Stocklist.Items.Count == 0)
        {
            e.Handled = true;
            return;
        }
        bool isGetstock = IntPtr.Zero != Win32API.GetHwndFromName(GetStock);
        int count = this.Stocklist.SelectedItems.Count;

        foreach (var item in this.Stocklist.ContextMenu.Items)
        {
            if (item is MenuItem mi)
            {
                switch (mi.Name)
                {
                    case "allsel":
                        // 全選択メニュー
                        mi.IsEnabled = count != this.Stocklist.Items.Count;
                        break;
                    case "copy":
                    case "openpage":
                        mi.IsEnabled = 0 < count;
                        break;
                    case "getstock":
                        // getstock.exe 送信
                        mi.IsEnabled = isGetstock;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// コンテキストメニュー：全選択
    /// </summary>
    private void Allselect_Click(object sender, RoutedEventArgs e)
    {
        this.Stocklist.SelectAll();
    }
    /// <summary>
    /// コンテキストメニュー：クリップボードにコピー
    /// </summary>
    private void ClipCopy_Click(object sender, RoutedEventArgs e)
    {
        if (this.Stocklist.SelectedItems.Count == 0) { return; }
        // Only the Ctrl+Z key path passes KeyEventArgs; menu clicks and Ctrl+C arrive as plain
        // routed args and copy code and name.
        KeyEventArgs? arg = e as KeyEventArgs;
        bool bCode = arg is not null && Key.Z == arg.Key;
        try
        {
            Clipboard.Clear();
            Clipboard.SetDataObject(GetData(bCode));
        }
        catch (Exception ex)
        {
            MsgBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
    /// <summary>
    /// Builds one line per selected row, in selection order: "7203\n" when code is true, otherwise
    /// "7203,&lt;name&gt;\n".
    /// </summary>
    private string GetData(bool code = true)
    {
        var sb = new System.Text.StringBuilder();
        foreach (Stockdata data in this.Stocklist.SelectedItems)
        {
            if (code) { sb.Append($"{data.Code}\n"); }
            else { sb.Append($"{data.Code},{data.Name}\n"); }
        }
        return sb.ToString();
    }
    /// <summary>
    /// コンテキストメニュー：getstock.exeに送信
    /// </summary>
    private void SendData_Click(object sender, RoutedEventArgs e)
    {
        if (this.Stocklist.SelectedItems.Count == 0) { return; }
        IntPtr hWnd = Win32API.GetHwndFromName(GetStock);
        if (hWnd != IntPtr.Zero)
        {
            // The "StockCode:" prefix is followed by the newline-separated codes of the selected
            // rows.
            Win32API.SendCopyData(hWnd, Handle, "StockCode:" + GetData(true));
        }
    }
    /// <summary>
    /// コンテキストメニュー：Webページを開く
    /// </summary>
    private void OpenPage_Click(object sender, RoutedEventArgs e)
    {
        if (this.Stocklist.SelectedItems.Count == 0) { return; }
        // Each selected row opens its own browser page.
        foreach (Stockdata data in this.Stocklist.SelectedItems)
        {
            OpenPage(data.Code);
        }
    }
    /// <summary>
    /// CustomPopupPlacementコールバック
    /// </summary>
    public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
    {
        double horzOffset = 0;
        double verOffset = 0;

        CustomPopupPlacement placement1 =
            new CustomPopupPlacement(new Point(horzOffset, verOffset), PopupPrimaryAxis.Vertical);

        return new CustomPopupPlacement[] { placement1 };
    }
    #endregion

    #region ウィンドウイベント処理
    /// <summary>
    /// ウィンドウソース初期化完了後の処理
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSourceInitialized(EventArgs e)
    {
        // Restores the saved placement; if that fails the window is centred, e.g. work area 1920
        // wide and window 800 wide gives Left = 560.
        if (!Win32API.SetWindowPosition(Settings.Default.MainWindow, this))
        {
            // 画面中央
            Rect workArea = SystemParameters.WorkArea;
            this.Left = workArea.Left + (int)((workArea.Width - this.ActualWidth) / 2);
            this.Top = workArea.Top + (int)((workArea.Height - this.ActualHeight) / 2);
        }
        base.OnSourceInitialized(e);
    }
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        // 現在位置を記録する
        Settings.Default.MainWindow = Win32API.GetWindowPosition(this);
        Settings.Default.SaveSetting();
        base.OnClosing(e);
    }
    #endregion

    #region キー処理
    /// <summary>
    /// キーを押した時の処理
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Alt+Space is claimed here so the custom menu replaces the native system menu; the switch
        // below still runs.
        if (ModifierKeys.Alt == Keyboard.Modifiers && Key.Space == e.SystemKey)
        {
            // [Alt]+[Space]
            ShowContextMenu();
            e.Handled = true;
        }
        switch (e.Key)
        {
            case Key.C:
            case Key.Z:
                // [Ctrl]+[C],[Ctrl]+[Z]
                if (ModifierKeys.Control == Keyboard.Modifiers && 0 < this.Stocklist.SelectedItems.Count)
                {
                    ClipCopy_Click(this, e);
                    e.Handled = true;
                }
                break;
            case Key.O:
                // [O] (not while typing in the keyword box)
                if (0 < this.Stocklist.SelectedItems.Count && !this.KeyWord.IsKeyboardFocusWithin)
                {
                    OpenPage_Click(this, e);
                    e.Handled = true;
                }
                break;
            case Key.F6:
                // [F6]
                if (!App.AutoMode)
                {
                    _isDark = !_isDark;
                    _Theme.Setup(this, _isDark, false, false);
                    KeyWord.ChangeTheme();
                }
                e.Handled = true;
                return;
        }

        base.OnKeyDown(e);
    }
    #endregion

    #region Web処理
    private void OpenPage(string code)
    {
        // Codes that CheckStockCode cannot classify become empty and open nothing.
        string stock = CodeEdit(code);
        if (string.IsNullOrEmpty(stock)) { return; }
        string url = "https://finance.yahoo.co.jp/quote/" + stock;
        Win32API.Execute(this, "open", url);
    }
    /// <summary>
    /// 証券コード編集
    /// </summary>
    /// <param name="code">銘柄コード</param>
    private string CodeEdit(string code)
    {
        switch (CheckStockCode(code))
        {
            case 0: // 指標
                if (code.StartsWith("^"))
                {
                    // The caret is percent-encoded for the URL path, e.g. "^DJI" becomes "%5EDJI".
                    return "%5E" + code.Substring(1);
                }
                return code;
            case 1:  // 国内
            case 2:  // 市場コード付き
            case 3:  // 米国
            case 4:  // 8桁コード
                return code;
        }
        return string.Empty;
    }
    /// <summary>
    /// グラフURL取得
    /// </summary>
    /// <param name="code">銘柄コード</param>
    private string GraphURL(string code)
    {
        string stock = CodeEdit(code);
        if (string.IsNullOrEmpty(stock)) { return stock; }
        return $"https://finance.yahoo.co.jp/chart-image-proxy/ex/v1/common/chart/image?code={stock}&chartSize=200x100";
    }
    /// <summary>
    /// Returns 0 for an index, 1 for a domestic code, 2 for a code with a short suffix, 3 for a
    /// code starting with up to four capitals, 4 for an eight-character code with no dot, and -1
    /// otherwise.
    /// </summary>
    private int CheckStockCode(string code)
    {
        bool IsAlphabet(char c) => 'A' <= c && c <= 'Z';
        bool IsAlpha19(char c) => (IsAlphabet(c) && c != 'B' && c != 'E' && c != 'I' && c != 'O' && c != 'Q' && c != 'V' && c != 'Z');

        int length = code.Length;
        int index = code.IndexOf('.');
        if (8 == length)
        {
            // An eight-character code containing a dot skips every other check and yields -1.
            if (index < 0) { return 4; }
        }
        else
        {
            if ((code.StartsWith("^"))                    // 指標
            || ("PSI" == code)                            // オランダ・アムステルダム (Amsterdam) のAEXの指標
            || ("FTSEMIB.MI" == code)                     // イタリア・ミラノ (Milano) のFTSE MIBの指標
            || ("000001.SS" == code)                      // 中国・上海 (Shanghai) の指標
            )
            {
                return 0;
            }
            // All digits, e.g. "7203", yields 1.
            if (code.All(char.IsDigit)) { return 1; }     // 国内 ７６４０
            if (4 == length)
            {
                char c1 = code[0];
                char c2 = code[1];
                char c3 = code[2];
                char c4 = code[3];
                // Four characters with digits in positions one and three and an allowed capital in
                // position two or four, e.g. "130A", also count as domestic.
                if (char.IsDigit(c1) && char.IsDigit(c3) && (IsAlpha19(c2) || IsAlpha19(c4)))
                {
                    return 1;
                }
            }
            // A dot followed by exactly one character, e.g. "7203.T" (dot at 4, length 6), yields
            // 2.
            if (0 < index && index + 2 == length) { return 2; }
            // NYSE：WMT&AT&T:3文字～, ただし英大文字4つ限定
            int sub = 3 < length ? 4 : length;
            if (code.Substring(0, sub).All(IsAlphabet)) { return 3; }
        }
        return -1;
    }
    #endregion
    /// <summary>
    /// メッセージループ
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        Win32API.SystemMenu(ShowContextMenu, msg, wParam, ref handled);
        if (App.AutoMode && _Theme.CheckTheme(this, msg, lParam, false))
        {
            KeyWord.ChangeTheme();
            handled = true;
        }
        return IntPtr.Zero;
    }
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        Search(this.KeyWord.Text);
    }
    /// <summary>
    /// Shared with the search loop: _fWait pauses it while the stop dialog is open, and _fStop ends
    /// it when the user confirms.
    /// </summary>
    private bool _fStop = false;
    private bool _fWait = false;
    private void StopBtn_Click(object sender, RoutedEventArgs e)
    {
        _fWait = true;
        _fStop = MessageBoxResult.Yes == MsgBox.Show(this, Properties.Resources.M_Stop, Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
        _fWait = false;
    }
    private void OnProgress(string msg)
    {
        this.counter.Content = msg;
    }
    /// <summary>
    /// Swaps the go and stop buttons for the duration of the search and restores them afterwards,
    /// whatever the outcome.
    /// </summary>
    private async void Search(string key)
    {
        if (string.IsNullOrEmpty(key)) { return; }
        this.counter.Content = "";
        _fStop = false;
        _fWait = false;
        var progress = new Progress<string>(OnProgress);
        stopBtn.Visibility = Visibility.Visible;
        goBtn.Visibility = Visibility.Collapsed;
        bool isFound = await Search(key, progress);
        stopBtn.Visibility = Visibility.Collapsed;
        goBtn.Visibility = Visibility.Visible;
        if (isFound)
        {
            // Setting the width to 0 and then to NaN forces the first column to re-measure its
            // auto width for the new rows.
            this.gridView.Columns[0].Width = 0;
            this.gridView.Columns[0].Width = double.NaN;
            // Only successful keywords are recorded in the history list, which then shows the
            // keyword as its first entry.
            Settings.Default.KeyListUpdate(key);
            this.KeyWord.SelectedIndex = 0;
            this.KeyWord.Text = key;
            this.counter.Content = string.Format(Properties.Resources.L_Count, StockList.Count);
        }
        else
        {
            MsgBox.Show(this, string.Format(Properties.Resources.E_NotFound, key), Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
    /// <summary>
    /// Fetches result pages one at a time until the page counter says all results were shown,
    /// adding rows to StockList as each page is parsed; any network or parsing exception outside
    /// the inner catches ends the search with false.
    /// </summary>
    private async Task<bool> Search(string key, IProgress<string>? prg)
    {
        StockList.Clear();
        int page = 1;
        string url = "https://finance.yahoo.co.jp/search/?query=" + HttpUtility.UrlEncode(key);
        string param = string.Empty;
        try
        {
            bool more;
            do
            {
                // Polls every 100 ms while the stop confirmation is open, so no request is made
                // until the user answers.
                while (_fWait) { await Task.Delay(100); }
                // A confirmed stop returns true, so rows already gathered are kept and counted.
                if (_fStop) { return true; }
                string page_html = await Libs.Http.GetStringAsync(url + param);
                more = false;
                string? text;
                // A title not starting with the search-page prefix means the site went straight to
                // a single stock page.
                if (Libs.GetText(out text, page_html, "<title>", "</title>") && !text.StartsWith("銘柄検索"))
                {
                    // 単独銘柄
                    int index = text.IndexOf("【");
                    string? code;
                    // The code is taken from the brackets in the title and the name from the text
                    // before them; a title without the bracket fails the search.
                    if (0 < index && Libs.GetText(out code, text, "【", "】"))
                    {
                        var stock = new Stockdata
                        { Code = code, Name = text.Substring(0, index) };
                        stock.graph = GraphURL(code);
                        StockList.Add(stock);
                        return true;
                    }
                    return false;
                }
                int trust = 0;
                // The result-count fragment is scanned for the last shown index and then the
                // total, each search resuming after the previous marker; more pages follow only
                // when both parse and last is below total.
                if (Libs.GetText(out text, page_html, "index__Fhoz\"", "-->件中"))
                {
                    int start = 0;
                    string? num;
                    if (Libs.GetText(out num, text, ">", "<!--")) { start = text.IndexOf("-->", start) + 6; }
                    string? last;
                    if (Libs.GetText(out last, text.Substring(start), "-->", "</span")) { start = text.IndexOf("</span", start) + 6; }
                    string? all;
                    if (Libs.GetText(out all, text.Substring(start), "-->", "<!--"))
                    {
                        int goal;
                        if (int.TryParse(last, out goal) && int.TryParse(all, out trust) && goal < trust) { more = true; }
                    }
                }
                // A page without the embedded result list fails the whole search.
                if (!Libs.GetText(out text, page_html, "\"mainSearchList\":", "\"paging\":{"))
                {
                    return false;
                }
                try
                {
                    // The extracted fragment ends with a comma before the paging key, so the comma
                    // is trimmed and a closing brace added to make a parseable object, e.g.
                    // {"results":[...], becomes {"results":[...]}.
                    using (JsonDocument doc = JsonDocument.Parse(text.TrimEnd(',') + "}"))
                    {
                        var root = doc.RootElement;
                        var results = root.GetProperty("results");
                        foreach (var elm in results.EnumerateArray())
                        {
                            try
                            {
                                // Entries missing code, name or chart URL are skipped individually
                                // instead of failing the page.
                                StockList.Add(new Stockdata
                                {
                                    Code = elm.GetProperty("code").GetString(),
                                    Name = elm.GetProperty("name").GetString(),
                                    graph = elm.GetProperty("chart").GetProperty("imageUrl").GetString(),
                                });
                            }
                            catch (Exception) { }       // 一部Yahooファイナンス側の不備がある。
                        }
                    }
                }
                catch (Exception) { }       // 一部Yahooファイナンス側の不備がある。
                // Reports rows gathered so far against the total read from the page, which stays 0
                // when no count was found.
                prg?.Report(string.Format(Properties.Resources.L_Prog, StockList.Count, trust));
                if (more)
                {
                    // Waits briefly between page requests, then requests the next page number with
                    // the full item-type filter.
                    await Task.Delay(100);
                    page = page + 1;
                    param = $"&itemTypes=all%2Cstock%2Cetf%2Creit%2CusStock%2Cfund%2CforeignIndex%2Ccurrency%2Cfx&page={page}";
                }
            } while (more);
            return 0 < StockList.Count;
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// キーワード削除
    /// </summary>
    private void DeleteKeyword_Click(object sender, RoutedEventArgs e)
    {
        // The delete button sits inside a combo item, so the item is found by walking up the
        // visual tree and its keyword removed from the settings list.
        var item = sender as FrameworkElement;
        var cmbitem = Libs.FindAncestor<ComboBoxItem>(item);
        string? word = cmbitem?.Content as string;
        int index = Settings.Default.KeyList.IndexOf(word);
        if (index < 0) { return; }
        Settings.Default.KeyList.RemoveAt(index);
    }
    private void StockCodePreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (Key.Enter == e.Key)
        {
            // Enter starts a search when the go button is visible, otherwise it asks whether to
            // stop the running search.
            if (this.goBtn.Visibility == Visibility.Visible) { Button_Click(this, null!); }
            else { StopBtn_Click(this, null!); }
            e.Handled = true;
        }
    }
    private void Stocklist_Loaded(object sender, RoutedEventArgs e)
    {
        int index = 0;
        if (Stocklist.View is not GridView getView) { return; }
        double width = Stocklist.ActualWidth;
        foreach (GridViewColumn col in getView.Columns)
        {
            // Widens the second column to fill the width left after the first column, but never
            // narrows it.
            if (0 == index) { width -= col.ActualWidth; } 
            if (1 == index && col.ActualWidth < width) { col.Width = width; }
            index++;
        }
    }
    private void StockCodeColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not GridViewColumnHeader cur) { return; }

        string? sortBy = cur.Tag as string;

        try
        {
            if (_stock_curSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(_stock_curSortCol).Remove(_stock_curAdorner);
                Stocklist.Items.SortDescriptions.Clear();
            }

            ListSortDirection newDir = ListSortDirection.Ascending;
            // Clicking the sorted column again flips ascending to descending; any other click, or
            // a third click, sorts ascending.
            if (_stock_curSortCol == cur && _stock_curAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            _stock_curSortCol = cur;
            _stock_curAdorner = new SortAdorner(_stock_curSortCol, newDir);
            AdornerLayer.GetAdornerLayer(_stock_curSortCol).Add(_stock_curAdorner);
            // The header Tag names the Stockdata property used as the sort key.
            Stocklist.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
            Stocklist.Items.Refresh();
        }
        catch { }

        if (Stocklist.SelectedItem != null) { Stocklist.ScrollIntoView(Stocklist.SelectedItem); }
    }
    private void Stocklist_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (Libs.LVWheel(sender as ListView, e)) { e.Handled = true; }
    }
    /// <summary>
    /// リスト上でダブルクリック
    /// </summary>
    private void Stocklist_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Only double clicks that land inside a row open pages, so clicks on headers or empty
        // space are ignored.
        var hit = VisualTreeHelper.HitTest(this, e.GetPosition(null));
        FrameworkElement? fe = hit?.VisualHit as FrameworkElement;
        if (null == Libs.FindAncestor<ListViewItem>(fe)) { return; }
        OpenPage_Click(this, new RoutedEventArgs());
    }
    private async void Stocklist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var hit = VisualTreeHelper.HitTest(this, e.GetPosition(null));
        FrameworkElement? fe = hit?.VisualHit as FrameworkElement;
        if (null == Libs.FindAncestor<ListViewItem>(fe)) { return; }
        // With fewer than two selected the short delay lets the click's own selection change land
        // before the drag reads the selection.
        if (2 > Stocklist.SelectedItems.Count) { await Task.Delay(10); }
        if (Stocklist.SelectedItem is null) { return; }
        // Dragging carries codes only, one per line.
        DragDrop.DoDragDrop(Stocklist, GetData(), DragDropEffects.Copy);
    }
    private ListViewItem? _currentItem;
    private void ListViewItem_MouseEnter(object sender, MouseEventArgs e)
    {
        var item = sender as ListViewItem;
        // The tooltip is built once per entry into a row; re-entering the same row without leaving
        // keeps it, and MouseLeave clears the marker.
        if (!Equals(_currentItem, item))
        {
            _currentItem = item;
            var stock = item!.Content as Stockdata;
            if (stock is null || string.IsNullOrEmpty(stock.graph)) { return; }
            var tooltip = new ToolTip();
            var image = new Image();
            // The tooltip is attached at once and its image filled in after the chart download
            // finishes.
            Dispatcher.InvokeAsync(async () =>
            {
                image.Source = await GetImageGraph(stock.graph);
                tooltip.Background = System.Windows.Media.Brushes.White;
                tooltip.Content = image;
            });
            item.ToolTip = tooltip;
        }
    }
    private void ListViewItem_MouseLeave(object sender, MouseEventArgs e)
    {
        _currentItem = null;
    }
    /// <summary>
    /// Downloads the chart as SVG and renders it to a bitmap at its own size; any failure returns
    /// null, leaving the tooltip without an image.
    /// </summary>
    public static async Task<System.Windows.Media.Imaging.BitmapImage?> GetImageGraph(string url)
    {
        try
        {
            // HTML-escaped ampersands are turned back into plain ones before the request.
            using (var stream = await Libs.Http.GetStreamAsync(url.Replace("&amp;", "&")))
            {
                var ims = new ImageSvg(new WpfDrawingSettings()
                {
                    EnsureViewboxSize = false,
                    IgnoreRootViewbox = true,
                });
                ims.OriginalSize = true;
                if (ims.Convert(stream))
                {
                    return ims.BitmapImage;
                }
            }
        }
        catch (Exception) { }
        return null;
    }
}
