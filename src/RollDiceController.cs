/*
 * Drives the dice-roll result screen for one card at a time. BindExecution resets the per-roll
 * state and places the card in the execution slot. showSuccessRollResult or showBattleRollResult
 * then hides the inventory, wires the panel callbacks, appends any pre-roll dice and expands the
 * panel. The result-panel callbacks route to a reroll, another roll or the end message. Hide
 * collapses the panel, passes the final result to onDone unless quitting, and destroys the card.
 * The one instance is reached through Get.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RollDiceController : MonoBehaviour {
	private static RollDiceController instance;

	public UIAnimatedToogle rollResultPanel;
    public GameObject rollExecutionCardSlot;
	public GameObject rollResultCardSlot;
	public UIRollSuccesPanel succesPanel;
	public UIRollResultPanel resultPanel;

	/// <summary>
	/// Called with the panel's final roll result once Hide finishes collapsing, unless Hide was
	/// called with quit set.
	/// </summary>
	public Action<DiceSidesSet> onDone;

	public bool isBattle = false;
	public bool isOpen = false;
    public bool isSuccess { get; private set; }

	private UICardBase targetCard;
    /// <summary>
    /// Dice sides queued by AddBeforeRollResult and merged into the next result shown;
    /// BindExecution clears them, and showRollResult clears them after use.
    /// </summary>
    private List<GenericDiceSide> beforeRollReults = new List<GenericDiceSide>();
    /// <summary>
    /// Ids of the cards registered for the current roll; BindExecution clears them.
    /// </summary>
    private List<string> usedCardIds = new List<string>();

    public PotionLockType potionLockPerRoll { get; set; }

    public enum PotionLockType
    {
        NONE,
        REGULAR,
        EXCLUSIVE
    }
    private void Awake(){
        // The first instance wins; a later duplicate destroys its whole GameObject.
        if(instance == null){
            instance = this;
        }
        else {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    public static RollDiceController Get 
    {
        get { return instance; }
    }

	private void Start(){

	}

    /// <summary>
    /// Returns true when the card has already been registered for this roll.
    /// </summary>
    public bool IsUsed(Card card)
    {
        // Matches by id, so two Card objects with the same id count as one use.
        return usedCardIds.Exists(id => id == card.id);
    }

    public void RegisterUse(Card card)
    {
        usedCardIds.Add(card.id);
    }

    public void AddBeforeRollResult(List<GenericDiceSide> list)
    {
        beforeRollReults.AddRange(list);
    }

    public void SetReRoll(DiceController.Mode reRollableDices, int amount, bool orMore = false)
    {
        // Resets the chosen dice so a new reroll selection starts empty. The panel is re-rendered
        // only when it is already open; otherwise the settings take effect at its next Init.
        resultPanel.diceToReRoll = DiceController.Mode.NONE;
        resultPanel.reRollableDices = reRollableDices;
        resultPanel.minRerollDices = amount;
        resultPanel.isOrMoreReRollSelection = orMore;
        resultPanel.isReRoll = true;
        succesPanel.Clear();
        if (isOpen)
            resultPanel.Init(resultPanel.currentRollResult);
    }

    public void ExecuteReroll()
    {
        ExecuteReroll(false);
    }

    public void ExecuteReroll(bool isSkip)
    {
        // Skipping shows the current result again through the reroll display path instead of
        // dispatching a ReRollCommand.
        if (isSkip)
            showReRollResult(resultPanel.currentRollResult);
        else
            CommandDispatcher.Get.InsertCommand(new ReRollCommand(resultPanel.diceToReRoll, false));
    }

    public void DisableReRoll()
    {
        resultPanel.RenderReroll(false);
    }

	public void BindExecution(UICardBase card){
		// Destroys the previous card only when a different card is bound, so binding the same card
		// again keeps it.
		if (targetCard != card)
			CleanUpCard();
        Debug.Log("BindExecution: " + card.GetModel().id);
		potionLockPerRoll = PotionLockType.NONE;
        usedCardIds.Clear();
        beforeRollReults.Clear();
        BindCard(card, rollExecutionCardSlot);
    }

	private void BindResult(UICardBase card){
		BindCard(card, rollResultCardSlot);
	}

	private void OnNoMorePossibilities() {
        if (!isSuccess)
            onEnd(false);
        else
            onEnd(true);
	}

	private void OnMorePossibilities() {
        if (!isSuccess)
            HUDController.Get.showRollDice();
        else
            onEnd(true);
	}

	private void OnReRoll(){
        // A single-die selection rerolls by itself after 0.3 s. Otherwise the HUD prompts the
        // player, and the flag passed is true only when no minimum is required and no dice are
        // selected.
        if(resultPanel.isSingleReRollSelection)
            Invoke("ExecuteReroll", 0.3f);
        else
			HUDController.Get.showReRollDice("MsgRollResultInfoReroll", resultPanel.minRerollDices == 0 && resultPanel.selectedRerollDices == 0);
	}

	private void OnSuccess() {
        // Ignores a success reported after the panel has closed.
        if (!isOpen)
            return;
        isSuccess = true;
        onEnd(true);
    }

    public void showBattleRollResult(DiceSidesSet rollResult, DiceRollCondition attack, DiceRollCondition defense, DiceRollCondition magic) {
        // The lambda runs inside showRollResult after the callbacks are wired, so isBattle is set
        // before the success panel is initialized.
        showRollResult(rollResult, () =>
        {
            isBattle = true;
            succesPanel.Init(attack, defense, magic);
        });
    }

	public void showSuccessRollResult(DiceSidesSet rollResult, DiceRollCondition condition) {
		showRollResult(rollResult, () =>
		{
			isBattle = false;
			succesPanel.Init(condition);
		});
	}

    private void ValidateInventory()
    {
        CommandDispatcher.Get.InsertCommand(new DispatchTriggersCommand(
            TaskDispatcher.Trigger.Event.RollResultStart, 
            new DelegateCommand(() => HandController.Get.inventory.SetEnable(true, true)), false));
    }

    private void showRollResult(DiceSidesSet rollResult, Action initSuccesCondition) {
		// All setup runs only after the inventory has finished hiding, so isOpen stays false until
		// then.
		HandController.Get.inventory.Hide(() => {			
            ActivityController.Get.SubmitAndBrodcast("Activity-Action-DiceRoll", "ActivityRolledDice", false, rollResult.ToString("White", true));
            isSuccess = false;
			succesPanel.onSucces = OnSuccess;
			resultPanel.onNoMorePossibilities = OnNoMorePossibilities;
			resultPanel.onMorePossibilities = OnMorePossibilities;
			resultPanel.onReRoll = OnReRoll;
			BindResult(targetCard);
			HandController.Get.SetEnabled(false, GameStateController.Get);

			initSuccesCondition();

            // Pre-roll dice are appended before the panel renders the roll, then cleared so a
            // later roll does not get them again.
            rollResult.diceSet.AddRange(beforeRollReults);
            resultPanel.used.Clear();
			resultPanel.Init(rollResult);
            beforeRollReults.Clear();

            Expand();				
			isOpen = true;
		});
	}

    private void Expand()
    {
        // Replaces any earlier handler. When expanded, it evaluates the remaining possibilities
        // and enables the inventory 0.3 s later. When collapsed while still open, it returns to
        // the roll-dice HUD and cancels that pending enable.
        rollResultPanel.onFinished = (isExpand) => 
        {
            if (isOpen)
            {
                if (isExpand)
                {
                    resultPanel.evaluateNoMorePossibilities();
                    Invoke("ValidateInventory", 0.3f);
                }
                else
                {
                    HUDController.Get.showRollDice();
                    CancelInvoke("ValidateInventory");
                } 
            }
        };
        rollResultPanel.expand(false);
    }

    public void showReRollResult(DiceSidesSet rollResult)
    {
        DisableReRoll();
        BindResult(targetCard);
        // Queued pre-roll dice are appended here as well, but this path does not clear the list.
        rollResult.diceSet.AddRange(beforeRollReults);
        succesPanel.Clear();
        resultPanel.Init(rollResult);
        Expand();
    }
	
	private void onEnd(bool isSuccess){
		HUDController.Get.showRollDiceEnd(isSuccess ? "MsgHudRollDiceEndSuccess" : "MsgHudRollDiceEndNoMorePossibilities");
	}

    public void CleanUpCard(){
		if(targetCard != null){			
			targetCard.Destroy();
			targetCard = null;
		}
	}
	
	public void Hide(bool quit = false){
        DisableReRoll();
        HandController.Get.SetEnabled(true, GameStateController.Get);
		// Replaces the Expand handler, so collapsing now reports the result and destroys the card
		// instead of returning to the roll HUD. If the panel object is inactive, no collapse runs
		// and the card is destroyed at once without calling onDone.
		rollResultPanel.onFinished = (isExpand) => {
            if (!isExpand)
            {
                if (!quit && onDone != null)
                    onDone(resultPanel.rollResult);
                CleanUpCard();
            }				
		};
		isOpen = false;
		if(rollResultPanel.gameObject.activeSelf)
			rollResultPanel.colapse(false);
		else
			CleanUpCard();
	}

	public DiceSidesSet rollResult
	{
		get { return resultPanel.rollResult;}
	}

	private void BindCard(UICardBase card, GameObject slot){
        // The field is set before the null check, so binding null leaves targetCard null for the
        // later result binding.
        targetCard = card;		
		if(card == null){
			Debug.LogWarning("Dice Roll BindCard is null");
			return;
		}

		card.gameObject.layer = slot.layer;
        var card_transform = card.transform;
		card_transform.parent = slot.transform;
		// Quest cards are shown at 80% scale in the slot; all other cards keep their natural
		// scale.
		card_transform.localScale = card.GetModel().isQuest() ? new Vector3(0.8f, 0.8f, 1f) : Vector3.one;            
		card_transform.localPosition = Vector3.zero;
        card_transform.localRotation = Quaternion.identity;
        // The card switches to its preview state only after it has been reparented and reset in
        // the slot.
        card.Dispatch(UICardBase.State.PREVIEW);
	}
	
}
