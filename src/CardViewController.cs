/*
 * Shows a set of cards in a horizontal scroll-view overlay and hides them again, as a single
 * instance. The Show overloads add card views to cards, either from a deck's children or by
 * instantiating Card models, and then start a coroutine. At the end of the frame that coroutine
 * collapses the dice result panel, filters by type, resets the panel, animates each card in and
 * disables the hand. Hide animates the cards out and, after the last callback, re-expands the dice
 * panel, re-enables the hand and fires onHide. onShow and onHide are cleared once they are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardViewController : MonoBehaviour
{
    public static readonly float autoHideDelay = 2f;

    private static CardViewController instance;

    public static CardViewController Get
    {
        get
        {
            return instance;
        }
    }

    public System.Action onHide;
    public System.Action onShow;

    public GameObject dragCollider;
    public Transform viewItems;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    private UIScrollView scrollView;
    private List<UICardBase> cards;
    private Vector4 clipRegion;
    /// <summary>
    /// Copy of the cards being hidden; its identity tells a hide callback whether a later Hide has
    /// replaced it.
    /// </summary>
    public List<UICardBase> cardsToHide;
    public bool isVisible { get; private set; }

    void Start()
    {
        scrollView = viewItems.parent.GetComponent<UIScrollView>();
        cards = new List<UICardBase>();
        clipRegion = scrollView.panel.finalClipRegion;

        // The clip width is replaced with the screen width, and every Show restores the panel to
        // this region.
        clipRegion.z = GetWindowSize().x;
    }

    public void Show(UIDeck deck, UICardBase.Action action = UICardBase.Action.Draw, UICardBase.Position position = UICardBase.Position.Any, UICardBase.State state = UICardBase.State.VIEW, Card.Type filter = Card.Type.NONE, bool reversFilter = false)
    {
        foreach (Transform item in deck.items)
        {
            // Cards are added to the list rather than replacing it, so calls made before a Hide
            // accumulate.
            cards.Add(item.GetComponent<UICardBase>());
        }
        StartCoroutine(Show(action, position, state, filter, reversFilter));
    }
    public void Show(Card card, UICardBase.Action action = UICardBase.Action.Draw, UICardBase.Position position = UICardBase.Position.Any, UICardBase.State state = UICardBase.State.VIEW, Card.Type filter = Card.Type.NONE, bool reversFilter = false)
    {
        UICardBase cardView = card.Instatiate();
        // Each new view takes this object's layer.
        cardView.gameObject.layer = gameObject.layer;
        cards.Add(cardView);
        StartCoroutine(Show(action, position, state, filter, reversFilter));
    }
    public void Show(List<Card> cardsToShow, UICardBase.Action action = UICardBase.Action.Draw, UICardBase.Position position = UICardBase.Position.Any, UICardBase.State state = UICardBase.State.VIEW, Card.Type filter = Card.Type.NONE, bool reversFilter = false)
    {
        foreach (var item in cardsToShow)
        {
            cards.Add(item.Instatiate());
        }
        StartCoroutine(Show(action, position, state, filter, reversFilter));
    }

    private Vector2 GetWindowSize()
    {
        return NGUITools.screenSize;
    }

    private IEnumerator Show(UICardBase.Action action = UICardBase.Action.Draw, UICardBase.Position position = UICardBase.Position.Any, UICardBase.State state = UICardBase.State.VIEW, Card.Type filter = Card.Type.NONE, bool reversFilter = false)
    {
        yield return new WaitForEndOfFrame();

        //Block roll dice controller in case of early laucth;
        if (RollDiceController.Get.isOpen)
        {
            RollDiceController.Get.rollResultPanel.colapse(false);
        }

        isVisible = true;
        if (filter != Card.Type.NONE)
        {
            if (reversFilter)
            {
                // Type is tested bitwise against every bit of filter. With filter A|B, a card of
                // type A alone gives (A & (A|B)) = A, which is not A|B: the normal mode removes
                // that card, and the reversed mode keeps it.
                cards.RemoveAll((UICardBase item) => (item.GetModel().type & filter) == filter);
            }
            else
            {
                cards.RemoveAll((UICardBase item) => !((item.GetModel().type & filter) == filter));
            }
           
        }

        scrollView.panel.SetRect(clipRegion.x, clipRegion.y, clipRegion.z, clipRegion.w);
        scrollView.panel.clipOffset = Vector2.zero;

        // clipOffset is zeroed and the content is shifted back by the clip x, so scrolling starts
        // from the origin.
        scrollView.transform.localPosition = new Vector3(-clipRegion.x, 0, 0);

        int cnt = cards.Count;
        int showCnt = cnt;
        bool areCardsToShow = cnt > 0;
        if (areCardsToShow)
        {
            NGUITools.SetActive(dragCollider, true);
            for (int i = 0; i < cnt; i++)
            {
                // Each card receives the total and its 1-based index. showCnt reaches zero only on
                // the last card's callback, which fixes positions, runs onShow once and then sends
                // a press and release to the scroll view.
                cards[i].Show(action, cnt, i + 1, position, state, () => { if (--showCnt == 0) { FixCardPostion(); if (onShow != null) { onShow(); } onShow = null; scrollView.Press(true); scrollView.Press(false); } });
            }          
        }

        // The hand is disabled while cards are shown. With no cards it stays enabled, and onShow
        // neither runs nor is cleared.
        HandController.Get.SetEnabled(!areCardsToShow, this);
    }

    private void FixCardPostion()
    {
        if (cards.Count == 0) return;

        UICardBase card = cards[0];

        // Cards past AnimationDeckSizeClamp are placed on a straight line that continues the
        // spacing of the first two. With a clamp of 5, card 0 at x 0 and card 1 at x 200, card 7
        // lands at x 1400.
        if (cards.Count>card.AnimationDeckSizeClamp)
        {
            Vector3 begPostion = card.transform.localPosition;
            Vector3 cardPadding = cards[1].transform.localPosition - begPostion;

            for (int i = card.AnimationDeckSizeClamp;  i< cards.Count; ++i)
            {
                Vector3 newPosition = begPostion + i * cardPadding;
                cards[i].transform.localPosition = newPosition;
            }
        }
    }

    public void Hide()
    {
        Hide(UICardBase.Action.Hide);
    }
    public void Hide(UICardBase.Action action)
    {
        // A repeated Hide is ignored, so onHide cannot fire twice for one Show.
        if (!isVisible) { return; }

        isVisible = false;

        NGUITools.SetActive(dragCollider, false);

        // The copy lets cards take new views from a later Show while these hide animations are
        // still running.
        cardsToHide = new List<UICardBase>(cards);
        List<UICardBase> hiding = cardsToHide;
        cards.Clear();

        int cnt = cardsToHide.Count;
        int hideCnt = cnt;

        bool areCardsToHide = cnt > 0;

        if (areCardsToHide)
        {
            // Hides in reverse order; onViewHideComplet runs only after the last callback, or at
            // once if empty, and not when a later Show or Hide has taken the view meanwhile.
            for (int i = (cnt - 1); i >= 0; i--)
            {
                cardsToHide[i].Hide(action, () => { if (--hideCnt == 0 && !isVisible && hiding == cardsToHide) { onViewHideComplet(); } });
            }
        }
        else { onViewHideComplet(); }
    }

    private void onViewHideComplet()
    {
        //Block roll dice controller in case of early laucth;
        if (RollDiceController.Get.isOpen)
        {
            RollDiceController.Get.rollResultPanel.expand(false);
        }

        // Undoes the hand lock set by the Show coroutine.
        HandController.Get.SetEnabled(true, this);
        TriggerOnHide();

        cardsToHide.Clear();
    }

    public void TriggerOnHide()
    {
        if (onHide != null)
        {
            onHide();
        }
        // Cleared after the call so each handler runs only once; because this method is public, it
        // can also fire before the hide finishes.
        onHide = null;
    }

    public void BindCard(UICardBase card)
    {
        Transform t = card.transform;
        // Reparents the card under viewItems and gives it the scroll view as its draggable panel.
        t.parent = viewItems;
        card.SetDraggablePanel(scrollView);
    }
    public void RemoveCard(UICardBase card)
    {
        // Only drops the card from the list; its game object is left as it is.
        cards.Remove(card);
    }
    public bool Contains(UICardBase card)
    {
        return cards.IndexOf(card) >= 0;
    }

    public void DisableCards() //ForTutorials
    {
        foreach (var item in cards)
        {
            item.Dispatch(UICardBase.State.VIEW);
        }
    }

    public void CardDispatch(UICardBase.State setState, UICardBase.State matchState)
    {
        foreach (var item in cards)
        {
            // Forwards both states to every card currently in the list.
            item.Dispatch(setState, matchState);
        }
    }
}
