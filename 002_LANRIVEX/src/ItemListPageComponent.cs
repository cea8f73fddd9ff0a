/*
 * Drives a page bar of four numbered buttons shown as blocks, plus back and next buttons that
 * shift the block by four pages. Pages are zero-based internally and labelled one-based, and
 * MaxPage is the last page's index, not a count. The child setup must run before Setup, because
 * UpdatePage writes to the buttons it collects. Page taps and swipes change ActivePage and report
 * it through OnPushPageButton, while back and next only move ShowStartPage and play a slide tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemListPageComponent :  GameObjectListComponentBase {

    /// <summary>
    /// Block size: InitializeAfterSetupGameObjectList builds one UIPageButton for each child from
    /// "list0" to "list3", and pageButtons.Count stands for this value in the rest of the class.
    /// </summary>
    static int PAGEBLOCK_INPAGE_MAX = 4;

    public static GameObject UIPrefab{ get{ return Resources.Load("UI/Common/Component/pre_Grp_Btn_page") as GameObject;} }

    private UIButton backButton;
    private UIButton nextButton;
    private List<UIPageButton> pageButtons = new List<UIPageButton>();
    public int ShowStartPage { get; private set; }
    public int MaxPage{ get; private set; }
    public int ActivePage{ get; private set; }
    public Action<int> OnPushPageButton;

    enum eANIMATION {
        NEXT,
        PREVIOUS,
    }
    
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    
    protected override void SetupByGameObjectData(GameObjectData obj) 
    {
        base.SetupByGameObjectData(obj);
        
        switch(obj.name) {
        case "button0":
            this.backButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.backButton.onClick, PushBefore);
            break;
        case "button1":
            this.nextButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.nextButton.onClick, PushNext);
            break;
        case "tween0":
            this.anim.Add(eANIMATION.NEXT, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            this.anim.Add(eANIMATION.PREVIOUS, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        for (int i = 0; i < ItemListPageComponent.PAGEBLOCK_INPAGE_MAX; i++)
        {
            Art_GameObjectList data = CurrentGameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>();
            this.pageButtons.Add(new UIPageButton(data, i, PushPageButton));
        }
    }

    public void Setup() {
        this.ShowStartPage = 0;
        this.MaxPage = 0;
        this.ActivePage = 0;

        UpdatePage(ShowStartPage, MaxPage, ActivePage);
    }

    /// <summary>
    /// pageItemCount must be non-zero. 25 items at 10 per page gives 2 (pages 0 to 2). 20 items
    /// gives 2, which then drops to 1 because a third page would be empty. 0 items gives page 0.
    /// ActivePage is clamped into range. If the current block now starts past the last page,
    /// ShowStartPage snaps to that page's block start (MaxPage 5 gives 4) and the previous-block
    /// tween plays.
    /// </summary>
    public void UpdateMaxPage(int totalCount, int pageItemCount) {
        this.MaxPage = totalCount / pageItemCount;

        if(totalCount != 0 && (totalCount % pageItemCount) == 0)
            this.MaxPage -= 1;
        
        if(this.MaxPage < this.ActivePage) {
            this.ActivePage = this.MaxPage;
        }
        
        if(MaxPage < ShowStartPage) {
            this.ShowStartPage = (this.MaxPage / this.pageButtons.Count) * this.pageButtons.Count;
            SetPreviousBlock(this.ShowStartPage, this.MaxPage, this.ActivePage);
        } else {
            UpdatePage(this.ShowStartPage, this.MaxPage, this.ActivePage);
        }
    }
    
    private void SetNextBlock(int startPage, int maxPage, int activePage) {
        
        UpdatePage(startPage, maxPage, activePage);
        anim[eANIMATION.NEXT].Play();
    }
    
    private void SetPreviousBlock(int startPage, int maxPage, int activePage) {

        UpdatePage(startPage, maxPage, activePage);
        anim[eANIMATION.PREVIOUS].Play();
    }

    /// <summary>
    /// Slot i shows page startPage + i. It is disabled past maxPage and highlighted when it equals
    /// activePage. With startPage 4 and maxPage 5, labels 5 and 6 are enabled and 7 and 8 are
    /// disabled. Back/next read the properties rather than the arguments, and every caller passes
    /// the same values for both.
    /// </summary>
    private void UpdatePage(int startPage, int maxPage, int activePage) {

        for(int i=0 ; i<this.pageButtons.Count ; ++i)
        {
            int showPage = startPage + i;
            this.pageButtons[i].SetEnable(showPage <= maxPage);
            this.pageButtons[i].SetSelected(showPage == activePage);
            this.pageButtons[i].SetPageLabel(showPage + 1);
        }
        
        this.backButton.isEnabled = 0 <= ShowStartPage - this.pageButtons.Count;
        this.nextButton.isEnabled = ShowStartPage + this.pageButtons.Count <= MaxPage;
    }

    public void CheckAndAdjustMaxPage()
    {
        if(this.MaxPage < this.ActivePage){
            this.MaxPage = this.ActivePage;
        }
    }
    
    // ページ移動
    public void PushBefore() {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        SetBeforeBlock();
    }
    
    private void SetBeforeBlock() {

        if ((this.ShowStartPage - this.pageButtons.Count) < 0) {
            return;
        }
        
        this.ShowStartPage -= this.pageButtons.Count;
        SetPreviousBlock(this.ShowStartPage, this.MaxPage, this.ActivePage);
    }
    
    // ページ移動
    public void PushNext()
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        SetNextBlock();
    }
    
    /// <summary>
    /// Advances only if the next block holds at least one page: ShowStartPage 0 with MaxPage 4
    /// moves to 4, but MaxPage 3 does not.
    /// </summary>
    private void SetNextBlock() {
        if (this.MaxPage < this.ShowStartPage + this.pageButtons.Count) {
            return;
        }
        
        this.ShowStartPage += this.pageButtons.Count;
        SetNextBlock(this.ShowStartPage, this.MaxPage, this.ActivePage);
    }
    
    private void PushPageButton(int index) {
        
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        SetPage(index);
    }
    
    private void SetPage(int index) {
        
        this.ActivePage = this.ShowStartPage + index;
        UpdatePage(this.ShowStartPage, this.MaxPage, this.ActivePage);
        
        if(OnPushPageButton != null) 
        {
            OnPushPageButton(ActivePage);
        }
    }

    /// <summary>
    /// Always moves ActivePage back by one. With ShowStartPage 4 and ActivePage 4, index is -1.
    /// SetPage makes page 3 active and reports it while no slot is highlighted. SetBeforeBlock then
    /// shifts to block 0 and redraws with slot 3 selected.
    /// </summary>
    public void OnSwipePrevious()
    {
        if(ActivePage == 0)
            return;

        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

        int index = this.ActivePage - ShowStartPage - 1;
        this.SetPage(index);
        if(index < 0)
        {
            this.SetBeforeBlock();
        }
    }
    
    /// <summary>
    /// Mirrors OnSwipePrevious. ActivePage 3 with ShowStartPage 0 gives index 4, so page 4 becomes
    /// active and is reported. SetNextBlock then shifts to the block starting at 4 so that page is
    /// visible.
    /// </summary>
    public void OnSwipeNext()
    {
        if(ActivePage == MaxPage)
            return;

        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

        int index = this.ActivePage - ShowStartPage + 1;
        this.SetPage(index);
        if(this.pageButtons.Count <= index)
        {
            this.SetNextBlock();
        }
    }

    /// <summary>
    /// Wraps one slot's button, label and background sprite, found by child name. The click lambda
    /// captures the slot index (0 to 3), not a page number.
    /// </summary>
    private class UIPageButton
    {
        private UIButton button;
        private UILabel pageLabel;
        private UISprite bgSprite;

        public UIPageButton(Art_GameObjectList objList, int index, Action<int> onPush)
        {
            this.button = objList.FindByName("button0").GetComponent<UIButton>();
            this.pageLabel = objList.FindByName("text0").GetComponent<UILabel>();
            this.bgSprite = objList.FindByName("icon0").GetComponent<UISprite>();

            EventDelegate.Add(button.onClick, () =>{
                onPush(index);
            });
        }

        public void SetPageLabel(int page)
        {
            pageLabel.text = page.ToString();
        }
        
        public void SetEnable(bool isEnable)
        {
            button.isEnabled = isEnable;
        }
        
        public void SetSelected(bool isSelected)
        {
            bgSprite.spriteName = isSelected? "btn_page_On" : "btn_page_Off";
        }
    }
}
