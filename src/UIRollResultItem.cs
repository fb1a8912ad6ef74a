/*
 * Shows one rolled dice side in the result panel and runs a small state machine that decides
 * whether it can be dragged, selected, confirmed, marked used or marked for reroll. Each state's
 * Enter sets the touch collider, drag component, overlay sprite, highlight and the panel's
 * selection info together, so the item's look and input change as one set. UIRollResultPanel calls
 * Init, then moves the item through setSelectable, Place, Use and Disable. The item reports
 * placement or use back through onPlacedOrUsed. Clicks go to the current state, and only the
 * selectable state acts on them.
 */
using UnityEngine;

public class UIRollResultItem : MonoBehaviour
{

    /// <summary>
    /// Shared template sides with no dice mode; the Is* checks below match a side against them with
    /// matchWith(ds, true).
    /// </summary>
    public static DodgeDiceSide dodge = new DodgeDiceSide(DiceController.Mode.NONE);
    public static ShieldDiceSide shild = new ShieldDiceSide(DiceController.Mode.NONE);
    public static SwordDiceSide sword = new SwordDiceSide(DiceController.Mode.NONE);
    public static SpecialDiceSide magic = new SpecialDiceSide(DiceController.Mode.NONE);


    protected UIRollResultPanel resultPanel;
    protected BoxCollider touchCollider;
    protected UIDragDropItem dragItem;
    protected ColorablePlaygroundPresetLaserC cardHighlite;

    public DeactivableParticleSystem highlite;
    public UISprite background;
    public UISprite used;

    /// <summary>
    /// Set by the panel to its OnPlacedOrUsed; invoked after Place, Use and a confirmed selection.
    /// </summary>
    public System.Action<UIRollResultItem> onPlacedOrUsed;

    /// <summary>
    /// Set once the die is confirmed for reroll; the panel's validateRerollStatus leaves such items
    /// in their current state.
    /// </summary>
    public bool isSelecterdToReroll;

    // STATES
    private SelectableState selectableState;
    private IdleState idleState;
    private DragableState dragableState;
    private UsedState usedState;
    private ReRollState reRollState;
    private State currentState;

    // -----------------
    public GenericDiceSide ds { get; private set; }
    /// <summary>
    /// Only dragable and selectable items count as available, which is what the panel's Find and
    /// FindAll filter on by default.
    /// </summary>
    public bool available { get { return currentState == dragableState || currentState == selectableState; } }

    private void Awake()
    {
        cardHighlite = highlite.GetComponent<ColorablePlaygroundPresetLaserC>();
        touchCollider = GetComponent<BoxCollider>();
        dragItem = GetComponent<UIDragDropItem>();

        // States are built once and reused, so SetState's identity check can skip re-entering the
        // same state; SelectableState gets OnSelectItem as its click handler.
        selectableState = new SelectableState(this, OnSelectItem);
        idleState = new IdleState(this);
        dragableState = new DragableState(this);
        usedState = new UsedState(this);
        reRollState = new ReRollState(this);
    }

    public bool isBattle { get { return resultPanel.isBattle; } }

    public void Init(GenericDiceSide ds, UIRollResultPanel resultPanel)
    {
        this.resultPanel = resultPanel;
        this.ds = ds;
        // The sprite name is DiceResult followed by the side's text form, so each side's ToString
        // must name a sprite.
        background.spriteName = string.Format("DiceResult{0}", ds.ToString());
        initColor(ds);
        initState(ds);
    }

    private void initColor(GenericDiceSide ds)
    {
        Color color = Color.white;
        // Sides tied to a character take that character's color; sides with no character stay
        // white.
        if (ds.characterType != Character.Type.NONE)
        {
            color = GameStateController.Get.GetCharacterByType(ds.characterType).color;
        }

        background.color = color;
    }


    /// <summary>
    /// Registers the die with the panel's reroll mask before switching to the reroll overlay;
    /// onPlacedOrUsed fires only when brotcastPlace is true.
    /// </summary>
    private void SelectForReRoll(bool brotcastPlace = false)
    {
        resultPanel.AddDiceToReRoll(this);
        isSelecterdToReroll = true;
        SetState(reRollState);
        if (brotcastPlace && onPlacedOrUsed != null)
        {
            onPlacedOrUsed(this);
        }
    }

    /// <summary>
    /// Handles a click in the selectable state. In reroll mode the panel first refreshes which dice
    /// are still selectable. A new SelectedState is created each time, so it never equals the
    /// current state and is always entered, showing confirm or cancel info keyed to the mode.
    /// </summary>
    private void OnSelectItem()
    {
        if (resultPanel.isReRoll)
        {
            resultPanel.validateRerollStatus();
        }
        SetState(
            new SelectedState(
                this,
                resultPanel.isReRoll ? "MsgRollResultInfoReroll" : "MsgRollResultInfoDodge",
                () =>
                {
                    if (resultPanel.isReRoll)
                    {
                        // Passes false so the callback below fires exactly once for a reroll
                        // confirm.
                        SelectForReRoll(false);
                    }
                    else
                    {
                        SetState(usedState);
                    }
                    if (onPlacedOrUsed != null)
                    {
                        onPlacedOrUsed(this);
                    }
                },
                () =>
                {
                    // Cancel returns to selectable, which hides the info box again.
                    SetState(selectableState);
                })
            );
    }

    private void initState(GenericDiceSide ds)
    {
        // A side is shown as used only if the panel recorded this same instance (compared by
        // reference) and the panel is not rerolling.
        if (resultPanel.used.Find(side => side == ds) != null &&
            !resultPanel.isReRoll
            )
        {
            SetState(usedState);
        }
        else {
            // && binds tighter than ||: in reroll mode every die starts selectable, in battle only
            // dodge dice do, and all others start dragable. Example: battle, not reroll, a sword
            // side gives false, so the item becomes dragable.
            setSelectable(isBattle && IsDodge(ds) || resultPanel.isReRoll);
        }
    }

    public void setSelectable(bool value)
    {
        if (value)
        {
            SetState(selectableState);
        }
        else
        {
            SetState(dragableState);
        }
    }


    public bool IsDodge(GenericDiceSide ds)
    {
        return dodge.matchWith(ds, true);
    }

    public bool IsSword(GenericDiceSide ds)
    {
        return sword.matchWith(ds, true);
    }

    public bool IsShield(GenericDiceSide ds)
    {
        return shild.matchWith(ds, true);
    }

    public bool IsMagic(GenericDiceSide ds)
    {
        return magic.matchWith(ds, true);
    }


    /// <summary>
    /// Active and selected turns the card laser on, active alone turns it off, and in both cases
    /// the particle highlight runs; inactive only stops the particles.
    /// </summary>
    protected void SetHighlite(bool active, bool selected = false)
    {
        if (active)
        {
            if (selected)
            {
                cardHighlite.ToggleOn();
            }
            else
            {
                cardHighlite.ToggleOff();
            }
            highlite.Activate();
        }
        else
        {
            highlite.Deactivate();
        }
    }


    /// <summary>
    /// Exit of the old state runs before Enter of the new one; reassigning the current state does
    /// nothing.
    /// </summary>
    private void SetState(State newState)
    {
        if (currentState == newState)
        {
            return;
        }
        if (currentState != null) { currentState.Exit(); }
        currentState = newState;
        newState.Enter();
    }

    /// <summary>
    /// Forwards a click to the current state; nothing happens before Init has set a state.
    /// </summary>
    private void OnSelect()
    {
        if (currentState != null) { currentState.Click(); }
    }


    /// <summary>
    /// Place moves the die to idle (no input) and reports it; Disable does the same without
    /// reporting; Use marks it used and reports it.
    /// </summary>
    public void Place()
    {
        SetState(idleState);
        if (onPlacedOrUsed != null)
        {
            onPlacedOrUsed(this);
        }
    }

    public void Disable() {
        SetState(idleState);
    }

    public void Use() {
        SetState(usedState);
        if (onPlacedOrUsed != null)
        {
            onPlacedOrUsed(this);
        }
    }

    public bool isUsed() {
        return currentState == usedState;
    }


    /// <summary>
    /// Base for the item's states. Enter and Exit toggle inProgress around the hooks, and Click
    /// runs onClick only while the state is current.
    /// </summary>
    private abstract class State
    {
        public bool inProgress { get; protected set; }
        protected System.Action onClick;

        protected UIRollResultItem parent;
        protected State(UIRollResultItem parent, System.Action onClick = null)
        {
            this.onClick = onClick;
            this.parent = parent;
        }

        protected void SetActive(MonoBehaviour target, bool state)
        {
            if (target != null)
            {
                NGUITools.SetActive(target.gameObject, state);
            }
        }

        /// <summary>
        /// Enter expands the target and exit collapses it; null targets are ignored, as in the
        /// other helpers.
        /// </summary>
        protected void Execute(UITweenable target, bool isEnter)
        {
            if (target != null)
            {
                if (isEnter)
                {
                    target.expand(false);
                }
                else
                {
                    target.colapse();
                }
            }
        }

        protected void Execute(UIAnimatedToogle target, bool isEnter)
        {
            if (target != null)
            {
                if (isEnter)
                {
                    target.expand(false);
                }
                else
                {
                    target.colapse(false);
                }
            }
        }

        protected void Execute(DeactivableParticleSystem target, bool isEnter)
        {
            if (target != null)
            {
                if (isEnter)
                {
                    target.Activate();
                }
                else
                {
                    target.Deactivate();
                }
            }
        }

        protected void PlaySound(string sfxName) {
            if (!string.IsNullOrEmpty(sfxName))
            {
                MasterAudio.PlaySound(sfxName);
            }
        }

        public void Enter()
        {
            inProgress = true;
            OnEnter();
        }

        public void Exit()
        {
            inProgress = false;
            OnExit();
        }

        protected virtual void OnEnter() { }
        protected virtual void OnExit() { }

        public virtual void Click()
        {
            if (inProgress && onClick != null)
            {
                onClick();
            }
        }
    }

    private class DragableState : State
    {
        public DragableState(UIRollResultItem parent)
            : base(parent, null) { }

        protected override void OnEnter()
        {
            // Collider and drag on, overlay hidden, no highlight: the die can be dragged, and
            // clicks do nothing because this state has no click handler.
            parent.touchCollider.enabled = true;
            parent.dragItem.enabled = true;
            SetActive(parent.used, false);
            parent.SetHighlite(false, false);
            parent.resultPanel.HideSelectionInfo();
        }
    }

    private class UsedState : State
    {
        public UsedState(UIRollResultItem parent)
            : base(parent, null) { }

        protected override void OnEnter()
        {
            // Input off and the used overlay shown; ReRollState reuses the same overlay widget
            // with a different sprite.
            parent.touchCollider.enabled = false;
            parent.dragItem.enabled = false;
            parent.used.spriteName = "DiceResultUsedDice";
            SetActive(parent.used, true);
            parent.SetHighlite(false, false);
            parent.resultPanel.HideSelectionInfo();
        }
    }

    private class ReRollState : State
    {
        public ReRollState(UIRollResultItem parent)
            : base(parent, null) { }

        protected override void OnEnter()
        {
            // Like UsedState, but the overlay shows the reroll sprite.
            parent.touchCollider.enabled = false;
            parent.dragItem.enabled = false;
            parent.used.spriteName = "DiceResultRerollDice";
            SetActive(parent.used, true);
            parent.SetHighlite(false, false);
            parent.resultPanel.HideSelectionInfo();

        }
    }

    private class IdleState : State
    {
        public IdleState(UIRollResultItem parent)
            : base(parent, null) { }

        protected override void OnEnter()
        {
            // All input off and no overlay; Place and Disable use this state.
            parent.touchCollider.enabled = false;
            parent.dragItem.enabled = false;
            SetActive(parent.used, false);
            parent.SetHighlite(false, false);
            parent.resultPanel.HideSelectionInfo();
        }
    }

    private class SelectableState : State
    {
        public SelectableState(UIRollResultItem parent, System.Action onClick)
            : base(parent, onClick) { }

        protected override void OnEnter()
        {
            // Collider stays on for clicks but drag is off, with the unselected highlight, so a
            // click runs OnSelectItem.
            parent.touchCollider.enabled = true;
            parent.dragItem.enabled = false;
            SetActive(parent.used, false);
            parent.SetHighlite(true, false);
            parent.resultPanel.HideSelectionInfo();
        }
    }

    private class SelectedState : State
    {
        string info;
        System.Action onConfirm;
        System.Action onCancel;
        public SelectedState(UIRollResultItem parent, string info, System.Action onConfirm, System.Action onCancel)
            : base(parent, null)
        {
            this.info = info;
            this.onCancel = onCancel;
            this.onConfirm = onConfirm;
        }

        /// <summary>
        /// Input is off while the panel's selection info is open; its confirm and cancel actions
        /// move the item out of this state.
        /// </summary>
        protected override void OnEnter()
        {
            parent.touchCollider.enabled = false;
            parent.dragItem.enabled = false;
            SetActive(parent.used, false);
            parent.SetHighlite(true, true);
            parent.resultPanel.ShowSelectionInfo(parent.transform, info, onConfirm, onCancel);
        }
    }
}
