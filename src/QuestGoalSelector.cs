/*
 * Lets the player pick a quest goal count with add and subtract buttons, stepping by a fixed
 * amount within a clamped range and keeping the label and button states in step with the value.
 */
using UnityEngine;

public class QuestGoalSelector : MonoBehaviour {
    public int min = 1;
    public int max = 5;
    public int step = 2;
    public int defaultValue = 3;

    public UIEventListener addListener;
    public UIEventListener substractListener;

    public UILabel countLabel;

    private UIButton addButton;
    private UIButton substractButton;

    private int _current;

    public int current {
        get {
            return _current;
        }
        private set {
            // Clamping plus the button updates give the defaults 1, 3 and 5: from 3, add reaches 5
            // and disables itself, and subtracting twice reaches 1.
            _current = Mathf.Clamp(value, min, max);
            countLabel.text = string.Format("{0}", _current);

            addButton.isEnabled = _current < max;
            substractButton.isEnabled = _current > min;
        }
    }

    void Awake() {
        // Buttons are fetched in Awake because the setter, first run in Start, needs them.
        addButton = addListener.GetComponent<UIButton>();
        substractButton = substractListener.GetComponent<UIButton>();
        addButton.defaultColor = Color.white;
        substractButton.defaultColor = Color.white;
    }

    void Start() {
        current = defaultValue;
    }

    void OnEnable() {
        addListener.onClick += OnAdd;
        substractListener.onClick += OnSubstract;
    }

    void OnDisable() {
        addListener.onClick -= OnAdd;
        substractListener.onClick -= OnSubstract;
    }

    void OnAdd(GameObject go) {
        this.current += step;
    }

    void OnSubstract(GameObject go) {
        current -= step;
    }
}
