/*
 * Builds a drop-down list under a parent button. Add instantiates item prefabs into a scroll view
 * and records the widest item. OnClick opens the list only when it is closed, enabled and not
 * empty, then lays the items out below the button and resets the clipping; any other click closes
 * it. Clicking an item stores it in the static current field, updates the label, calls onSelect
 * and closes the list. Because current is static, value reflects the last item chosen in any list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonScrollList : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and null until some item has been chosen, so reading value before
    /// that fails.
    /// </summary>
    public static ScrollDropDownItem current;

    public GameObject itemPrefab;
    /// <summary>
    /// Number of units each item overlaps the one above it.
    /// </summary>
    public int overlay = 1;
    public int itemHeight = 50;
    public int margin = 200;
    public UIWidget parentButton;
    public UIScrollView scrollView;
    public UIScrollBar scrollBar;
    public System.Action onSelect;
    public List<ScrollDropDownItem> mButtonList;
    public UILabel label;
    bool isOpen = false;
    /// <summary>
    /// Width of the widest item sprite; it sets both the clip width and the width of every item.
    /// </summary>
    int longestDropDownItem  = 0;

    void Start()
    {
        SetVisable(false);
    }

    void ResetScrollView()
    {
        Vector4 clipping = scrollView.panel.baseClipRegion;
        // z of the clip region is its width, narrowed or widened to the widest item.
        clipping.z = longestDropDownItem;
        scrollView.panel.baseClipRegion = clipping;
        scrollView.ResetPosition();
        scrollView.panel.clipOffset = Vector2.zero;
        scrollView.transform.localPosition = Vector3.zero;

    }

    void OnItemClick(ScrollDropDownItem item)
    {
        current = item;
        SetLabel(current.labelText);
        if (onSelect != null)
        {
            onSelect();
        }
        SetVisable(false);
    }
    void SetVisable(bool isVisable)
    {
        isOpen = isVisable;
        NGUITools.SetActive(scrollView.gameObject, isOpen);
        NGUITools.SetActive(scrollBar.gameObject, isOpen);
    }

    public UIButton GetParentButon()
    {
        return parentButton.gameObject.GetComponent<UIButton>();
    }

    public void Clear()
    {
        if (mButtonList.Count > 0)
        {
            // Each item's game object is destroyed before the list is emptied; the width is then
            // reset to 0.
            for (int i = 0; i < mButtonList.Count; i++)
            {
                Destroy(mButtonList[i].gameObject);
            }
        }
        mButtonList.Clear();
        longestDropDownItem = 0;
        ResetScrollView();
    }

    public void Add(string label, string value,bool pushFront = false)
    {
        ScrollDropDownItem item = ((GameObject)Instantiate(itemPrefab)).GetComponent<ScrollDropDownItem>();
        item.Init(scrollView.transform, parentButton.width, itemHeight, label, value);
       
        // Read after Init, so it reflects the label just set on the item.
        int itemWidth = item.GetSprite().width;
        if (longestDropDownItem < itemWidth)
        {
            longestDropDownItem = itemWidth;
        }
      

        UIEventListener listener = UIEventListener.Get(item.gameObject);
        listener.onClick = (GameObject go) =>
        {
            // The handler resolves the item from the clicked object, not from the captured
            // variable.
            OnItemClick(go.GetComponent<ScrollDropDownItem>());
        };

        if (pushFront)
        {
            // A front insert takes index 0 and is laid out at the top by Reposition.
            mButtonList.Insert(0, item);
        }
        else
        {
            mButtonList.Add(item);
        }
    }

    public void Add(string label,bool pushFront = false)
    {
        Add(label, label, pushFront);
    }

    void SetLabel(string label)
    {
        this.label.text = label;
    }

    public string value
    {
        get
        {
            return current.value;
        }
        set
        {
            // A value with no match leaves the selection as it was.
            ScrollDropDownItem item = mButtonList.Find(entry => entry.value == value);
            if (item != null)
                OnItemClick(item);
        }
    }

    public void OnClick()
    {
        if (enabled && !isOpen && mButtonList.Count > 0)
        {
            SetVisable(true);
            Reposition();
            ResetScrollView();
        }
        else
        {
            SetVisable(false);
        }
    }

    void FitScrollViewPanel()
    {
        // Example: 10 items of height 50 give 500, under 1536 - 200 = 1336, so the bar is 500
        // tall; 30 items give 1500, which caps at 1336.
        int itemsHeight = mButtonList.Count * itemHeight;
        int panelHeight = 1536;
        scrollBar.GetComponent<UIWidget>().height = Mathf.Min(itemsHeight, panelHeight - margin);
    }

    public void Reposition()
    {
        int scrollViewItemHeight = itemHeight - overlay;
        Vector3 parentPosition = parentButton.gameObject.transform.localPosition;
        for (int i = 0; i < mButtonList.Count; ++i)
        {
            // Integer maths with a parent height of 60, itemHeight 50 and overlay 1: item 0 sits
            // at -30 - 25 = -55, and item 1 at -55 - 49 = -104.
            float ypos = -parentButton.height / 2 - (itemHeight / 2) - (scrollViewItemHeight * i);
            mButtonList[i].transform.position = parentPosition;
            mButtonList[i].transform.localPosition = new Vector3(0, ypos, 0);
            mButtonList[i].GetSprite().SetDimensions(longestDropDownItem, itemHeight);
        }
        FitScrollViewPanel();
    }
}
