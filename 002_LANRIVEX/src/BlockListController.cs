/*
 * Connects the block-list panel to the company screen's controller interface. Initialize attaches
 * a BlockListUIComponent to the given node. Open then shows the node, refreshes the shared block
 * list from the server and redraws it.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;


public class BlockListController : ICompanyUIController
{
    private GameObject nodeObject;

    private BlockListUIComponent blockList;

    public void Initialize(GameObject node)
    {
        this.nodeObject = node;
        this.blockList = this.nodeObject.AddComponent<BlockListUIComponent>();

    }

    /// <summary>
    /// ブロックリスト画面を表示する
    /// </summary>
    public void Open()
    {
        // The id from Show is kept so the matching Hide runs inside the refresh callback, after
        // the redraw.
        byte loadid = LoadingUITask.Show();
        this.nodeObject.SetActive(true);
        G.BlockListModel.UpdateBlockingUsers((users) =>
                                            {
                                                this.blockList.UpdateBlockingUser();
                                                LoadingUITask.Hide(loadid);
                                            });
    }

    /// <summary>
    /// ブロックリスト画面を非表示にします
    /// </summary>
    public void Close()
    {
        this.nodeObject.SetActive(false);
    }

    public void UpdateUI()
    {
    }

    public void OnClean()
    {
    }
}
