/*
 * Phase of type TUTORIAL_AUTOEQUIP whose Initialize queues a single Tutorial_4_03AutoEquip step in
 * m_phase.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル(４－０３)オートセットタスク。
	/// </summary>
	public class TutorialAutoEquip : Phase
	{
		public TutorialAutoEquip() : base( ePHASETYPE.TUTORIAL_AUTOEQUIP ) {}

		public override void Initialize()
		{
			this.m_phase.Add(new Tutorial_4_03AutoEquip());
		}
	}
}
