using StockCode.Properties;
using Xunit;

namespace StockCode.Tests;

public class KeyListTests
{
    [Fact]
    public void KeyListUpdate_KeepsTheNewestKeysOnceEach()
    {
        var settings = new Settings();
        for (int i = 0; i < 20; i++) { settings.KeyListUpdate($"key{i}"); }
        Assert.Equal("key19", settings.KeyList[0]);

        // A key lower in the list under other case moves to the top once, in its new spelling.
        settings.KeyListUpdate("KEY5");
        Assert.Equal("KEY5", settings.KeyList[0]);
        Assert.Single(settings.KeyList, key => key.Equals("key5", System.StringComparison.OrdinalIgnoreCase));
        Assert.Equal(20, settings.KeyList.Count);

        // A key already first keeps its stored spelling.
        settings.KeyListUpdate("key5");
        Assert.Equal("KEY5", settings.KeyList[0]);

        // A new key goes first and the oldest one drops out of the 20.
        settings.KeyListUpdate("new");
        Assert.Equal("new", settings.KeyList[0]);
        Assert.Equal(20, settings.KeyList.Count);
        Assert.DoesNotContain("key0", settings.KeyList);
    }
}
