using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
    /// <summary>
    /// タスク基底クラス
    /// The scheduler calls OnAddTask when the task is added, OnInitialize at its next Update,
    /// OnLateUpdate every frame after that, and OnRelease when the task is released. A task loaded
    /// through LoadTask runs LoadTaskData (with OnLoadingLateUpdate each frame) before it is added.
    /// </summary>
    public class TaskBase
    {
        /// <summary>タスク種別</summary>
        public TaskType taskType { get; private set; }

        /// <summary>
        /// Bundles that the base LoadTaskData loaded, unloaded again by UnloadTaskData.
        /// </summary>
        private List<string> m_loadedBundles = new List<string>();

        public TaskBase(TaskType type)
        {
            taskType = type;
        }

        /// <summary>タスク追加時</summary>
        public virtual void OnAddTask()
        {
        }

        /// <summary>初期化 (追加の次のフレーム)</summary>
        public virtual void OnInitialize()
        {
        }

        /// <summary>毎フレームの更新</summary>
        public virtual void OnLateUpdate()
        {
        }

        /// <summary>タスク削除時</summary>
        public virtual void OnRelease()
        {
        }

        /// <summary>メッセージ処理。戻り値は SendMessage の戻り値になる</summary>
        public virtual object HandleMessage(Message message)
        {
            return null;
        }

        /// <summary>
        /// LoadTaskData より前に読み込むアセットバンドル
        /// </summary>
        public virtual List<string> GetPreRequiredBundles()
        {
            return new List<string>();
        }

        /// <summary>
        /// タスクが必要とするアセットバンドル
        /// </summary>
        public virtual List<string> GetRequiredBundles()
        {
            return new List<string>();
        }

        /// <summary>
        /// タスクの独自データ読込。基底では必要なアセットバンドルを読み込む
        /// </summary>
        public virtual IEnumerator LoadTaskData()
        {
            List<string> bundles = new List<string>(GetPreRequiredBundles());
            bundles.AddRange(GetRequiredBundles());
            foreach (string bundle in bundles)
            {
                if (m_loadedBundles.Contains(bundle))
                {
                    continue;
                }
                yield return G.dataloadManager.StartCoroutine(G.GetAssetBundleManager().LoadAssetBundle(bundle));
                m_loadedBundles.Add(bundle);
            }
        }

        /// <summary>
        /// タスクの独自データ破棄。基底では LoadTaskData で読み込んだアセットバンドルを解放する
        /// </summary>
        public virtual void UnloadTaskData()
        {
            foreach (string bundle in m_loadedBundles)
            {
                G.GetAssetBundleManager().UnloadAssetBundle(bundle);
            }
            m_loadedBundles.Clear();
        }

        /// <summary>LoadTaskData の間、毎フレーム呼ばれる</summary>
        public virtual void OnLoadingLateUpdate()
        {
        }

        /// <summary>次のシーンへ遷移するときの背景読込</summary>
        public virtual void LoadBackground()
        {
        }

        public override string ToString()
        {
            return taskType.ToString();
        }
    }
}
