/*
 * Shows one numbered screen background as a task. The component is created and placed under the UI
 * root when the task is added, switched by a message, and destroyed on release.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 画面の背景 (番号付きの背景を1つだけ表示する)
    /// </summary>
    public class BackgroundTask : TaskBase
    {
        public enum eMessage : ushort
        {
            /// <summary>背景を切り替える (param: 背景番号 int)</summary>
            GuiTypeChange = 10000,
        }

        /// <summary>背景番号</summary>
        public enum eGuiType : int
        {
            Adv = 1,
        }

        private BackgroundTaskComponent component;

        public BackgroundTask() : base(TaskType.Background)
        {
        }

        public override void OnAddTask()
        {
            component = BackgroundTaskComponent.InstantiateComponent();
            GameObject root = GameObject.Find(UIManager.UI_ROOT_NAME);
            // If no UI root object is found, the component stays where InstantiateComponent placed
            // it.
            if (root != null)
            {
                component.transform.SetParentAndReset(root.transform);
            }
        }

        public override void OnRelease()
        {
            // This assumes OnAddTask has run. Unity's Destroy removes the object after the current
            // update loop, not immediately.
            Object.Destroy(component.gameObject);
            base.OnRelease();
        }

        public override object HandleMessage(Message message)
        {
            switch (message.ID)
            {
                case (ushort)eMessage.GuiTypeChange:
                    // param must be a boxed int, because the unboxing cast throws for any other
                    // type.
                    component.SetEnable((int)message.param);
                    break;
            }
            // Every message returns null, whether handled or not; unknown IDs are ignored.
            return null;
        }
    }
}
