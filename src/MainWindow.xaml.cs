/*
 * Supplies the window handle and the resource-defined system menu that the main window logic uses.
 */
namespace StockCode;

public partial class MainWindow
{
    private nint Handle => new System.Windows.Interop.WindowInteropHelper(this).Handle;
    /// <summary>
    /// Windowから取得したシステムメニュー(ContextMenu)
    /// </summary>
    private System.Windows.Controls.ContextMenu? SystemMenu => Resources["systemMenu"] as System.Windows.Controls.ContextMenu;
}
