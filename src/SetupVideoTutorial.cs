/*
 * Builds a scrollable list with one item per id in tutorials and plays the chosen one through
 * SetupVideo. The items are created the first time the UIAnimatedToogle finishes expanding, and
 * the grid is repositioned on every later expand. Clicking an item hides the list, plays the video
 * with subtitles, and shows the list again when playback ends. An online invite or OnMenu
 * collapses the panel and raises onMenu.
 */
using UnityEngine;

public class SetupVideoTutorial : MonoBehaviour {
	public string[] tutorials;

	public GameObject itemPrefab;
	public GameObject videoList;
	public UIScrollView itemsScrollView;
	public GameObject grid;
	public SetupVideo video;
	
	bool initDone;
	private UIAnimatedToogle toogle;

	#region menu events
	public event System.Action onMenu;
	#endregion

	#region lifecycle
	void Awake() {
		toogle = GetComponent<UIAnimatedToogle>();
	}
	
	public void Reset() {

	}

	public void setupGui() {
		if (!initDone) {
			for (int i = 0; i < tutorials.Length; i++) {
		        GameObject child = NGUITools.AddChild(grid, itemPrefab);
		        child.name = string.Format("Item-{0:00}", i);
		        UIEventListener listener = UIEventListener.Get(child);
		        listener.onClick += OnItem;
		        // The tutorial id rides on the listener's parameter and is read back in OnItem.
		        listener.parameter = tutorials[i];

				VideoTutorialItem item = child.GetComponent<VideoTutorialItem>();
				item.Init(tutorials[i]);
			}
			initDone = true;
		}
		grid.GetComponent<UIGrid>().Reposition();
		itemsScrollView.ResetPosition();
	}

	private void Hide() {
		toogle.colapse(false);
	}

	void OnEnable() {
		OnlineGameController.Get.inviteReceived += OnMenu;
		toogle.onFinished += onFinished;
	}
	
	void OnDisable() {
		OnlineGameController.Get.inviteReceived -= OnMenu;
		toogle.onFinished -= onFinished;
	}
	#endregion

	private void onFinished(bool isExpand) {
		if (isExpand) {
			setupGui();
		}
	}

	public void OnMenu() {
		Hide();
		if (onMenu != null) { onMenu(); }
	}

	public void OnItem(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		string tutorialId = listener.parameter as string;
		NGUITools.SetActive(videoList, false);
		video.Play(tutorialId, () => {
			NGUITools.SetActive(videoList, true);
		}, true);
	}
}
