/*
 * Interface a phase implements: Awake, LateUpdate, and IsFinished to report completion.
 */
namespace LANRIVEX.Phase
{		
	public interface PhaseBase
	{
		void Awake();
		void LateUpdate();
		bool IsFinished();
	}
}
