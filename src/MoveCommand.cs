/// <summary>
/// Starts move selection. It highlights locations within radius of the current character and
/// returns a MoveSelectionCallbackCommand that waits for the pick; in passive mode the character AI
/// picks. With isRemote only the highlight is shown, and cancelling resets the location to idle.
/// The (radius, next) constructor also cancels an active Move hand action, and isFastActionMove
/// stays false. create reads radius and skipConsumeAction from params, defaulting to 1 and true. It
/// shows the Move action, sets skipConsumeAction for the move, and resets it to false before
/// success runs.
/// </summary>
internal class MoveCommand : ModedCommand
{
	private int radius;
	private bool isFastActionMove;

	public MoveCommand(int radius = 1, bool isFastActionMove = false, Command next = null) : base()
	{
		this.next = next;
		this.radius = radius;
		this.isFastActionMove = isFastActionMove;
	}

	public MoveCommand(int radius = 1, Command next = null) : base()
	{
		this.next = next;
		this.radius = radius;

		if (HandController.Get.currentAction != null && HandController.Get.currentAction.actionTag == UIAction.ActionTag.Move)
			HandController.Get.OnCancelAction();
	}

	public override Command executeInteractive()
	{
		return createCommand(radius, isFastActionMove, false, next);
	}

    public override Command executePassive()
    {
		Command selection = createCommand(radius, isFastActionMove, false, next);
		CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
		ai.pickLocation();
		return selection;
    }

	public static Command createCommand(int radius, bool isFastActionMove, bool isRemote = false, Command next = null)
	{
			HUDController.Get.showAction(null);
			HUDController.Get.showSelectMoveMapInfo();

			if (isRemote)
			{
				GameStateController.Get.currentCharacter.location.SetOrgin(radius, isFastActionMove, null);
				HandController.Get.onCancelAction = (go) => 
				{
					HandController.Get.onCancelAction = null;
					GameStateController.Get.currentCharacter.location.SetIdle(true);
				};
			}
			else
			{
				var callback = new MoveSelectionCallbackCommand(isFastActionMove, next);
				next = callback;
				GameStateController.Get.currentCharacter.location.SetOrgin(radius, isFastActionMove, callback.OnDone);
			}
			BoardCameraController.Get.FlyToCurrentCaracter();

            RemoteController.Get.BroadcastMessage(new MoveHighlightRemoteMessage(radius, isFastActionMove));

			return next;
	}

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable paramz = (System.Collections.Hashtable)json["params"] ?? new System.Collections.Hashtable();
        int radius = 1;
        bool skipConsumeAction = true;
        if (paramz["radius"] != null)
            radius = (int)paramz["radius"];
        if (paramz["skipConsumeAction"] != null)
            skipConsumeAction = (bool)paramz["skipConsumeAction"];

        return new DelegateCommand(
        () => {
            HUDController.Get.showAction(ActionsTools.GetUIActionByTag(UIAction.ActionTag.Move));
            HandController.Get.SetActionMode(true, true);
            HandController.Get.disableAllActions();
            HandController.Get.skipConsumeAction = skipConsumeAction;;
        },
        new MoveCommand(radius,
        new DelegateCommand(
        () => {
            HandController.Get.skipConsumeAction = false;
        },
        success)));
    }
}
