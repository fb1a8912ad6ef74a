using UnityEngine;

public partial class SetupMain {
	public SetupLogin loginPanel;
	public SetupTutorial tutorialPanel;

	/// <summary>
	/// Offered once, on the first local game: Next opens the video tutorials, Skip goes on to the
	/// game set-up, Back returns to the menu.
	/// </summary>
	class TutorialState: State {
		SetupTutorial panel;

		public override void Init() {
			PlayerPrefs.SetInt(setup.tutorialKey, 1);
			PlayerPrefs.Save();
			panel = setup.tutorialPanel;
			panel.onBack += onBack;
			panel.onNext += onNext;
			panel.onSkip += onSkip;
			panel.Reset();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show();
		}

		public override void Exit() {
			panel.onBack -= onBack;
			panel.onNext -= onNext;
			panel.onSkip -= onSkip;
		}

		void onBack() {
			this.setup.SetState(new MenuState());
		}
		void onNext() {
			this.setup.SetState(new VideoTutorialState());
		}
		void onSkip() {
			this.setup.SetState(new OfflineSetupState());
		}
	}
}
