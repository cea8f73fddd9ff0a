// Stand-in for the game's servers: the result of the tutorial battle, which the client computes itself
// (battle/result; the other battles end on the battle socket).
using System.Collections.Generic;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void RegisterTutorial()
        {
            Add("battle/result", BattleResult);
        }

        /// <summary>
        /// The first win gives the tutorial stage's boss gold and experience (and the levels it reaches); the reply
        /// tells the player's level, experience and stamina with what was given.
        /// </summary>
        ApiResponseBase BattleResult(ApiRequest request)
        {
            BattleResultRequest body = request.Read<BattleResultRequest>();
            if (body == null)
                return Error(State.ErrorCode("invalid_parameters"));
            Player player = State.Player;
            Reward reward = new Reward { Items = new List<Item>(), StackedItems = new List<StackedItem>(), Jewels = new List<Jewel>(), BreakingReward = new BreakingReward { Items = new List<Item>(), StackedItems = new List<StackedItem>() } };
            if (body.Win && !player.TutorialBattleWon)
            {
                player.TutorialBattleWon = true;
                player.StageClears[State.Int("tutorial.master_stage_id")] = 1;
                Dictionary<string, string> stage = State.Rows("stagedata").Find(r => PlayerState.Number(r, "id") == State.Int("tutorial.master_stage_id"));
                int gold = PlayerState.Number(stage, "gold_boss");
                State.Add(State.Int("stacked_item.master_id.gold"), gold);
                reward.StackedItems.Add(new StackedItem { MasterStackedItemId = State.Int("stacked_item.master_id.gold"), Count = gold });
                player.Exp += PlayerState.Number(stage, "experiencepoint_boss");
                LevelUp(player);
            }
            reward.LevelAndExp = new LevelAndExp { Level = player.Level, Exp = player.Exp };
            reward.Stamina = StaminaNow();
            return new BattleResultResponse { Value = new BattleResultResponseData { Reward = reward, MissionRewards = new List<MissionReward>(), MissionProgresses = new List<ActiveMasterMission>() } };
        }
    }
}
