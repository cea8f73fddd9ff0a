/*
 * Int enum of NPC AI action priorities, numbered Attack 0 to Rebirth 4.
 */
namespace LANRIVEX.Controller
{
	public enum eNpcAiPriority : int
	{
		Attack,
		Heal,
		Block,
		Assist,
		Rebirth,
	}
}
