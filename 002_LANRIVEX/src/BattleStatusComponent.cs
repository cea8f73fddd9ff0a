/*
 * Drives the battle's status panel, which has three rows per team, one per lane, plus one arena
 * block per team. At setup it collects the buttons, boss gauge node and tweens by name, then
 * builds the six PlayerRow objects and the two PvPInfo blocks from fixed list names. After that,
 * the public methods pass updates to the row picked by the lane, or to the own or enemy arena
 * block. Rows stay hidden until a player is added to them. The give-up and back buttons call
 * whatever delegates are set when they are clicked.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

/// <summary>
/// The battle's status panel: a row for each player of both teams (name, level, leader icons,
/// class, party HP), the arena's kill counts and obelisk gauges, the boss gauge's place, and the
/// give-up and back buttons.
/// </summary>
public class BattleStatusComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
    }

    /// <summary>
    /// Fixes the order used to build the rows: index 0 is LEFT, 1 is CENTER, 2 is RIGHT. All three
    /// lanes get rows in both dictionaries, so lane lookups for these values always find a row.
    /// </summary>
    static readonly eUILANE[] LaneOrder = { eUILANE.LEFT, eUILANE.CENTER, eUILANE.RIGHT };

    /// <summary>
    /// One player's row.
    /// </summary>
    class PlayerRow
    {
        /// <summary>
        /// The row's own GameObject, shown or hidden as a whole.
        /// </summary>
        public GameObject root;
        UILabel nameLabel;
        UILabel levelLabel;
        UILabel hpLabel;
        UISprite largeIcon;
        UISprite smallIcon;
        UISprite bodyClassSprite;
        UISprite nodeClassSprite;

        public PlayerRow(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            nameLabel = objList.FindByName("text0").GetComponent<UILabel>();
            levelLabel = objList.FindByName("text1").GetComponent<UILabel>();
            hpLabel = objList.FindByName("text2").GetComponent<UILabel>();
            largeIcon = objList.FindByName("icon0").GetComponent<UISprite>();
            smallIcon = objList.FindByName("icon1").GetComponent<UISprite>();
            bodyClassSprite = objList.FindByName("icon2").GetComponent<UISprite>();
            nodeClassSprite = objList.FindByName("icon3").GetComponent<UISprite>();
            // A row starts hidden, and only SetPlayer shows it, so lanes with no player stay
            // empty.
            root.SetActive(false);
        }

        public void SetPlayer(PlayerController player)
        {
            root.SetActive(true);
            // SetCharacter later overwrites this name with the character's name.
            nameLabel.text = player.userinfo.username;
            levelLabel.text = player.userinfo.level.ToString();
        }

        public void SetCharacter(PlayerModel character)
        {
            nameLabel.text = character.Param.Name;
            // The character's class is passed as both body and node, so both class sprites show
            // the same class until ChangeNode sets them separately.
            ChangeNode(character.Param.ClassCode, character.Param.ClassCode);
        }

        /// <summary>
        /// The party's HP, the mean of its characters' HP, e.g. "75%".
        /// </summary>
        public void SetBattleStatus(PlayerController player)
        {
            List<PlayerModel> characters = player.characters.Values.ToList();
            // Example: two characters at 1.0 and 0.5 sum to 1.5, and dividing by 2 gives 0.75,
            // which the next line shows as 75%. An empty party gives 0 instead of dividing by
            // zero.
            float ratio = characters.Count == 0 ? 0f : characters.Sum(model => model.Param.LeftHpRatio()) / characters.Count;
            // The int cast truncates, so 0.999 shows as 99%.
            hpLabel.text = (int)(ratio * 100f) + "%";
        }

        public void SetLargeIcon(PlayerModel character)
        {
            largeIcon.spriteName = FaceIconComponent.GetFaceSpriteName(character.FaceId);
        }

        public void SetSmallIcon(PlayerModel character)
        {
            smallIcon.spriteName = FaceIconComponent.GetFaceSpriteName(character.FaceId);
        }

        /// <summary>
        /// The sprite name is txt_job_ followed by the class's byte value, so a class with value 3
        /// uses txt_job_3.
        /// </summary>
        public void ChangeNode(eCLASS body, eCLASS node)
        {
            bodyClassSprite.spriteName = string.Format("txt_job_{0}", (byte)body);
            nodeClassSprite.spriteName = string.Format("txt_job_{0}", (byte)node);
        }
    }

    /// <summary>
    /// One team's arena figures: kills and the obelisk's tiredness and HP.
    /// </summary>
    class PvPInfo
    {
        public GameObject root;
        UILabel killLabel;
        UISprite tiredGauge;
        UISprite hpGauge;

        /// <summary>
        /// Unlike PlayerRow, the block starts visible; DisablePvP hides it.
        /// </summary>
        public PvPInfo(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            killLabel = objList.FindByName("text0").GetComponent<UILabel>();
            tiredGauge = objList.FindByName("icon0").GetComponent<UISprite>();
            hpGauge = objList.FindByName("icon1").GetComponent<UISprite>();
        }

        public void SetKillCount(ushort killCount)
        {
            killLabel.text = killCount.ToString();
        }

        public void SetTired(float ratio)
        {
            // The ratio becomes the sprite's fill amount, so 0.5 fills half of the gauge.
            tiredGauge.fillAmount = ratio;
        }

        public void SetHp(float ratio)
        {
            hpGauge.fillAmount = ratio;
        }
    }

    /// <summary>
    /// Filled by SetupByGameObjectData; PlayTween throws KeyNotFoundException for a type whose
    /// tween was not found there.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    /// <summary>
    /// Own team's rows by lane; the enemy's rows are in a separate dictionary.
    /// </summary>
    Dictionary<eUILANE, PlayerRow> playerRows = new Dictionary<eUILANE, PlayerRow>();
    Dictionary<eUILANE, PlayerRow> enemyRows = new Dictionary<eUILANE, PlayerRow>();
    PvPInfo playerPvP;
    PvPInfo enemyPvP;
    UIButton giveupButton;
    UIButton backButton;

    /// <summary>
    /// Exposed so the boss gauge can be placed under this node.
    /// </summary>
    public GameObject BossGaugeNode { get; private set; }

    /// <summary>
    /// Read at click time, so it can be set after setup; when it is null, the click does nothing.
    /// </summary>
    public Action PushGiveup;
    public Action PushBack;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "node0":
                BossGaugeNode = obj.obj;
                break;
            case "button0":
                giveupButton = obj.obj.GetComponent<UIButton>();
                // The null check runs at each click, so unassigned delegates are ignored.
                EventDelegate.Add(giveupButton.onClick, () => { if (PushGiveup != null) PushGiveup(); });
                break;
            case "button1":
                backButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(backButton.onClick, () => { if (PushBack != null) PushBack(); });
                break;
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// The own team's rows are list0 to list2 (left, centre, right), the enemy's list3 to list5;
    /// the arena figures are list6 (own) and list7 (enemy).
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        for (int i = 0; i < LaneOrder.Length; i++)
        {
            playerRows.Add(LaneOrder[i], new PlayerRow(CurrentGameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>()));
            // Enemy row names are offset by LaneOrder.Length, so with three lanes i = 1 (CENTER)
            // gives list4. The arena blocks take list6 and list7 right after the six rows.
            enemyRows.Add(LaneOrder[i], new PlayerRow(CurrentGameObjectList.FindByName("list" + (LaneOrder.Length + i)).GetComponent<Art_GameObjectList>()));
        }
        playerPvP = new PvPInfo(CurrentGameObjectList.FindByName("list6").GetComponent<Art_GameObjectList>());
        enemyPvP = new PvPInfo(CurrentGameObjectList.FindByName("list7").GetComponent<Art_GameObjectList>());
    }

    public void PlayTween(eAnimationType type, Action onComplete)
    {
        // onComplete is passed to the tween and runs when the tween finishes.
        Tweens[type].Play(onComplete);
    }

    public void SetActiveGiveup(bool isActive)
    {
        giveupButton.gameObject.SetActive(isActive);
    }

    public void SetActiveBack(bool isActive)
    {
        backButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Hides the arena figures outside the arena.
    /// </summary>
    public void DisablePvP()
    {
        playerPvP.root.SetActive(false);
        enemyPvP.root.SetActive(false);
    }

    public void AddPlayerStatus(eUILANE uilane, PlayerController player)
    {
        // Shows the row and fills in the name and level; the lane is passed in rather than read
        // from the player.
        playerRows[uilane].SetPlayer(player);
    }

    public void AddEnemyStatus(eUILANE uilane, PlayerController player)
    {
        enemyRows[uilane].SetPlayer(player);
    }

    public void UpdateStatus(eUILANE uilane, PlayerModel character)
    {
        // Replaces the row's name with the character's name and sets both class sprites from its
        // class.
        playerRows[uilane].SetCharacter(character);
    }

    public void UpdateEnemyStatus(eUILANE uilane, PlayerModel character)
    {
        enemyRows[uilane].SetCharacter(character);
    }

    public void UpdateBattleStatus(PlayerController player)
    {
        // Picks the row by the player's own userinfo lane, not by a lane argument.
        playerRows[player.userinfo.uilane].SetBattleStatus(player);
    }

    public void UpdateBattleStatus(List<PlayerController> players)
    {
        // Updates one row per player, each by that player's lane; two players in one lane leave
        // only the later one's HP shown.
        players.ForEach(UpdateBattleStatus);
    }

    public void UpdateEnemyBattleStatus(PlayerController player)
    {
        // Uses the enemy rows, chosen by the player's own lane.
        enemyRows[player.userinfo.uilane].SetBattleStatus(player);
    }

    public void UpdateEnemyBattleStatus(List<PlayerController> players)
    {
        players.ForEach(UpdateEnemyBattleStatus);
    }

    public void UpdateKillCount(ushort killCount)
    {
        // The own-team block only; the enemy's figures have separate methods below.
        playerPvP.SetKillCount(killCount);
    }

    public void UpdateObeliskTired(float ratio)
    {
        playerPvP.SetTired(ratio);
    }

    public void UpdateObeliskHp(float ratio)
    {
        playerPvP.SetHp(ratio);
    }

    /// <summary>
    /// faint drives the tiredness gauge and hp drives the HP gauge, both as fill fractions.
    /// </summary>
    public void UpdatePvPInfo(ushort killCount, float faint, float hp)
    {
        playerPvP.SetKillCount(killCount);
        playerPvP.SetTired(faint);
        playerPvP.SetHp(hp);
    }

    public void UpdateEnemyKillCount(ushort killCount)
    {
        enemyPvP.SetKillCount(killCount);
    }

    public void UpdateEnemyObeliskTired(float ratio)
    {
        enemyPvP.SetTired(ratio);
    }

    public void UpdateEnemyObeliskHp(float ratio)
    {
        enemyPvP.SetHp(ratio);
    }

    /// <summary>
    /// Same order as UpdatePvPInfo, applied to the enemy block.
    /// </summary>
    public void UpdateEnemyPvPInfo(ushort killCount, float faint, float hp)
    {
        enemyPvP.SetKillCount(killCount);
        enemyPvP.SetTired(faint);
        enemyPvP.SetHp(hp);
    }

    public void SetLargeIcon(eUILANE uilane, PlayerModel character)
    {
        // Sets the large face sprite from the character's face id; the small icon is set
        // separately.
        playerRows[uilane].SetLargeIcon(character);
    }

    public void SetEnemyLargeIcon(eUILANE uilane, PlayerModel character)
    {
        enemyRows[uilane].SetLargeIcon(character);
    }

    public void SetSmallIcon(eUILANE uilane, PlayerModel character)
    {
        playerRows[uilane].SetSmallIcon(character);
    }

    public void SetEnemySmallIcon(eUILANE uilane, PlayerModel character)
    {
        enemyRows[uilane].SetSmallIcon(character);
    }

    public void ChangeCharacterNode(eUILANE uilane, eCLASS body, eCLASS node)
    {
        // Sets the body and node class sprites independently, unlike SetCharacter, which sets both
        // from one class.
        playerRows[uilane].ChangeNode(body, node);
    }

    public void ChangeEnemyCharacterNode(eUILANE uilane, eCLASS body, eCLASS node)
    {
        enemyRows[uilane].ChangeNode(body, node);
    }
}
