using LANRIVEX.Tables;
using Xunit;
using String = LANRIVEX.Tables.String;

// Resources.Load keeps a shared cache: run beside the engine tests, not in parallel with them.
[Collection("Engine")]
public class TablesTests
{
    /// <summary>The shipped strings, configdata and itemdata loaded by GameMainObject's own load actions,
    /// then read back as the game reads them: a string through String, a config value by its Config id,
    /// an item's columns through the Item table class.</summary>
    [Fact]
    public void ShippedTables_LoadAsGameMainObjectLoadsThem()
    {
        try
        {
            GameFixture.LoadTables("StringTable", "ConfigTable", "ItemTable");

            Assert.Equal("Delete the downloaded data cache?", String.ConvertString(18u));
            Assert.Equal("Cleared 2 of 3 today", String.Format(3932272u, 2, 3));
            Assert.Equal(500u, G.configParamHolder.Param<uint>((uint)Config.ParamId.PVP_RECOMMENT_MARGIN));

            // Bronze Sword: the columns are read by position, the last ones too.
            Item sword = new Item(0x00010100u);
            Assert.Equal("Bronze Sword", sword.name_str_id);
            Assert.Equal(Item.eSubCategory.Sword, (Item.eSubCategory)sword.subCategory);
            Assert.Equal(40u, sword.atk);
            Assert.Equal(10, sword.fire);
            Assert.Equal(1u, sword.evolve_pattern_id_1);
            Assert.Equal(0u, new Item(0x00990100u).atk);
        }
        finally
        {
            G.stringsParamHolder = null;
            G.configParamHolder = null;
            G.itemParamHolder = null;
        }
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
