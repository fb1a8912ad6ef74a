/*
 * Builds and tracks the row of rolled dice items, and after each change decides whether the player
 * still has a useful move. Init takes a roll and rebuilds the items, splitting sides into
 * elementary ones in battle. Each item's placement or use comes back through OnPlacedOrUsed, which
 * updates the bookkeeping lists and re-evaluates. In normal play unplaced dice are compared
 * against the success panel's open slots to raise onMorePossibilities or onNoMorePossibilities; in
 * reroll mode picks are counted against availableRerollDices and minRerollDices to raise onReRoll.
 * In battle, using a dodge die turns an available sword die into a shield.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRollResultPanel : MonoBehaviour
{
    public UIGrid grid;
    public UILabel header;
    public UILabel headerHint;
    public UILabel headerReroll;
    public UILabel hintDodge;

    public UISelectionInfo resultSelectionInfo;

    public System.Action onNoMorePossibilities;
    public System.Action onMorePossibilities;

    public System.Action onReRoll;

    public GameObject rollResultItemPrefab;

    /// <summary>
    /// Sides actually shown as items, filled by InitItem; currentRollResult is the roll passed to
    /// Init.
    /// </summary>
    public DiceSidesSet rollResult { get; private set; }
    public DiceSidesSet currentRollResult { get; private set; }

    public bool isBattle;
    public bool isReRoll;

    /// <summary>
    /// isOrMoreReRollSelection lets the player pick at least minRerollDices instead of exactly that
    /// many; isSingleReRollSelection is derived in RenderReroll.
    /// </summary>
    public bool isSingleReRollSelection;
    public bool isOrMoreReRollSelection;

    public int availableRerollDices;
    public int minRerollDices;
    public int selectedRerollDices;

    /// <summary>
    /// reRollableDices is the mask of dice types that may be rerolled; diceToReRoll accumulates the
    /// types of the dice picked so far.
    /// </summary>
    public DiceController.Mode reRollableDices = DiceController.Mode.NONE;
    public DiceController.Mode diceToReRoll = DiceController.Mode.NONE;

    private List<UIRollResultItem> items = new List<UIRollResultItem>();
    private List<UIRollResultItem> dodgeItems = new List<UIRollResultItem>();
    /// <summary>
    /// diceNotPlacedOrUsed is recreated by Reset; used is not cleared there, so items rebuilt later
    /// still start in the used state.
    /// </summary>
    private List<GenericDiceSide> diceNotPlacedOrUsed;
    public List<GenericDiceSide> notAssignedToReRoll = new List<GenericDiceSide>();
    public List<GenericDiceSide> used = new List<GenericDiceSide>();

    private void RenderDodge(bool enabled)
    {
        NGUITools.SetActive(hintDodge.gameObject, enabled);
    }

    private void UpdateRerollInfo()
    {
        // With every allowed pick made the header says no more; otherwise it shows the count,
        // wrapped in the MsgOrMore text when more than the minimum is allowed. Example: minimum 2
        // in exact mode puts 2 into MsgChooseDiceToReRoll.
        if (availableRerollDices == selectedRerollDices)
        {
            headerReroll.text = DynamicLocalization.Localize("MsgNoMoreDiceToReRoll");
        }
        else {
            string diceCount = string.Format(isOrMoreReRollSelection ? DynamicLocalization.Localize("MsgOrMore") : "{0}", minRerollDices);
            headerReroll.text = string.Format(DynamicLocalization.Localize("MsgChooseDiceToReRoll"), diceCount);
        }
    }

    public void RenderReroll(bool enabled)
    {
        isReRoll = enabled;
        NGUITools.SetActive(header.gameObject, !enabled);
        NGUITools.SetActive(headerHint.gameObject, !enabled);
        NGUITools.SetActive(headerReroll.gameObject, enabled);
        if (isReRoll)
        {
            // In or-more mode the cap is the number of sides in the roll whose type is not NONE
            // and lies wholly inside reRollableDices; in exact mode it is minRerollDices. Example:
            // exact mode with minimum 1 gives cap 1 and a single selection.
            availableRerollDices = isOrMoreReRollSelection?currentRollResult.diceSet.FindAll(side => { return side.diceType != DiceController.Mode.NONE && (side.diceType & reRollableDices) == side.diceType; }).Count:minRerollDices;
            selectedRerollDices = 0;
            isSingleReRollSelection = minRerollDices == 1 && !isOrMoreReRollSelection;
            UpdateRerollInfo();
            validateRerollStatus();
        }
        else {
            // Leaving reroll mode also clears the or-more flag, so it has to be set again before
            // the next reroll.
            selectedRerollDices = 0;
            isSingleReRollSelection = false;
            isOrMoreReRollSelection = false;
        }
    }

    void OnEnable()
    {
        // Selection info is hidden only when the roll dialog is closed.
        if (RollDiceController.Get.isOpen==false)
        {
            HideSelectionInfo();
        }

        ResetScrollPosition();
    }

    void OnDisable()
    {
        // Items are torn down only when the roll dialog is closed; Reset(false) keeps rollResult.
        if (RollDiceController.Get.isOpen == false)
        {
            Reset(false);
        }
    }

    public void Init(DiceSidesSet rollResult)
    {
        // Reset must run before items are added, since it destroys old items and creates the new
        // rollResult that InitItem fills.
        currentRollResult = rollResult;
        isBattle = RollDiceController.Get.isBattle;
        Reset();
        // Reapplies the current mode to the headers; with no items yet, its reroll validation has
        // nothing to change.
        RenderReroll(isReRoll);
        RenderDodge(false);
        foreach (GenericDiceSide ds in rollResult.diceSet)
        {
            // In battle outside reroll, each side is split into its elementary sides, each with
            // its own item.
            if (isBattle && !isReRoll)
            {
                foreach (GenericDiceSide ds_elementar in ds.getElementar())
                {
                    Add(ds_elementar, false);
                }
            }
            else {
                Add(ds, false);
            }
        }
        // Items are added without evaluation and evaluated once here, after the whole roll is
        // shown.
        evaluateNoMorePossibilities();
        ResetScrollPosition();
    }

    public void Add(GenericDiceSide ds, bool repositionAndEvaluate = true)
    {
        // The prefab is instantiated under the grid and must carry a UIRollResultItem.
        UIRollResultItem item = NGUITools.AddChild(grid.gameObject, rollResultItemPrefab).GetComponent<UIRollResultItem>();
        InitItem(ds, item);
        items.Add(item);
        // Battle dodge dice show the dodge hint and are tracked so validateDodgeStatus can toggle
        // them.
        if (isBattle && item.IsDodge(ds))
        {
            RenderDodge(true);
            dodgeItems.Add(item);
        }
        if (repositionAndEvaluate)
        {
            grid.repositionNow = true;
            evaluateNoMorePossibilities();
        }
    }

    private void validateDodgeStatus()
    {
        // Dodge dice are selectable only while an available sword die exists, since using a dodge
        // converts one sword; otherwise they fall back to dragable.
        bool swordIsaAvailable = Find(UIRollResultItem.sword) != null;
        foreach (var dodgeItem in dodgeItems)
        {
            dodgeItem.setSelectable(swordIsaAvailable);
        }
    }

    public void validateRerollStatus()
    {
        foreach (var item in items)
        {
            // A die becomes selectable when its type shares a flag with reRollableDices, it is not
            // yet picked and picks remain; unpicked dice that fail this go idle, and picked dice
            // keep their reroll state.
            if (item.ds.diceType != DiceController.Mode.NONE &&
                (item.ds.diceType & reRollableDices) != DiceController.Mode.NONE &&
                item.isSelecterdToReroll == false &&
                availableRerollDices > selectedRerollDices
                )
            {
                item.setSelectable(true);
            }
            else if (item.isSelecterdToReroll == false)
            {
                item.Disable();
            }
        }
    }

    public UIRollResultItem Find(GenericDiceSide ds, bool onlyAvaiable = true)
    {
        // Null input gives null; otherwise the first item whose side matches is returned, skipping
        // unavailable ones unless onlyAvaiable is false.
        if (ds == null)
        {
            return null;
        }
        return items.Find(item => { return item.ds.matchWith(ds, true) && (onlyAvaiable == false || item.available) ; });
    }

    public int Count(GenericDiceSide ds, bool onlyAvaialbe = true)
    {
        List<UIRollResultItem> matches = FindAll(ds, onlyAvaialbe);
        // FindAll returns null for a null side, which counts as 0.
        return matches != null ? matches.Count : 0;
    }

    public List<UIRollResultItem> FindAll(GenericDiceSide ds, bool onlyAvaialbe = true)
    {
        if (ds == null) { return null; }
        return items.FindAll(item => { return item.ds.matchWith(ds, true) && (onlyAvaialbe == false || item.available); });
    }

    private void InitItem(GenericDiceSide ds, UIRollResultItem item)
    {
        // Serves both new items and the conversion of an existing item; it registers the side in
        // rollResult and in the unplaced and unassigned lists.
        item.Init(ds, this);
        item.onPlacedOrUsed = OnPlacedOrUsed;
        rollResult.diceSet.Add(ds);
        diceNotPlacedOrUsed.Add(ds);
        notAssignedToReRoll.Add(ds);
    }

    private void OnPlacedOrUsed(UIRollResultItem item)
    {
        GenericDiceSide ds = item.ds;
        diceNotPlacedOrUsed.Remove(ds);
        // Only items left in the used state go to used; placed items are only removed from the
        // unplaced list.
        if (item.isUsed())
        {
            used.Add(ds);
        }
        if (isBattle && !isReRoll && item.IsDodge(ds))
        {
            dodgeItems.Remove(item);

            // A dodge consumes the first available sword die: its side is removed from all three
            // lists and the same item is reinitialized as a fresh shield, which InitItem registers
            // again.
            UIRollResultItem convertableItem = Find(UIRollResultItem.sword);
            
            // NEED CONVERTABLE ITEM
            if (convertableItem != null)
            {
                diceNotPlacedOrUsed.Remove(convertableItem.ds);
                rollResult.diceSet.Remove(convertableItem.ds);
                notAssignedToReRoll.Remove(convertableItem.ds);
                InitItem(new ShieldDiceSide(DiceController.Mode.NONE), convertableItem);
            }
        }
        // Raises the RollResultPlace trigger before moves are re-evaluated.
        CommandDispatcher.Get.InsertCommand(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollResultPlace, null, true));
        
        evaluateNoMorePossibilities();
    }

    public void evaluateNoMorePossibilities()
    {
        if (isReRoll)
        {
            validateRerollStatus();
            // Reroll ends once every allowed pick is made or the minimum is reached; onReRoll is
            // invoked without a null check, so it must be set in reroll mode. Example: minimum 2,
            // cap 3, two picks fires it.
            if (availableRerollDices == selectedRerollDices || minRerollDices <= selectedRerollDices)
            {
                onReRoll();   
            }
            else
            {
                HUDController.Get.showRollDice();
            }
        }
        else
        {
            List<UIRollSuccesSlot> slots = RollDiceController.Get.succesPanel.AvailableSlots();
            // True when no slot is open, or when an unplaced die matches an open slot.
            bool morePossibilities = slots.Count == 0;
            validateDodgeStatus();
            // Stops at the first unplaced die that matches an open slot; isBattle is passed as
            // matchWith's flag.
            foreach (GenericDiceSide ds in diceNotPlacedOrUsed)
            {
                foreach (UIRollSuccesSlot slot in slots)
                {
                    if (ds.matchWith(slot.ds, isBattle))
                    {
                        morePossibilities = true;
                        break;
                    }
                }
                if (morePossibilities)
                {
                    break;
                }
            }

            // When set, exactly one of the two callbacks fires per evaluation.
            if (!morePossibilities && onNoMorePossibilities != null)
            {
                onNoMorePossibilities();
            }
            else if (morePossibilities && onMorePossibilities != null)
            {
                onMorePossibilities();
            }
        }
    }

    public void ShowSelectionInfo(Transform target, string info, System.Action onConfirm, System.Action onCancel)
    {
        // With no target, the callbacks are left unchanged and nothing is shown.
        if (target == null)
        {
            Debug.LogWarning("UIRollResultPanel::ShowSelectionInfo failed - Traget can not be null !!!");
            return;
        }
        // Callbacks are set before Show, replacing those of any previously selected item.
        resultSelectionInfo.onConfirm = onConfirm;
        resultSelectionInfo.onCancel = onCancel;

        resultSelectionInfo.Show(target, info);
    }

    public void HideSelectionInfo() {
        resultSelectionInfo.Hide();
    }

    private void DecreaseReRollPosibilities()
    {
        // Picks are capped at availableRerollDices; past the cap the counter and dice mode stay
        // unchanged, though the die has still been added to the mask.
        if (selectedRerollDices < availableRerollDices)
        {
            selectedRerollDices++;
            UpdateRerollInfo();
            // The dice controller gets the whole accumulated mask each time, not only the new die.
            DiceController.Get.SetRollDiceMode(diceToReRoll, false);
        }
    }

    public void AddDiceToReRoll(UIRollResultItem item)
    {
        DiceController.Mode newDiceMode = item.ds.diceType;
        notAssignedToReRoll.Remove(item.ds);

        // Types are merged as flags: picking a type A die, then a type B die leaves diceToReRoll
        // as A|B.
        if (diceToReRoll == DiceController.Mode.NONE)
        {
            diceToReRoll = newDiceMode;
        }
        else
        {
            diceToReRoll |= newDiceMode;
        }
        DecreaseReRollPosibilities();
    }

    public void Reset(bool resetRollResult = true)
    {
        if (resetRollResult)
        {
            rollResult = new DiceSidesSet();
        }
        // used, diceToReRoll and selectedRerollDices are left as they are.
        diceNotPlacedOrUsed = new List<GenericDiceSide>();
        foreach (UIRollResultItem item in items)
        {
            Destroy(item.gameObject);
        }
        dodgeItems.Clear();
        items.Clear();
        notAssignedToReRoll.Clear();
        ResetScrollPosition();
    }

    private void ResetScrollPosition()
    {
        // The grid's parent must hold a UIScrollView; the grid is also flagged for repositioning.
        Transform parent = grid.transform.parent;
        UIScrollView scrollView = parent.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
        grid.repositionNow = true;
    }
}
