// Stand-in for the game's servers: what the server keeps of the player's tutorial.
namespace GameServer
{
    public partial class Player
    {
        /// <summary>The tutorial battle has been won (and its reward given).</summary>
        public bool TutorialBattleWon;
    }
}
