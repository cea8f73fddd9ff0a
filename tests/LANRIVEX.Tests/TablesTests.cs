using Xunit;

// Resources.Load keeps a shared cache: run beside the engine tests, not in parallel with them.
[Collection("Engine")]
public class TablesTests
{
    /// <summary>The shipped tables read by ParamHolder as GameMainObject.LoadAction reads them (strings,
    /// configdata, itemdata), then a string, a config value and an item's columns back.</summary>
    [Fact]
    public void ShippedTables_LoadThroughParamHolder()
    {
        ParamHolder<uint> strings = new ParamHolder<uint>();
        Assert.True(strings.LoadFromCSV("strings_jp"));
        ParamHolder<uint> config = new ParamHolder<uint>();
        Assert.True(config.LoadFromCSV("configdata"));
        ParamHolder<uint> items = new ParamHolder<uint>();
        Assert.True(items.LoadFromCSV("itemdata"));

        Assert.Equal("Delete the downloaded data cache?", strings.Param<string>(18u, 1));
        Assert.Equal("Cleared {0} of {1} today", strings.Param<string>(3932272u));
        Assert.Equal(180u, config.Param<uint>(4097u));
        Assert.Equal(20, config.Param<int>(4099u));

        // Bronze Sword: type 0, model 1, colour 1.
        Assert.Equal("Bronze Sword", items.Param<string>(0x00010100u, 1));
        Assert.Equal(40u, items.Param<uint>(0x00010100u, items.headerColumns["atk"]));
        Assert.False(items.Exist(0x00990100u));
        Assert.Equal(0u, items.Param<uint>(0x00990100u, items.headerColumns["atk"]));
    }

    /// <summary>Names and comments are refused when they hold an NG word, in any letter case; chat text
    /// keeps its length with the word masked.</summary>
    [Fact]
    public void DirtyWordManager_FindsAndMasksNgWords()
    {
        ParamHolder<uint> namingWords = new ParamHolder<uint>();
        Assert.True(namingWords.LoadFromCSV("ngwordnamingdata"));
        DirtyWordManager naming = new DirtyWordManager();
        naming.Initialize(namingWords);
        Assert.True(naming.Contains("xXBadWordXx"));
        Assert.False(naming.Contains("Aren"));

        ParamHolder<uint> chatWords = new ParamHolder<uint>();
        Assert.True(chatWords.LoadFromCSV("ngwordchatdata"));
        DirtyWordManager chat = new DirtyWordManager();
        chat.Initialize(chatWords);
        Assert.Equal("no **** here, *****s", chat.Convert("no scam here, CHEATs"));
    }
}
