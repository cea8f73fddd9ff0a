/*
 * Holds the feature ids the server reported as unlocked and answers `IsUnlock` by set membership;
 * the named properties are shortcuts for single features. `Initialize` replaces the whole set and
 * also resets the per-region equipment slot limits to constant defaults that do not come from the
 * feature list. Before the first `Initialize` no feature counts as unlocked and every region has 0
 * slots.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using Equipment = LANRIVEX.Utils.Equipment;

/// <summary>
/// 機能制限の情報(G.RestrictionFeature)。サーバーが開放済みとして返した機能IDで、画面の機能を開くか決める。
/// </summary>
public class RestrictionFeatureModel
{
    /// <summary>
    /// 機能ID。値はサーバーの feature の id と同じ。
    /// </summary>
    public enum eFEATURE
    {
        /// <summary>
        /// Members count up from 1: `LOBBY_MENU` is 2, `GACHA` 5 and `CASS_NAVIGATION` 18.
        /// Inserting a member anywhere but the end shifts the later numbers away from the server's
        /// ids.
        /// </summary>
        CHARACTER_BASIC = 1,
        LOBBY_MENU,
        STAGE_SELECT,
        HEADER_MENU,
        GACHA,
        ARENA,
        FELLOWSHIP,
        OTHER_PROFILE,
        SHUFFLE,
        REVENGE_BOSS,
        LOBI,
        MESSAGE,
        BET,
        ROULETTE_MATCHING,
        /// <summary>イベントへの誘導を出す</summary>
        EVENT_NAVIGATION_ON,
        /// <summary>イベントへの誘導をやめる</summary>
        EVENT_NAVIGATION_OFF,
        /// <summary>メインシナリオへの誘導をやめる</summary>
        NAVIGATION_DISABLE,
        CASS_NAVIGATION,
    }

    /// <summary>
    /// Kept as plain ints, so ids with no enum member are stored too.
    /// </summary>
    HashSet<int> unlockedIds = new HashSet<int>();

    public RestrictionFeatureModel()
    {
        // Empty until `Initialize`, so any region gives 0 slots before then.
        EquipmentSlotAvailableLimit = new Dictionary<Equipment.eEQUIPMENT_REGION, int>();
    }

    /// <summary>
    /// 部位ごとに使える装備枠の数
    /// </summary>
    public Dictionary<Equipment.eEQUIPMENT_REGION, int> EquipmentSlotAvailableLimit { get; private set; }

    /// <summary>
    /// 開放済みの機能で置き換える。null は何も開放されていない。
    /// </summary>
    public void Initialize( List<Feature> features )
    {
        // Clearing makes each call a replacement rather than a merge; duplicate ids collapse in
        // the set.
        unlockedIds.Clear();
        if ( features != null )
        {
            foreach ( Feature feature in features )
            {
                unlockedIds.Add( feature.Id );
            }
        }
        // A new dictionary every time; the `NORMAL` region takes the assist default.
        EquipmentSlotAvailableLimit = new Dictionary<Equipment.eEQUIPMENT_REGION, int>()
        {
            { Equipment.eEQUIPMENT_REGION.WEAPON, Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_WEAPON },
            { Equipment.eEQUIPMENT_REGION.HEAD, Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_HEAD },
            { Equipment.eEQUIPMENT_REGION.BODY, Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_BODY },
            { Equipment.eEQUIPMENT_REGION.ACCESSORY, Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_ACCESSORY },
            { Equipment.eEQUIPMENT_REGION.NORMAL, Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST },
        };
    }

    public bool IsUnlock( eFEATURE feature )
    {
        // If the server sent id 5, `IsUnlock(GACHA)` is true.
        return unlockedIds.Contains( (int)feature );
    }

    public int GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION region )
    {
        int count;
        // A region with no entry gives 0 slots.
        return EquipmentSlotAvailableLimit.TryGetValue( region, out count ) ? count : 0;
    }

    /// <summary>
    /// Each property checks one feature against the same set.
    /// </summary>
    public bool IsUnlockCharacterBasicFeature { get { return IsUnlock( eFEATURE.CHARACTER_BASIC ); } }
    public bool IsUnlockLobbyMenuFeature { get { return IsUnlock( eFEATURE.LOBBY_MENU ); } }
    public bool IsUnlockStageSelectFeature { get { return IsUnlock( eFEATURE.STAGE_SELECT ); } }
    public bool IsUnlockHeaderMenuFeature { get { return IsUnlock( eFEATURE.HEADER_MENU ); } }
    public bool IsUnlockGachaFeature { get { return IsUnlock( eFEATURE.GACHA ); } }
    public bool IsUnlockArenaFeature { get { return IsUnlock( eFEATURE.ARENA ); } }
    public bool IsUnlockFellowshipFeature { get { return IsUnlock( eFEATURE.FELLOWSHIP ); } }
    public bool IsUnlockOtherProfileFeature { get { return IsUnlock( eFEATURE.OTHER_PROFILE ); } }
    public bool IsUnlockShuffleFeature { get { return IsUnlock( eFEATURE.SHUFFLE ); } }
    public bool IsUnlockRevengeBoss { get { return IsUnlock( eFEATURE.REVENGE_BOSS ); } }
    public bool IsUnlockLobiFeature { get { return IsUnlock( eFEATURE.LOBI ); } }
    public bool IsUnlockMessageFeature { get { return IsUnlock( eFEATURE.MESSAGE ); } }
    public bool IsUnlockBETFeature { get { return IsUnlock( eFEATURE.BET ); } }
    public bool IsUnlockRouletteMatching { get { return IsUnlock( eFEATURE.ROULETTE_MATCHING ); } }
    public bool IsUnlockEventNavigationON { get { return IsUnlock( eFEATURE.EVENT_NAVIGATION_ON ); } }
    public bool IsUnlockEventNavigationOFF { get { return IsUnlock( eFEATURE.EVENT_NAVIGATION_OFF ); } }
    public bool IsUnlockNavigationDisableId { get { return IsUnlock( eFEATURE.NAVIGATION_DISABLE ); } }
    public bool IsUnlockCassNavigation { get { return IsUnlock( eFEATURE.CASS_NAVIGATION ); } }
}
