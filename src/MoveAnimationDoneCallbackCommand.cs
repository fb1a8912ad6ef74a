/// <summary>
/// Completes the wait on the move animation. The heal is wrapped first and the location leads
/// around it, so leads apply before the heal. The heal is added only on a healing location when the
/// character has wounds, and leads only outside remote mode. With no current character, isDone
/// stays unset.
/// </summary>
internal class MoveAnimationDoneCallbackCommand : CallbackCommand
{
	private Character character;

    public MoveAnimationDoneCallbackCommand(Character character, Command next) : base()
	{
        this.character = character;
		this.next = next;
	}

	public void OnDone(Location location)
	{
        if (GameStateController.Get.currentCharacter == null)
            return;

        if(location.isHeal && character.characterActions.getRegularAndSevereWoundNumber(true) > 0)
        {
            next = new HealCommand(1, 1, false, next, false, true);
        }

        if (!GameStateController.Get.currentCharacter.isRemoteMode()) // prevent lead apply twice
		    next = new ApplayLocationLeadsCommand(location,  character, next);

		isDone = true;
	}
}
