/*
 * Interface for a task sub-state whose Initialize takes the same four values that its properties
 * expose.
 */
namespace LANRIVEX.Task
{
	public interface ITaskSubState
	{
		TaskType TaskType { get; }

		ushort SubStateType { get; }

		ushort BackMessageId { get; }

		ushort BackedState { get; }

		void Initialize(TaskType type, ushort subType, ushort backedState, ushort backMessageId);

		void Back();
	}
}
