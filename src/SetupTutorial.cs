/*
 * Turns clicks on a tutorial panel's back, next and optional skip buttons into the onBack, onNext
 * and onSkip events, collapsing the panel before each event is raised. Awake caches each button's
 * UIEventListener and the UIAnimatedToogle on this object. OnEnable and OnDisable then add and
 * remove the click handlers, so those listeners must exist before the first enable.
 */
using UnityEngine;

public class SetupTutorial : MonoBehaviour {
	public UIButtonDisabler backButton;
	public UIButtonDisabler nextButton;
	public UIButtonDisabler skipButton;

	private UIEventListener backButtonListener;
	private UIEventListener nextButtonListener;
	private UIEventListener skipButtonListener;
	private UIAnimatedToogle toogle;

	#region tutorial events
	public event Utils.VoidDelegate onBack;
	public event Utils.VoidDelegate onNext;
	public event Utils.VoidDelegate onSkip;
	#endregion

	#region lifecycle
	void Awake() {
		backButtonListener = backButton.GetComponent<UIEventListener>();
		nextButtonListener = nextButton.GetComponent<UIEventListener>();
		// The skip button is optional. When it is unassigned no listener is cached, and OnEnable
		// and OnDisable leave it alone.
		if (skipButton != null) {
			skipButtonListener = skipButton.GetComponent<UIEventListener>();
		}
		toogle = GetComponent<UIAnimatedToogle>();
	}
	
	public void Reset() {

	}

	private void Hide() {
		toogle.colapse(false);
	}

	void OnEnable() {
		backButtonListener.onClick += OnBack;
		nextButtonListener.onClick += OnNext;
		if (skipButtonListener != null) {
			skipButtonListener.onClick += OnSkip;
		}
	}
	
	void OnDisable() {
		backButtonListener.onClick -= OnBack;
		nextButtonListener.onClick -= OnNext;
		if (skipButtonListener != null) {
			skipButtonListener.onClick -= OnSkip;
		}
	}
	#endregion

	#region handlers
	/// <summary>
	/// The NGUI click callback passes the clicked object, which is ignored. The parameterless
	/// overload does the work.
	/// </summary>
	void OnBack(GameObject go) {
		OnBack();
	}
	
	void OnBack() {
		Hide();
		if (onBack != null) { onBack(); }
	}
	
	void OnNext(GameObject go) {
		OnNext();
	}
	
	void OnNext() {
		Hide();
		if (onNext != null) { onNext(); }
	}
	
	void OnSkip(GameObject go) {
		OnSkip();
	}
	
	void OnSkip() {
		Hide();
		if (onSkip != null) { onSkip(); }
	}
	#endregion
}
