/*
 * Shows one side or support quest line: a status prefix, the localized body, victory points, a use
 * counter and a Complete button. Clicking the button hides the quest view and submits the quest's
 * use command only after the card view reports that it is hidden.
 */
using UnityEngine;

public class UISubQuest : MonoBehaviour {

	public UILabel Body;
	public UILabel VictoryPoints;
	public UIBasicButton CompleteButton;

	private SideQuest sideQuest;

	Color defaultColor = Color.black;
	Color failColor = Color.red;
	Color doneColor = NGUIText.ParseColor("d87000");
	Color countOfColor = NGUIText.ParseColor("FF9500");

	void Awake() {
		CompleteButton.onClick = () => OnComplet();
	}

	private void OnComplet() {
		// The command is deferred until the card view finishes hiding; the handler is added once,
		// however often the button is clicked before that, and removes itself when it runs.
		CardViewController.Get.onHide -= this.OnExecute;
		CardViewController.Get.onHide += this.OnExecute;
		HandController.Get.HideQuest();
	}
	
	/// <summary>
	/// Unsubscribes first, so it runs once per hide, and marks the quest inactive before submitting
	/// its use command.
	/// </summary>
	private void OnExecute() {
		CardViewController.Get.onHide -= this.OnExecute;
		sideQuest.IsActive = false;
		CommandDispatcher.Get.SubmitCommand(sideQuest.createUseCommand());
	}

	public void renderEmpty() {
		Body.text = string.Empty;
		if (VictoryPoints != null) 
			VictoryPoints.text = string.Empty;
		
		NGUITools.SetActive(CompleteButton.gameObject, false);
	}
	
	/// <summary>
	/// Builds Body.text in steps: a prefix from the state, then the body, then the victory points
	/// either in their own label or appended, then a use counter when the quest has a use limit.
	/// For example, with no VP label and 2 VP, the text ends with " 2", the localized VP and a
	/// period.
	/// </summary>
	public void render(SideQuest sideQuest, bool isInventory) {
		this.sideQuest = sideQuest;

		bool isEnded = sideQuest.state == TaskPanert.State.DONE || sideQuest.state == TaskPanert.State.FAILED;

		bool isExecuted = false;
		if (sideQuest.state == TaskPanert.State.DONE) {
			Body.text = "[Done] ";
			Body.color = doneColor;
			isExecuted = true;
		} else if (sideQuest.state == TaskPanert.State.FAILED) {
			Body.text = "[Failed] ";
			Body.color = failColor;
			isExecuted = true;
		} else {
			Body.text = string.Empty;
			Body.color = defaultColor;
		}

		// The button is shown only when the caller allows it; done or failed quests show it as
		// used.
		NGUITools.SetActive(CompleteButton.gameObject, isInventory);
		
		if (isInventory) {
			CompleteButton.Init();
			if (isExecuted) {
				CompleteButton.DispatchUsed();
			} else if (sideQuest.IsActive) {
				CompleteButton.DispatchEnabled();
			} else {
				CompleteButton.DispatchDisabled();
			}
		}
		
		Body.text += DynamicLocalization.Localize(sideQuest.fullBody);
		
		if (VictoryPoints != null) {
			VictoryPoints.text = string.Format ("{0}", sideQuest.victoryPoints);
		} else {
			Body.text += string.Format (" {0}{1}.", sideQuest.victoryPoints, DynamicLocalization.Localize("VP"));
		}
		
		if (sideQuest.maxUseCount > 0) {
			// While the quest is open, the counter is wrapped in the highlight colour; once it is
			// DONE or FAILED, it is plain text.
			string template = isEnded ? " {0}" : "[{1}] {0}[-]";
			Body.text += string.Format(template, string.Format (DynamicLocalization.instance.Get ("CountOf"), sideQuest.useCount, sideQuest.maxUseCount), NGUIText.EncodeColor(countOfColor));
		}
	}
}
