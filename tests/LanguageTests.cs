using System.Globalization;
using ControlLibrary;
using Xunit;
using Res = StockCode.Properties.Resources;

namespace StockCode.Tests;

public class LanguageTests
{
    [Fact]
    public void Switches_ShowTheCounterAndNotFoundTextsInTheChosenLanguage()
    {
        // Saved so the finally block restores the UI culture even when an assertion fails, leaving
        // later tests unaffected.
        CultureInfo system = CultureInfo.CurrentUICulture;
        try
        {
            // As App.OnStartup sets it for /ja and for /en.
            Res.Culture = Lang.SetCultureInfo("ja-JP");
            Assert.Equal("12 件", string.Format(Res.L_Count, 12));
            Assert.Equal("「7203」は見つかりませんでした。", string.Format(Res.E_NotFound, "7203"));

            Res.Culture = Lang.SetCultureInfo("en-US");
            Assert.Equal("12 items", string.Format(Res.L_Count, 12));
            Assert.Equal("\"7203\" was not found.", string.Format(Res.E_NotFound, "7203"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = system;
            // With null, resource lookups follow CurrentUICulture again instead of staying on the
            // language set here.
            Res.Culture = null!;
        }
    }
}
