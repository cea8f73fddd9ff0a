/*
 * Holds the logged-in player's profile, currencies and stage progress. The values screens watch
 * live in ReactiveProperty fields, and the plain properties read and write those fields. Setting
 * gold or stone does not touch those fields directly; it goes to G.StackedItemInventory, and the
 * observed values change only through UpdateGoldForStackedItemInventory and
 * UpdateStoneInfoForStackedItemInventory. UpdateActiveStages regroups the per-stage statuses by
 * area, and IsOpenDifficulty and CurrentEpisodeID read that grouping. Granted and consumed items
 * are routed to the item, stacked item and jewel inventories, and battle power sums each
 * character's own status plus its equipment.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UniRx;

/// <summary>
/// ログイン中のユーザーの情報(G.UserInfo)。名前・レベル・所持金・魔石・スタミナ・所属ギルド・アリーナ成績、
/// 公開中の地域とステージ、ミッション。画面が購読する値は ReactiveProperty で持つ。
/// </summary>
public class UserInfo
{
    /// <summary>
    /// 魔石の所持数: 無償分と、ストアごとの有償分。
    /// </summary>
    public class StoneInfo
    {
        public int free_stone;
        public int app_store_stone;
        public int google_play_stone;

        public StoneInfo( int free, int appStore, int googlePlay )
        {
            free_stone = free;
            app_store_stone = appStore;
            google_play_stone = googlePlay;
        }

        /// <summary>
        /// Charged stones bought on Google Play count as google_play_stone, every other store as
        /// app_store_stone.
        /// </summary>
        public StoneInfo( Stones stones )
        {
            // The store fields start at 0 and only accumulate. For example, charges of 100 and 50
            // on Google Play and 30 elsewhere give google_play_stone 150 and app_store_stone 30; a
            // null Charged list leaves both at 0.
            free_stone = stones.Free;
            if ( stones.Charged != null )
            {
                foreach ( ChargedStone charged in stones.Charged )
                {
                    if ( charged.StoreType == LANRIVEX.Api.Store.StoreType.GooglePlay )
                    {
                        google_play_stone += charged.Amount;
                    }
                    else
                    {
                        app_store_stone += charged.Amount;
                    }
                }
            }
        }

        public int GetChargedStone()
        {
            return app_store_stone + google_play_stone;
        }

        public int GetTotalStone()
        {
            return free_stone + GetChargedStone();
        }

        public override string ToString()
        {
            return string.Format( "free:{0} app_store:{1} google_play:{2}", free_stone, app_store_stone, google_play_stone );
        }
    }

    /// <summary>
    /// Each plain property below reads and writes Value here. UniRx's ReactiveProperty notifies
    /// subscribers only when the new value differs from the current one.
    /// </summary>
    public ReactiveProperty<string> rpUserName = new ReactiveProperty<string>( string.Empty );
    public ReactiveProperty<ushort> rpLevel = new ReactiveProperty<ushort>( 1 );
    public ReactiveProperty<uint> rpGold = new ReactiveProperty<uint>( 0 );
    /// <summary>
    /// StoneInfo is a class without an equality override, so replacing it with a new instance
    /// notifies even when the counts match, while changing fields of the current instance notifies
    /// nobody.
    /// </summary>
    public ReactiveProperty<StoneInfo> rpStone = new ReactiveProperty<StoneInfo>( new StoneInfo( 0, 0, 0 ) );
    public ReactiveProperty<ushort> rpStamina = new ReactiveProperty<ushort>( 0 );
    public ReactiveProperty<ushort> rpMaxStamina = new ReactiveProperty<ushort>( 0 );
    public ReactiveProperty<uint> rpCurrentExp = new ReactiveProperty<uint>( 0 );
    public ReactiveProperty<uint> rpNextExp = new ReactiveProperty<uint>( 0 );
    public ReactiveProperty<eCLASS> rpLeaderJobCode = new ReactiveProperty<eCLASS>( eCLASS.KNIGHT );

    public UserInfo()
    {
        ItemLimits = new ItemLimit();
        FriendCode = string.Empty;
        ConfirmCode = string.Empty;
        usercomment = string.Empty;
    }

    public string FriendCode { get; set; }

    /// <summary>
    /// サポート問い合わせ用の確認コード
    /// </summary>
    public string ConfirmCode { get; set; }

    public string username
    {
        get { return rpUserName.Value; }
        set { rpUserName.Value = value; }
    }

    public string usercomment { get; set; }

    public ushort level
    {
        get { return rpLevel.Value; }
        set { rpLevel.Value = value; }
    }

    public uint exp
    {
        get { return rpCurrentExp.Value; }
        set { rpCurrentExp.Value = value; }
    }

    public uint nextExp
    {
        get { return rpNextExp.Value; }
        set { rpNextExp.Value = value; }
    }

    /// <summary>
    /// 所持金。設定するとゴールドの重ねアイテムも同じ数になる。
    /// </summary>
    public uint gold
    {
        get { return rpGold.Value; }
        // Reading returns rpGold, but writing only asks the stacked item inventory to update. gold
        // therefore reads back the new value only after UpdateGoldForStackedItemInventory has run.
        set { G.StackedItemInventory.UpdateGoldCount( value ); }
    }

    /// <summary>
    /// 魔石。設定すると無償魔石の重ねアイテムも同じ数になる。
    /// </summary>
    public StoneInfo stone
    {
        get { return rpStone.Value; }
        set { G.StackedItemInventory.UpdateStoneCount( value ); }
    }

    public ushort stamina
    {
        get { return rpStamina.Value; }
        set { rpStamina.Value = value; }
    }

    public ushort maxStamina
    {
        get { return rpMaxStamina.Value; }
        set { rpMaxStamina.Value = value; }
    }

    /// <summary>
    /// スタミナが最後に更新された時刻(unix time)
    /// </summary>
    public uint staminaLastUpdateTime { get; set; }

    public eCLASS leaderJobCode
    {
        get { return rpLeaderJobCode.Value; }
        set { rpLeaderJobCode.Value = value; }
    }

    public ItemLimit ItemLimits { get; private set; }

    /// <summary>
    /// 所属ギルドのID。無所属は0。
    /// </summary>
    public int GuildID { get; set; }

    public bool IsGuild { get { return GuildID != 0; } }

    public int ArenaRate { get; set; }
    public int ArenaRank { get; set; }

    /// <summary>
    /// アリーナの順位。ランク外は0。
    /// </summary>
    public int ArenaRanking { get; set; }

    /// <summary>
    /// ステージIDごとの進み具合
    /// </summary>
    public Dictionary<ushort, eSTAGE_USERSTATUS> ActiveStages { get; private set; }

    public Dictionary<ushort, ActiveMasterStage> ActiveStageInfos { get; private set; }

    public Dictionary<byte, ActiveMasterArea> ActiveAreaInfos { get; private set; }

    /// <summary>
    /// 地域IDごとの、その地域の公開中ステージの進み具合
    /// </summary>
    public Dictionary<byte, Dictionary<ushort, eSTAGE_USERSTATUS>> ActiveAreas { get; private set; }

    public List<ActiveMasterMission> ActiveMissions { get; set; }

    public List<ActiveMasterMission> ActiveNormMissions { get; set; }

    /// <summary>
    /// 開放済みのうち最も先のメインシナリオのエピソード。開放済みが無ければ0。
    /// </summary>
    public ushort CurrentEpisodeID
    {
        get
        {
            // Picks the highest episode_id whose area has an open stage of that episode's
            // difficulty, whatever the order of the episode holder. Before UpdateActiveStages has
            // run, it returns 0 because IsOpenDifficulty sees no areas.
            ushort current = 0;
            if ( G.episodeDataHolder == null )
            {
                return current;
            }
            foreach ( EpisodeData episode in G.episodeDataHolder )
            {
                if ( episode.episode_id > current && IsOpenDifficulty( episode.area_id, episode.stage_difficulty ) )
                {
                    current = episode.episode_id;
                }
            }
            return current;
        }
    }

    /// <summary>
    /// Stages missing from the local table are not counted, as RequestStageList skips them too.
    /// </summary>
    public void UpdateActiveStages( Dictionary<ushort, eSTAGE_USERSTATUS> statuses, Dictionary<ushort, ActiveMasterStage> actives, Dictionary<byte, ActiveMasterArea> activeMasterAreas )
    {
        // The three dictionaries are stored as given, not copied, so later changes the caller
        // makes to them show through here.
        ActiveStages = statuses;
        ActiveStageInfos = actives;
        ActiveAreaInfos = activeMasterAreas;

        // ActiveAreas is rebuilt from scratch on each call. For example, statuses {101, 102, 201},
        // with 101 and 102 in area 1 and 201 in area 2, give {1: {101, 102}, 2: {201}}.
        ActiveAreas = new Dictionary<byte, Dictionary<ushort, eSTAGE_USERSTATUS>>();
        foreach ( KeyValuePair<ushort, eSTAGE_USERSTATUS> status in statuses )
        {
            StageData stage = StageData.Get( status.Key );
            if ( stage == null )
            {
                continue;
            }
            if ( !ActiveAreas.ContainsKey( stage.area_id ) )
            {
                ActiveAreas.Add( stage.area_id, new Dictionary<ushort, eSTAGE_USERSTATUS>() );
            }
            ActiveAreas[ stage.area_id ][ status.Key ] = status.Value;
        }
    }

    /// <summary>
    /// その地域のその難易度に公開中のステージがあるか
    /// </summary>
    public bool IsOpenDifficulty( byte areaId, eSTAGE_DIFFICULTY difficulty )
    {
        // ActiveAreas is null before the first UpdateActiveStages, and every area then counts as
        // closed.
        if ( ActiveAreas == null || !ActiveAreas.ContainsKey( areaId ) )
        {
            return false;
        }
        // Only ids for which StageData.Get returned a stage in UpdateActiveStages are keys here.
        // Any stops at the first stage that matches the difficulty.
        return ActiveAreas[ areaId ].Keys.Any( id => StageData.Get( id ).stage_difficulty == difficulty );
    }

    public bool IsEnoughGold( int needGold )
    {
        // Widening to long lets uint and int compare without overflow, so gold of 3,000,000,000 is
        // not read as a negative int; a negative needGold always counts as enough.
        return (long)gold >= needGold;
    }

    /// <summary>
    /// StackedItemInventory からの反映用。重ねアイテム側は変更しない。
    /// </summary>
    public void UpdateGoldForStackedItemInventory( uint count )
    {
        // Writing rpGold rather than gold avoids calling UpdateGoldCount again from inside the
        // inventory's own update.
        rpGold.Value = count;
    }

    /// <summary>
    /// StackedItemInventory からの反映用。重ねアイテム側は変更しない。
    /// </summary>
    public void UpdateStoneInfoForStackedItemInventory( StoneInfo info )
    {
        rpStone.Value = info;
    }

    /// <summary>
    /// 付与されたアイテムを各インベントリに加える。null は何もしない。
    /// </summary>
    public void AddItem( AbstractItem item )
    {
        if ( item == null )
        {
            return;
        }
        // Each of the three parts is optional and handled on its own, so one grant may feed
        // several inventories.
        if ( item.Items != null )
        {
            G.ItemInventory.AddInventory( item.Items );
        }
        if ( item.StackedItem != null )
        {
            G.StackedItemInventory.AddInventory( item.StackedItem );
        }
        if ( item.Jewels != null )
        {
            G.JewelInventory.AddInventory( item.Jewels );
        }
    }

    public void AddItems( List<AbstractItem> items )
    {
        if ( items == null )
        {
            return;
        }
        foreach ( AbstractItem item in items )
        {
            AddItem( item );
        }
    }

    /// <summary>
    /// 消費したアイテムを各インベントリから除く。重ねアイテムは個数を減らす。
    /// </summary>
    public void ConsumeItem( AbstractItem item )
    {
        if ( item == null )
        {
            return;
        }
        if ( item.Items != null )
        {
            G.ItemInventory.ConsumeInventory( item.Items );
        }
        if ( item.StackedItem != null )
        {
            // Unlike the other two kinds, stacked items are reduced by master id and count rather
            // than by passing the item object.
            G.StackedItemInventory.UseStackedItem( (uint)item.StackedItem.MasterStackedItemId, (uint)item.StackedItem.Count );
        }
        if ( item.Jewels != null )
        {
            G.JewelInventory.ConsumeInventory( item.Jewels );
        }
    }

    /// <summary>
    /// キャラクター自身の(装備を含まない)ステータス。装備の分は CharacterInfoForEquipment.GetTotalStatus で足す。
    /// </summary>
    public ItemBattleStatus CharacterBattleStatus( eCLASS classCode )
    {
        return new ItemBattleStatus();
    }

    /// <summary>
    /// 全キャラクターの、自身のステータスと装備を合わせた戦力の合計
    /// </summary>
    public uint CalculateTotalBattlePower()
    {
        return CalculateTotalBattlePower( G.charactersEquipmentInfo );
    }

    public static uint CalculateTotalBattlePower( List<CharacterInfoForEquipment> equips )
    {
        uint total = 0;
        if ( equips == null )
        {
            return total;
        }
        foreach ( CharacterInfoForEquipment equip in equips )
        {
            // The static method goes through G.UserInfo because it has no instance. Each
            // character's TotalBattlePower is cast to uint before it is added.
            ItemBattleStatus status = G.UserInfo.CharacterBattleStatus( (eCLASS)equip.ClassCode ) + equip.GetTotalStatus();
            total += (uint)status.TotalBattlePower;
        }
        return total;
    }

    /// <summary>
    /// 一つ目の武器枠が空いているキャラクターのクラス。全員装備済みなら NONE。
    /// </summary>
    public eCLASS GetMainSlotEmptyClass()
    {
        if ( G.charactersEquipmentInfo == null )
        {
            return eCLASS.NONE;
        }
        // The first match in list order wins, so when several characters lack WEAPON1 only the
        // first one's class is returned; a slot value of 0 means empty.
        foreach ( CharacterInfoForEquipment equip in G.charactersEquipmentInfo )
        {
            if ( equip.Equipment.Get( CharacterInfoForEquipment.eEQUIPMENT.WEAPON1 ) == 0 )
            {
                return (eCLASS)equip.ClassCode;
            }
        }
        return eCLASS.NONE;
    }
}
