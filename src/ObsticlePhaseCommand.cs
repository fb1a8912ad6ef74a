/*
 * Runs or skips the obstacle phase for the current character's region. ObsticlePhaseCommand offers
 * a fate-or-enemy choice when the region has either; otherwise it advances the war track. In both
 * cases it ends by marking the phase done. IgnoreObsticlePhaseCommand either ends the phase at
 * once or stores ignore flags that the next obstacle phase reads and then clears.
 */
using UnityEngine;

internal class ObsticlePhaseCommand : Command
{
	public ObsticlePhaseCommand(Command next = null) : base()
	{
		this.next = next;
	}

	public override Command execute()
	{
		Region region = GameStateController.Get.currentCharacter.location.region;
        // Wrapped first, so marking the phase done runs last, after the choice or the war track.
        next = new DelegateCommand(() => {
                GameStateController.Get.currentCharacter.obsticlePhase = Character.ObsticlePhase.DONE;
                HUDController.Get.renderDefaultDelayed();
                ActivityController.Get.SubmitAndBrodcast("Activity-Obstacle-Phase", "ActivityCompletedObstaclePhase"); }, next);
		if (region.areEnemies || region.isFate)
		{
			// The choice is skipped when the only kind present is ignored. With enemies only and
			// ignoreEnemy set, the second test fails because !ignoreEnemy and isFate are both
			// false, so the chain goes straight to done.
			if (!GameStateController.Get.currentCharacter.ignoreFate || region.areEnemies)
				if (!GameStateController.Get.currentCharacter.ignoreEnemy || region.isFate)
					next = new ChooseFateOrEnemyCommand(region, next, false, false, GameStateController.Get.currentCharacter.ignoreFate, GameStateController.Get.currentCharacter.ignoreEnemy);
			// Cleared here so the ignore flags cover one obstacle phase only.
			GameStateController.Get.currentCharacter.ignoreEnemy = false;
			GameStateController.Get.currentCharacter.ignoreFate = false;
		}
		else
			next = new AdvanceWarTrackCommand(next);

        ActivityController.Get.SubmitAndBrodcast("Activity-Obstacle-Phase", "ActivityEnteredObstaclePhase");
		return next;
	}
}

internal class IgnoreObsticlePhaseCommand : Command
{
	private bool ignoreEnemy = true;
	private bool ignoreFate = true;

	public IgnoreObsticlePhaseCommand(bool ignoreEnemy = true, bool ignoreFate = true, Command next = null) : base()
	{
		this.next = next;
		this.ignoreFate = ignoreFate;
		this.ignoreEnemy = ignoreEnemy;
	}

	public override Command execute()
	{
		Region region = GameStateController.Get.currentCharacter.location.region;
		// The phase ends at once when nothing is left to face: both kinds ignored, fate ignored
		// with no enemies, or enemies ignored with no fate. With ignoreEnemy alone in a region
		// that has fate, the flags are stored instead.
		if ((ignoreEnemy && ignoreFate) || (ignoreFate && !region.areEnemies) || (ignoreEnemy && !region.isFate))
		{
			GameStateController.Get.currentCharacter.obsticlePhase = Character.ObsticlePhase.DONE;
			HUDController.Get.renderDefault();
		}
		else
		{
			GameStateController.Get.currentCharacter.ignoreEnemy = ignoreEnemy;
			GameStateController.Get.currentCharacter.ignoreFate = ignoreFate;
		}

		if (ignoreEnemy || ignoreFate)
			return new NotificationCommand(NotificationSystem.MessageFactory.createMsgIgnoredObsticles(ignoreEnemy, ignoreFate), next);
		return next;
	}

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        // Missing params leaves both flags at true, ignoring the whole phase.
        System.Collections.Hashtable paramz = (System.Collections.Hashtable)json["params"];
        bool ignoreEnemy = true, ignoreFate = true;

        if (paramz != null)
        {
            if (paramz["ignoreEnemy"] != null)
                ignoreEnemy = (bool)paramz["ignoreEnemy"];
            if (paramz["ignoreFate"] != null)
                ignoreFate = (bool)paramz["ignoreFate"];
        };
        return new IgnoreObsticlePhaseCommand(ignoreEnemy, ignoreFate, success);
    }
}
