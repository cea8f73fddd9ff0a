using LANRIVEX.Tables;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TablesTests
{
    /// <summary>The shipped tables read as GameMainObject.LoadAction reads them, then a string, a config
    /// value and an item back through the game's own accessors.</summary>
    [Fact]
    public void ShippedTables_LoadThroughTheGamesLoaders()
    {
        EngineLoop.Reset();
        G.stringsParamHolder = new ParamHolder<uint>();
        Assert.True(G.stringsParamHolder.LoadFromCSV("strings_jp"));
        G.configParamHolder = new ParamHolder<uint>();
        Assert.True(G.configParamHolder.LoadFromCSV("configdata"));
        G.itemParamHolder = new ParamHolder<uint>();
        Assert.True(G.itemParamHolder.LoadFromCSV("itemdata"));

        Assert.Equal("Delete the downloaded data cache?", LANRIVEX.Tables.String.ConvertString(18));
        Assert.Equal("Cleared 2 of 3 today", LANRIVEX.Tables.String.Format(3932272u, 2, 3));
        Assert.Equal(180u, G.configParamHolder.Param<uint>(4097u));

        // Bronze Sword: type 0, model 1, colour 1.
        Item sword = new Item(0x00010100u);
        Assert.Equal("Bronze Sword", sword.name_str_id);
        Assert.Equal(40u, sword.atk);
        Assert.Equal((ushort)0x1001, sword.skill1);
        Assert.Equal(eSUBATTRIBUTE.FIRE, sword.GetHighestElement());
        EngineLoop.Reset();
    }

    /// <summary>Names and comments are refused when they hold an NG word, in any letter case; chat text
    /// keeps its length with the word masked.</summary>
    [Fact]
    public void DirtyWordManager_FindsAndMasksNgWords()
    {
        EngineLoop.Reset();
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
        EngineLoop.Reset();
    }
}
