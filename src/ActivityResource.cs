/*
 * Base for resources that post to the activity feed. evaluate asks the subclass's _evaluate
 * whether the change is affordable and passes the answer to onEvaluate. applay lets _applay change
 * the character, then submits a feed entry and, for the interactive current character, updates
 * counters.
 */
using System;
using UnityEngine;

[SerializeAll]
abstract class ActivityResource : Resource
{

	public Action<bool> onEvaluate;

	abstract protected bool _evaluate();
	abstract protected void _applay();

	public ActivityResource()
	{
	}

	public ActivityResource( int amount, Character character = null ) : base (amount, character, false)
	{
	}

	virtual protected void incrementCounter() {
	}

	public override bool evaluate()
	{
		bool result = _evaluate();

		if (onEvaluate != null) {
			onEvaluate(result);
		}

		return result;
	}

	public override void applay()
	{
		if (amount == 0) return;

		_applay();

		// This runs after _applay, so the icon and label read the amount a subclass may have
		// trimmed.
		ActivityController.Get.Submit(activityIcon, activityLabel, false, true, characterType);

		Character character = getCharacter();
		if (GameStateController.Get.currentCharacter == character && character.isInteractiveMode()) {
			incrementCounter();
		}
	}
}
