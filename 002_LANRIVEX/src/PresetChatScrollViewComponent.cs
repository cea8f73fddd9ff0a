/*
 * Tracks which preset page is shown and keeps the page toggles and centering in step. A
 * UICenterOnChild added in Awake centers pages, and when a different page is dragged into the
 * center its callback calls SetPage. SetPage moves the toggle highlight from the old page to the
 * new one, plays a sound, and centers the page whose PageIndex matches. Pages and toggles are
 * supplied by the owning component after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PresetChatScrollViewComponent : MonoBehaviour
{
    private const string activePageIndexSpriteName = "spr_pages_current";
    private const string notActivePageIndexSpriteName = "spr_pages_bg";

    public List<PresetChatPageComponent> Pages = new List<PresetChatPageComponent>();
    [SerializeField] GameObject _leftArrow = null;
    [SerializeField] GameObject _rightArrow = null;

    private int currentPageIndex = 0;

    GameObject LeftArrow
    {
        get
        {
            if (_leftArrow == null)
            {
                _leftArrow = transform.parent.FindChild("Spr_swipeLeft").gameObject;
            }
            return _leftArrow;
        }
    }

    GameObject RightArrow
    {
        get
        {
            if (_rightArrow == null)
            {
                _rightArrow = transform.parent.FindChild("Spr_swipeRight").gameObject;
            }
            return _rightArrow;
        }
    }

    private Dictionary<int, UIToggle> m_Toggles = new Dictionary<int, UIToggle>();

    private PresetChatPageComponent CurrentPage
    {
        get
        {
            if (currentPageIndex >= Pages.Count) { currentPageIndex = 0; }
            else if (currentPageIndex < 0) { currentPageIndex = Pages.Count - 1; }
            return Pages.FirstOrDefault(item => item.PageIndex == currentPageIndex);
        }
    }

    private UICenterOnChild center;

    void Awake()
    {
        if (center == null) { center = gameObject.AddComponent<UICenterOnChild>(); }
        center.onCenter = OnDragPresetPages;
    }

    void OnDragPresetPages(GameObject obj)
    {
        var pagecomponent = obj.GetComponent<PresetChatPageComponent>();
        if (pagecomponent != null)
        {
            // Comparing with currentPageIndex first means a centering callback for the page
            // already selected does nothing.
            if (currentPageIndex != pagecomponent.PageIndex)
            {
                SetPage(pagecomponent.PageIndex);
            }
        }
    }

    public void SetToggle(int page, UIToggle toggle)
    {
        // The first toggle registered for a page is kept; later ones for the same page are
        // ignored.
        if (m_Toggles.ContainsKey(page)) { return; }
        m_Toggles.Add(page, toggle);
    }

    public void SetPage(int page)
    {
        // Asking for the current page returns without a sound or a toggle change.
        if (page == currentPageIndex) { return; }

        G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);

        if (m_Toggles.ContainsKey(currentPageIndex)) { m_Toggles[currentPageIndex].Set(false, isTween: true); }

        // The stored index is clamped to the page range; for example, with four pages, a request
        // for 7 stores 3 and a request for -1 stores 0.
        if (page >= Pages.Count) { currentPageIndex = Pages.Count - 1; }
        else if (page < 0) { currentPageIndex = 0; }
        else { currentPageIndex = page; }

        if (m_Toggles.ContainsKey(page)) { m_Toggles[page].Set(true, isTween: true); }

        var target = Pages.FirstOrDefault(item => item.PageIndex == page);
        center.CenterOn(target.transform);
    }
}
