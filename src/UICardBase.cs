/*
 * Displays one Card model as an NGUI card: Init fills labels and sprites from the model's
 * description and puts the card in DECK state. Dispatch sets the touch collider, highlight,
 * disable overlay and enemy card face for each State. Show and Hide put the card in a view state,
 * play an animation through Execute and finish in a callback. The callback either sets the final
 * state or returns the card to the deck, or destroys or despawns it. Awake must run before Init,
 * because Dispatch uses the collider and the highlight component that Awake caches.
 */
using System;

using UnityEngine;
using PathologicalGames;

using Ext;
using Devdog.General.UI;

public abstract partial class UICardBase : MonoBehaviour
{
    public enum State : int {
        DISABLED,
        DECK,
        PREVIEW,
        VIEW,
        VIEW_PASIVE,
        VIEW_AUTO,
        SELECT_MULTI,
        SELECT_SIMPLE,
        USE_ACTIVE,
        SELECTED
    };

    /// <summary>
    /// The action name is the first part of every animation name that BuildAnimationName builds.
    /// </summary>
    public enum Action : int {
        Draw,
        Open,
        Close,
        Show,
        Hide,
        Discard,
    }

    /// <summary>
    /// The position is the last part of the animation name.
    /// </summary>
    public enum Position : int {
        Any,
        Left2,
        Right2,
        Left3,
        Right3,

    }
    /// <summary>
    /// The panel depth that initInventory and OnInventoryBind give cards held in the inventory.
    /// </summary>
    private const int DEFAULT_INVENTORY_DEPTH = 2;


    /// <summary>
    /// In OnClick, a selection handler that returns true is cleared, so it runs only once.
    /// </summary>
    public delegate bool CardDelegate(UICardBase card);

    public UILabel        Title;
    public UILabel        Ribbon;
    public UILabel        Subheader;
    public UILabel        Body;
    public UILabel        Footer;
    public UISprite       FooterSeparator;
    public UISprite       Background;
    public UISprite       BackgroundRibbon;
    public UISprite       Reverse;
    public DeactivableParticleSystem   highlite;
    public DeactivableParticleSystem   highliteInventory;
    public UITweenable disableApla;
    protected ColorablePlaygroundPresetLaserC cardHighlite;

    protected Card cardModel;
    protected GameObject goReverse;
    protected GameObject goFront;
    protected BoxCollider touchCollider;
    protected SpringPosition springPosition;
    protected CardViewController controller;

    protected UIDragScrollView cardContents;
    protected UIDragScrollView touchContents;



    // state
    protected UICardBase.State state;
    public CardDelegate        onCardSelected;
    public CardDelegate        onAnimationFinished;

    protected UIPanel panel;

    protected Transform _transform;

    /// <summary>
    /// Set by the Show completion callback and cleared by Hide; KillAction checks it to decide
    /// whether the card must be shown before it is removed.
    /// </summary>
    public bool isVisible {get;private set;}

    /// <summary>
    /// If a "Touch" child exists, it supplies the collider and the drag component; otherwise the
    /// root collider is used and touchContents stays null. Highlite, Background and Reverse must be
    /// assigned, because they are read without null checks.
    /// </summary>
    protected virtual void Awake()
    {
        _transform = transform;
        springPosition = GetComponent<SpringPosition>();

        cardContents = GetComponent<UIDragScrollView>();
        panel = GetComponent<UIPanel>();
        cardHighlite = highlite.GetComponent<ColorablePlaygroundPresetLaserC>();

        Transform touch = transform.FindChild("Touch");

        if(touch)
        {
            touchCollider   = touch.GetComponent<BoxCollider>();
            touchContents = touch.GetComponent<UIDragScrollView>();
        }
        else
            touchCollider   = GetComponent<BoxCollider>();

        goFront = Background.transform.parent.gameObject;
        goReverse = Reverse.gameObject;
    }

    public Card GetModel()
    {
        return cardModel;
    }

    /// <summary>
    /// The model is bound back to this view first. Labels that are not assigned are skipped. The
    /// footer separator is hidden when the footer text is null or empty.
    /// </summary>
    public virtual void Init(Card cardModel)
    {
        this.cardModel = cardModel;
        this.cardModel.Bind(this);

        CardDesctiption description = this.cardModel.description;

        if(Title != null)
        {
            Title.text = DynamicLocalization.Localize(description.title);
        }

        if(Ribbon != null)
        {
            Ribbon.text = DynamicLocalization.Localize(description.ribbon);
        }

        if(Subheader != null)
        {
            Subheader.text = DynamicLocalization.Localize(description.subheader);
        }

        if(Body != null)
        {
            Body.text = DynamicLocalization.Localize(description.body);
        }

        if(Footer != null)
        {
            Footer.text = DynamicLocalization.Localize(description.footer);
        }

        if(FooterSeparator != null)
        {
            FooterSeparator.enabled = !String.IsNullOrEmpty(description.footer);
        }


        Utils.setSprite(BackgroundRibbon, description.flag);
        Utils.setSprite(Background, description.front);
        Utils.setSprite(Reverse, description.back);

        Dispatch(State.DECK);
    }


    /// <summary>
    /// Tooltips are passed to the inventory only while the card sits in the deck; in any other
    /// state they are ignored.
    /// </summary>
    private void OnTooltip(bool show)
    {
        if (state != State.DECK)
            return;
        
        
        HandController.Get.inventory.OnTooltip( this.cardModel, show );
        
    }

    public State GetState()
    {
        return state;
    }
    /// <summary>
    /// selected turns the laser preset on, and a plain highlight turns it off. A card in the DECK
    /// state lights the inventory particles, and any other card lights the main ones. Turning the
    /// highlight off stops both particle systems but leaves the preset as it is.
    /// </summary>
    public void SetHighlite(bool active, bool selected = false)
    {
        if(active)
        {
            if(selected)
            {
                if(cardHighlite != null)
                    cardHighlite.ToggleOn();
            }
            else
            {
                if(cardHighlite != null)
                    cardHighlite.ToggleOff();
            }

            if(state == State.DECK)
            {
                if(highliteInventory != null)
                    highliteInventory.Activate();
            }
            else
                highlite.Activate();
        }
        else
        {
            if(highliteInventory != null)
                highliteInventory.Deactivate();
            highlite.Deactivate();
        }
    }

    /// <summary>
    /// The overlay is expanded only in DISABLED and collapsed in every other state; the method does
    /// nothing when no overlay is assigned.
    /// </summary>
    private void UpdateApla()
    {
        if(disableApla == null)
            return;

        if(state == State.DISABLED)
        {
            disableApla.expand(false);
        }
        else
        {
            disableApla.colapse();
        }
    }
    /// <summary>
    /// NGUITools.SetActive is called only when the active flag actually changes; a null object is
    /// ignored.
    /// </summary>
    private void SetActive(GameObject go, bool isActive)
    {
        if (go!= null && go.activeSelf != isActive)
            NGUITools.SetActive(go, isActive);
    }

    /// <summary>
    /// While an animation plays on an unrevealed enemy, the rotation is reset every frame and the
    /// reverse face is kept showing, so the animation cannot turn the card over.
    /// </summary>
    private void LateUpdate(){
        if(isAnimating && blockAnimationReveale)
        {
            _transform.localRotation = Quaternion.identity;

            /// HACK - fix for card reveale animation bug
            SetActive(goReverse, !isRevealed);
            SetActive(goFront, isRevealed);

            if(Reverse != null)
                Reverse.color = Color.white;
        }
    }


    /// <summary>
    /// Set by Dispatch for enemy cards and read by LateUpdate; OnDespawned resets both flags.
    /// </summary>
    private bool isRevealed = true;
    private bool blockAnimationReveale = false;
    private bool isAnimating;

    /// <summary>
    /// The state before the last Dispatch. It lets enemy face handling skip the step that leaves
    /// PREVIEW.
    /// </summary>
    private State lastState;



    /// <summary>
    /// Changes state only if the card is currently in matchState.
    /// </summary>
    public virtual void Dispatch(State newState, State matchState)
    {
        if(state == matchState)
            Dispatch(newState);
    }
    public virtual void Dispatch(State newState)
    {
        // A card in VIEW ignores a direct request to become DISABLED, and nothing else is updated.
        if(newState == State.DISABLED && state == State.VIEW)
            return;

        // This check runs after the VIEW guard, so a VIEW card can still end up DISABLED when it
        // is converted here.
        if(newState == State.SELECT_MULTI && cardModel.triggerable && !cardModel.IsActive && cardModel.isYarpenTeam())
        {
            newState = State.DISABLED;
        }
        lastState = state;
        state = newState;
        // Any pending auto-hide is cancelled, so only a new VIEW_AUTO state starts it again.
        CancelInvoke("HideCardView");

        switch (state)
        {
            case State.USE_ACTIVE:

                // A quest can be clicked only when it is both active and completed. The highlight
                // also covers quests whose side quest is active, even when they cannot be clicked.
                touchCollider.enabled = cardModel.IsActive && (!cardModel.isQuest() || (cardModel as Quest).IsCompleted);
                if(cardModel.IsActive || ( cardModel.isQuest() && (cardModel as Quest).IsSideQuestActive))
                {
                    SetHighlite(true);
                }

                break;
            case State.SELECT_SIMPLE:

                touchCollider.enabled = true;
                SetHighlite(true);
                break;
            case State.SELECT_MULTI:

                touchCollider.enabled = true;
                // The collider was just enabled, so the highlight is always on here.
                SetHighlite(touchCollider.enabled);
                break;
            case State.SELECTED:

                touchCollider.enabled = true;
                SetHighlite(true, true);
                break;
            case State.DISABLED:
            case State.PREVIEW:
            case State.VIEW:

                touchCollider.enabled = false;
                SetHighlite(false);
                break;
            case State.VIEW_PASIVE:

                touchCollider.enabled = false;
                SetHighlite( cardModel.isQuest() &&  (cardModel as Quest).IsSupportQuestActive );
                break;
            case State.VIEW_AUTO:

                touchCollider.enabled = false;
                SetHighlite(false);
                // HideCardView is called by name after the controller's delay, unless a later
                // Dispatch cancels it.
                Invoke("HideCardView", CardViewController.autoHideDelay);

                break;
            case State.DECK:

                // Quests in the deck cannot be clicked. Only active cards that can be clicked are
                // highlighted.
                touchCollider.enabled = !cardModel.isQuest();
                SetHighlite(touchCollider.enabled && cardModel.IsActive);
                break;
        }

        UpdateApla();

        // Each Dispatch resets the reveal flags; only the enemy branch below can change them
        // again.
        isRevealed = true;
        blockAnimationReveale = false;

        // Example: an unrevealed enemy that goes from DECK to VIEW shows its reverse and sets the
        // block flag for LateUpdate. If either the old or the new state is PREVIEW, the front is
        // kept.
        if(cardModel.isEnemy() && state != State.PREVIEW &&  lastState != State.PREVIEW)
        {
            isRevealed = (cardModel as Enemy).isRevealed;

            if(!isRevealed)
                blockAnimationReveale = true;



            SetActive(Reverse.gameObject, !isRevealed);
            SetActive(Background.transform.parent.gameObject, isRevealed);
        }
    }

    /// <summary>
    /// Returns true only for an inventory card that is not a quest, is not on Yarpen's team, is
    /// bound to a deck, and whose id equals the id of the deck's bottom card.
    /// </summary>
    private bool isInventoryFrontCard()
    {

        bool isFrontCard = false;
        string frontCardId = String.Empty;

        if ( cardModel.IsInventory && !GetModel().isQuest() && !GetModel().isYarpenTeam() && cardModel.isDeckBinded())
        {
            Card frontCard = cardModel.parentDeck.GetBottom();
            if(frontCard != null)
                frontCardId = frontCard.id;
            else
                Debug.LogError(String.Format("Inventory card ({0}) is binded to deck ({1}), but cannot be find", cardModel.id, cardModel.parentDeck.getView().name));
            
            // With no bottom card frontCardId stays empty, so the card is not treated as the front
            // card.
            isFrontCard = frontCardId == cardModel.id;
        }


        // The inventory binding flag is cleared on every call, whatever the result.
        cardModel.IsBindToInventory = false;

        return isFrontCard;
    }


    /// <summary>
    /// The card is interactive when the hand controller is interactive. It is also interactive when
    /// the current character is interactive and owns the deck view holding this card; this check
    /// needs parentDeck to be non-null.
    /// </summary>
    public bool isInteractiveMode()
    {
        return HandController.Get.isInteractiveMode() || ( GameStateController.Get.currentCharacter.isInteractiveMode() && GetModel().parentDeck.getView().owner == GameStateController.Get.currentCharacter );
    }

    /// <summary>
    /// The parameter state hides the field of the same name. The card plays the animation in VIEW
    /// (or PREVIEW) and switches to the requested state only in the callback. onComplet is called
    /// without a null check.
    /// </summary>
    public void Show(Action action, int deckSize, int index, Position position, State state, System.Action onComplet)
    {

        // In a non-interactive mode, every requested state except VIEW_AUTO becomes VIEW_PASIVE.
        if(!isInteractiveMode() && state != UICardBase.State.VIEW_AUTO)
            state = State.VIEW_PASIVE;

        Dispatch(state != UICardBase.State.PREVIEW ? State.VIEW : State.PREVIEW);

        UtilsSingleton.Log(new object[] {String.Format("[{0}] {1}", GetModel().id, DynamicLocalization.Localize( GetModel().description.title))});


        if (action == Action.Show || action == Action.Discard)
        {
            CardViewController.Get.BindCard(this);
        }
        Execute(action, deckSize, index, position, () => {
            Dispatch(state);


            CardViewController.Get.BindCard(this);
            isVisible = true;
            if (onShow != null) onShow();
            onComplet();
        });
    }
    /// <summary>
    /// An action waiting to be used by the next Hide, where it replaces the action passed in.
    /// </summary>
    private Action? killAction;
    /// <summary>
    /// A card that is not visible is first shown through the controller (except in remote mode),
    /// with a one-time onShow that clears itself and calls this method again. A card the controller
    /// holds records the action and is hidden through its inventory pile, its quest or the
    /// controller. Any other card is hidden directly.
    /// </summary>
    public void KillAction(Action action)
    {
        if(!isVisible && !GameStateController.Get.currentCharacter.isRemoteMode())
        {
            CardViewController.Get.onShow = ()=> {
                CardViewController.Get.onShow = null;
                KillAction(action);
            };
            CardViewController.Get.Show(GetModel(), Action.Show, Position.Any, State.VIEW, Card.Type.Unknown, false);
        }
        else if(CardViewController.Get.Contains(this))
        {
            killAction = action;
            if(cardModel.IsInventory)
            {


                if(cardModel.isQuest())
                    HandController.Get.inventory.Quest.OnHideQuest();
                else
                    HandController.Get.inventory.GetPile(cardModel.type).OnHideInventory();
            }
            else
                CardViewController.Get.Hide();
        }
        else
            Hide(action, CardViewController.Get.Hide);

    }
    /// <summary>
    /// The order matters: Close becomes Hide for cards outside the inventory, then a pending
    /// killAction overrides either one. A Close that comes from killAction is therefore kept. After
    /// the animation, the front inventory card goes back to DECK, and every other card is
    /// destroyed.
    /// </summary>
    public void Hide(Action action = Action.Hide, System.Action onComplet = null)
    {

        Dispatch(State.VIEW);
        isVisible = false;

        if (action == Action.Close && !GetModel().IsInventory)
            action = Action.Hide;
        if(killAction != null)
        {
            action = (Action)killAction;
            killAction = null;
        }

        if(action == Action.Close)
        {
            ReparentDeck();
        }


        Execute(action, Position.Any, () => {
            if (isInventoryFrontCard())
            {
                Dispatch(State.DECK);
            }
            else
            {
                Destroy();
            }


            if(onComplet != null)
                onComplet();
        });
    }

    /// <summary>
    /// The name must match the string passed to Invoke and CancelInvoke in Dispatch.
    /// </summary>
    private void HideCardView()
    {
        CancelInvoke("HideCardView");
        CardViewController.Get.Hide();
    }

    /// <summary>
    /// Clicks are ignored in AI mode. The collider is switched off at once, so a second click
    /// cannot reach the card before the next Dispatch.
    /// </summary>
    private void OnClick()
    {
        if ( GameStateController.Get.currentCharacter.isAIMode())
            return;

        touchCollider.enabled = false;

        if (cardModel.IsActive && state == State.USE_ACTIVE)
            OnUseCard();

        if (onCardSelected != null && onCardSelected(this))
        {
            onCardSelected = null;
        }
    }

    /// <summary>
    /// The command is created while the card is still bound, then the card is removed from the
    /// inventory and the view before the command is queued.
    /// </summary>
    protected void OnUseCard()
    {
        Command useCommand = cardModel.createUseCommand(null);


        HandController.Get.inventory.UnBindCard(cardModel);
        CardViewController.Get.RemoveCard(this);

        CommandDispatcher.Get.InsertCommand( useCommand );
    }


    public virtual void MakePixelPerfect()
    {
        if (Title != null)
            Title.MakePixelPerfect();
        if (Ribbon != null)
            Ribbon.MakePixelPerfect();
        if (Subheader != null)
            Subheader.MakePixelPerfect();
        if (Body != null)
            Body.MakePixelPerfect();
        if (Background != null)
            Background.MakePixelPerfect();
        if (Reverse != null)
            Reverse.MakePixelPerfect();
    }

    public float GetWidth()
    {
        return Background.width;
    }

    public void SetDraggablePanel(UIScrollView panel)
    {
        if(cardContents != null)
            cardContents.scrollView = panel;

        if(touchContents != null)
            touchContents.scrollView = panel;
    }

    /// <summary>
    /// The model is unbound first. The card then goes back to the "Cards" pool when pooling is
    /// enabled, or its GameObject is destroyed.
    /// </summary>
    public virtual void Destroy()
    {
        cardModel.Bind(null);
        if(GameStateController.Get.enablePool)
            PoolManager.Pools["Cards"].Despawn(transform);
        else
            GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// All coroutines are stopped so that only the latest animation runs. An inactive card skips
    /// the animation and completes at once.
    /// </summary>
    public void PlayAnimation(string animationName, System.Action onComplet)
    {
        StopAllCoroutines();

        if(NGUITools.GetActive(this))
        {
            isAnimating = true;
            StartCoroutine( animation.PlayWithOptions(animationName, () => { isAnimating = false; if(onComplet != null) onComplet(); }) );
        }
        else
            if(onComplet != null)
                onComplet();
    }

    /// <summary>
    /// The largest deck size used in animation names; subclasses can override it.
    /// </summary>
    public virtual int AnimationDeckSizeClamp
    {
        get{
            return 4;
        }
    }

    /// <summary>
    /// Example: Draw with deckSize 7, index 5 and Left2 becomes "Draw-4-4-Left2". A deckSize of 0
    /// becomes 1.
    /// </summary>
    public string BuildAnimationName(Action action, int deckSize, int index, Position postion)
    {
        deckSize = Mathf.Clamp(deckSize, 1, AnimationDeckSizeClamp);
        index = Mathf.Clamp(index,        1, deckSize);

        return string.Format("{0}-{1}-{2}-{3}", action.ToString(), deckSize, index, postion);
    }

    /// <summary>
    /// Returns a 1-based position. With hide set, it is the position in the controller's hide list,
    /// which gives 0 for a card that is missing. Otherwise the card is matched by model id among
    /// the cards under its parent, and 0 is returned when there is no match.
    /// </summary>
    public int GetIndex(bool hide = false)
    {
        if(hide)
            return CardViewController.Get.cardsToHide.IndexOf(this)+1;


        Transform parentTransform = _transform.parent;
        UICardBase [] cards = parentTransform.GetComponentsInChildren<UICardBase>();

        for (int i = 0, cnt = cards.Length; i < cnt; i++)
        {
            if(cards[i].cardModel.id == cardModel.id)
                return i+1;
        }

        return 0;
    }
    
    /// <summary>
    /// childCount counts every child of the parent, not only cards.
    /// </summary>
    public int GetParentSize(bool hide = false)
    {
        if(hide)
            return CardViewController.Get.cardsToHide.Count;
        
        
        return _transform.parent.childCount;
    }

    public void initInventory()
    {
        _transform.localPosition = Vector3.zero;      
        panel.depth = UICardBase.DEFAULT_INVENTORY_DEPTH;
    }
    public void OnInventoryBind(Vector3 scale)
    {
        _transform.localScale = scale;
        _transform.localPosition = Vector3.zero;      
        panel.depth = UICardBase.DEFAULT_INVENTORY_DEPTH;
        panel.enabled = false;
        panel.enabled = true;
    }

    /// <summary>
    /// Close takes its size and index from the hide list. Cards bound to the inventory, and the
    /// actions Hide, Show and Discard, always use 1 and 1.
    /// </summary>
    public bool Execute(Action action, Position postion, System.Action onComplet)
    {
        int dSize   = GetParentSize(action == Action.Close);
        int idx     = GetIndex(action == Action.Close);

        if(cardModel.IsBindToInventory || action == Action.Hide || action == Action.Show || action == Action.Discard)
        {
            dSize = 1;
            idx = 1;
        }

        return Execute(action, dSize, idx, postion, onComplet);
    }

    /// <summary>
    /// For an animated action, a deckSize of 4 gives depth 6 at index 1 and depth 3 at index 4, so
    /// earlier cards draw on top. An index above the clamp completes at once and returns false
    /// without an animation.
    /// </summary>
    public bool Execute(Action action, int deckSize, int index, Position postion, System.Action onComplet)
    {
        if (onCardAction != null) onCardAction(action);
        if(action == Action.Hide || action == Action.Show || action == Action.Discard)
        {
            deckSize = 1;
            index = 1;
        }

        bool isAnimable = action != Action.Hide && action != Action.Close && action != Action.Discard;
        if(isAnimable)
        {
            panel.depth = 3 + (deckSize-index);
        }
        
        if(index > AnimationDeckSizeClamp)
        {
            onComplet();
            return false;
        }

        PlayAnimation(BuildAnimationName(action, deckSize, index, postion), onComplet);
        return true;
    }

    /// <summary>
    /// Puts the flags, colours, transform and highlight back to their first values, so a pooled
    /// card starts clean when it is reused.
    /// </summary>
    private void OnDespawned()
    {
        if(panel != null)
            panel.alpha = 1.0f;

        isRevealed = true;
        blockAnimationReveale = false;
        lastState = State.DECK;


        Background.color = Color.white;

        _transform.position = Vector3.zero;
        _transform.rotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
        SetHighlite(false);
    }

    /// <summary>
    /// Only a card bound to a deck is given back to that deck's view.
    /// </summary>
    private void ReparentDeck()
    {
        if(cardModel.isDeckBinded())
            cardModel.parentDeck.getView().BindCard(this);
    }
}
