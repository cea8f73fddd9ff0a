/*
 * Turns a join-room response into client state. The constructor copies the room's turn and cost
 * fields and builds the enemy state. Then, for each lane, it builds a PlayerController and
 * registers it, its characters and the local player's lane on G.g_stageTask, which must already
 * exist. RejoinRoomInfo reuses the same static builders but only collects the players, leaving the
 * stage untouched. CreateEnemyInfo fills boss parts and zakos through one shared setter.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

/// <summary>
/// レイドの入室情報。入室の応答から敵の状態・レーン毎のプレイヤー・ターゲットを作り、
/// プレイヤーをステージに置く
/// </summary>
public class JoinRoomInfo
{
    public ushort m_Turn;
    public byte m_TierID;
    public byte m_SkillCost;
    public int m_ChargeTurn;
    public EnemyInfo m_EnemyInfo;
    /// <summary>
    /// Each lane's target byte as sent by the server, kept under the same lane keys as m_Players.
    /// </summary>
    public Dictionary<eLANETYPE, byte> m_Targets = new Dictionary<eLANETYPE, byte>();
    public Dictionary<eLANETYPE, PlayerController> m_Players = new Dictionary<eLANETYPE, PlayerController>();

    public JoinRoomInfo(ProtocolResponseJoinRoom protocol)
    {
        m_Turn = protocol.turn;
        m_TierID = protocol.tierId;
        m_SkillCost = protocol.skillCost;
        m_ChargeTurn = protocol.chargeTurn;
        m_EnemyInfo = CreateEnemyInfo(protocol.enemyInfo);

        StageTaskBase stage = G.g_stageTask;
        foreach (KeyValuePair<eLANETYPE, ProtocolUser> user in protocol.users)
        {
            PlayerController player = CreatePlayer(user.Key, user.Value);
            // Add throws on a repeated lane, but protocol.users is a dictionary, so each lane
            // appears once.
            m_Players.Add(user.Key, player);
            m_Targets.Add(user.Key, user.Value.target);

            // The stage tables are written through the indexer, so a lane or local NPC id already
            // there is overwritten rather than rejected.
            stage.m_players[user.Key] = player;
            foreach (PlayerModel character in player.characters.Values)
            {
                stage.m_units[character.LocalNpcID] = character;
            }
            if (player.userinfo.isMine)
            {
                // If no user matches the local friend code, m_myLane keeps whatever value the
                // stage already had.
                stage.m_myLane = user.Key;
            }
        }
    }

    /// <summary>
    /// レーンのプレイヤーを作る (キャラクタのモデルの読み込みが始まる)。自分かどうかはフレンドコードで決める
    /// </summary>
    public static PlayerController CreatePlayer(eLANETYPE lane, ProtocolUser user)
    {
        PlayerController player = new PlayerController();
        player.userinfo.lane = lane;
        player.userinfo.username = user.name;
        player.userinfo.friendcode = user.friendCode;
        player.userinfo.level = user.level;
        player.userinfo.totalPower = user.totalPower;
        player.userinfo.isNpc = user.isNpc;
        // This flag is what the JoinRoomInfo constructor reads to set the stage's m_myLane.
        player.userinfo.isMine = user.friendCode == G.UserInfo.FriendCode;
        player.userinfo.leader = (eCLASS)user.leader;
        player.userinfo.questStartedByType = user.questStartedByType;
        player.m_target = user.target;
        player.NowCost = user.cost;
        foreach (ProtocolCharacter character in user.characters)
        {
            // Characters are keyed by localNpcId; a repeated id in one user's list makes Add
            // throw.
            player.characters.Add(character.localNpcId, new PlayerModel(lane, character));
        }
        player.setSkills(CreateSkills(user.commandInfo));
        return player;
    }

    /// <summary>
    /// キャラクタ毎・位置毎に選べるスキル
    /// </summary>
    public static Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> CreateSkills(ProtocolCommandInfo commandInfo)
    {
        // The outer key is the byte key of commandInfo.skills and the inner key is the skill
        // position; both are copied unchanged from the protocol.
        Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();
        foreach (KeyValuePair<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> character in commandInfo.skills)
        {
            Dictionary<Damage.eSKILL_POSITION, PlayerSkill> positions = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();
            foreach (KeyValuePair<Damage.eSKILL_POSITION, ProtocolSkill> skill in character.Value)
            {
                positions.Add(skill.Key, new PlayerSkill(skill.Value.masterSkillId, skill.Value.masterItemId, skill.Value.itemLevel, skill.Value.evolutionStage, skill.Value.skillLevel));
            }
            skills.Add(character.Key, positions);
        }
        return skills;
    }

    /// <summary>
    /// 敵全体の状態。気絶は faintOccurred から
    /// </summary>
    public static EnemyInfo CreateEnemyInfo(ProtocolEnemyInfo protocol)
    {
        EnemyInfo info = new EnemyInfo();
        info.m_lane = protocol.lane;
        info.m_isFaint = protocol.faintOccurred;
        info.m_faintRemainingTurn = protocol.faintRemainingTurn;
        info.m_tiredness = protocol.tiredness;
        foreach (ProtocolEnemy enemy in protocol.parts)
        {
            PartsInfo parts = new PartsInfo();
            SetPartsInfo(parts, enemy);
            // Parts and zakos go into separate tables, both keyed by localNpcId.
            info.m_parts.Add(enemy.localNpcId, parts);
        }
        foreach (ProtocolEnemy enemy in protocol.zakos)
        {
            ZakoInfo zako = new ZakoInfo();
            // ZakoInfo can go through the same setter as a part because it is a PartsInfo; only
            // the position is set separately.
            SetPartsInfo(zako, enemy);
            zako.m_position = enemy.position;
            info.m_zakos.Add(enemy.localNpcId, zako);
        }
        return info;
    }

    private static void SetPartsInfo(PartsInfo parts, ProtocolEnemy enemy)
    {
        parts.m_id = enemy.localNpcId;
        parts.m_hp = enemy.hp;
        parts.m_maxhp = enemy.maxHp;
        parts.m_weaknessStat = (eWEAKNESSSTAT)enemy.weaknessStat;
        parts.hpBarrier = enemy.hpBarrier;
        foreach (Damage.BuffAndDebuffParameter param in enemy.buffs)
        {
            // Buffs and debuffs are appended, so the setter expects a freshly created object to
            // avoid duplicates.
            parts.m_buffs.Add(new Buff(param));
        }
        foreach (Damage.BuffAndDebuffParameter param in enemy.debuffs)
        {
            parts.m_debuffs.Add(new DeBuff(param));
        }
    }
}

/// <summary>
/// 再接続したときの入室情報。プレイヤーは作るだけで、入れ替えはタスクがする
/// </summary>
public class RejoinRoomInfo
{
    public EnemyInfo m_EnemyInfo;
    public List<PlayerController> m_Players = new List<PlayerController>();

    public RejoinRoomInfo(ProtocolResponseRejoinRoom protocol)
    {
        // Enemy state is built the same way as on a first join.
        m_EnemyInfo = JoinRoomInfo.CreateEnemyInfo(protocol.enemyInfo);
        foreach (KeyValuePair<eLANETYPE, ProtocolUser> user in protocol.users)
        {
            // Players are only collected, in the dictionary's enumeration order; nothing here
            // writes to the stage or sets m_myLane.
            m_Players.Add(JoinRoomInfo.CreatePlayer(user.Key, user.Value));
        }
    }
}
