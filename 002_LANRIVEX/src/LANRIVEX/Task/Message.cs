/*
 * Pairs a message id with its argument for a task's HandleMessage, created by
 * TaskScheduler.SendMessage and PostMessage.
 */
namespace LANRIVEX.Task
{
    /// <summary>
    /// タスクに送るメッセージ
    /// </summary>
    public class Message
    {
        /// <summary>メッセージID (受け取るタスクの MessageID_* 定数)</summary>
        public ushort ID { get; private set; }

        /// <summary>メッセージ引数</summary>
        public object param { get; private set; }

        public Message(ushort id, object param)
        {
            ID = id;
            this.param = param;
        }
    }
}
