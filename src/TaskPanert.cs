/*
 * Abstract base for a card's set of tasks: four optional Tasks for draw, use, complete and
 * discard, plus use charges counted as useCount against maxUseCount. Each create*Command turns its
 * Task into a Command chain that ends in a TerminateCommand wrapping next, and pushes this onto
 * GameStateController's currently played task stack. A missing Task simply returns next. Using a
 * card also spends a charge and registers the use, and running out of charges deactivates the
 * card.
 */
using UnityEngine;

public abstract class TaskPanert {

    public abstract Card getParentCard();

    public int chargeAmount = 1;
    public int removeChargeAmount = 1;
    public TaskPanertDelegate onChargeChanged;
    public TaskPanertDelegate onStateChanged;


    public string id;
    public Task drawTask;
    public Task useTask;
    public Task completeTask;
    public Task discardTask;

    public bool triggerable;
    public bool dischargeOnUseLock;
    public bool chargeable;

    public int useCount;
    public int maxUseCount;

    private bool isActive;
    private State _state;
    private bool initActive;

    private int initMaxUseCount;

    public delegate void TaskPanertDelegate(TaskPanert card);

    public enum State
    {
        IDLE, INPROGRESS, FAILED, DONE

    }



    protected TaskPanert()
    {
    }

    /// <summary>
    /// Copies the public configuration and the state. isActive, initActive, initMaxUseCount and the
    /// delegates keep their defaults, so the state assignment raises no callback.
    /// </summary>
    protected TaskPanert(TaskPanert other)
    {
        id = other.id;
        drawTask = other.drawTask;
        useTask = other.useTask;
        completeTask = other.completeTask;
        discardTask = other.discardTask;

        dischargeOnUseLock = other.dischargeOnUseLock;

        triggerable = other.triggerable;
        chargeable = other.chargeable;

        useCount = other.useCount;
        maxUseCount = other.maxUseCount;

        chargeAmount = other.chargeAmount;
        removeChargeAmount = other.removeChargeAmount;

        state = other.state;

    }

    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            // Raised on every assignment, even when the value is unchanged.
            _state = value;
            if (onStateChanged != null)
                onStateChanged(this);
        }
    }

    public Command createDrawCommand(Command next = null)
    {
        return createCommand(drawTask, next);
    }

    public virtual Command createUseCommand(Command next = null)
    {
        // Only cards with charges spend one, and dischargeOnUseLock suppresses the spend.
        if (maxUseCount > 0 && !dischargeOnUseLock)
            Charge(true);

        // AI-controlled characters that are not in auto mode register the use with their AI; every
        // other character registers it with RollDiceController.
        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            GameStateController.Get.currentCharacter.getAI().RegisterUse(getParentCard());
        else
            RollDiceController.Get.RegisterUse(getParentCard());

        GameStateController.Get.currentCharacter.RegisterCardUseInTurn(getParentCard());

        return createCommand(useTask, next);
    }

    public Command createCompleteCommand(Command next = null)
    {
        return createCommand(completeTask, next);
    }

    public Command createDiscardCommand(Command next = null)
    {
        return createCommand(discardTask, next);
    }

    Command createCommand(Task task, Command next = null)
    {
        if (task == null)
            return next;

        GameStateController.Get.currentlyPlayedTask.Push(this);
        return task.getCommand(new TerminateCommand(next));
    }

    public virtual bool IsActive
    {
        get { return isActive; }
        set { isActive = value;  }
    }

    protected virtual void Charge(bool removeCharge = false)
    {
        if (removeCharge)
        {
            // Spending raises useCount, capped at maxUseCount. For example, max 3, used 2 and
            // removeChargeAmount 1 gives 3 used, so IsCharge is false and the card deactivates.
            // Without removeCharge, capacity grows by chargeAmount instead.
            useCount += removeChargeAmount;
            useCount = Mathf.Min(useCount, maxUseCount);
        }
        else
        {
            maxUseCount += chargeAmount;
        }

        if (onChargeChanged != null)
            onChargeChanged(this);


        // Charge only ever deactivates; regaining charges does not reactivate the card.
        if (!IsCharge)
        {
            IsActive = false;
        }
    }

    public bool InitActive
    {
        get { return initActive;  }

        set {
            initActive = value;

            IsActive = initActive;
        }
    }

    public int InitMaxUseCount
    {
        get { return initMaxUseCount; }
        set {
            initMaxUseCount = value;
            maxUseCount = initMaxUseCount;
        }
    }

    public virtual void Reset()
    {
        useCount = 0;
        // Writes the field directly, which bypasses any IsActive override, unlike the InitActive
        // setter.
        isActive = initActive;

        maxUseCount = initMaxUseCount;

        state = State.IDLE;
    }

    public virtual bool IsCharge
    {

        get {
            return maxUseCount > useCount;
        }

    }

    public virtual int ChargeValue
    {
        get
        {
            return maxUseCount - useCount;
        }
         
    }


    public bool isDiscardTask()
    {
        return discardTask != null;
    }
}
