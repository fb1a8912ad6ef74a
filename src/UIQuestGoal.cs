/*
 * Three mutually exclusive buttons choose a quest goal of 1, 3 or 5, stored in current. Each click
 * idles the other two buttons, sets current and calls onChange.
 */
using UnityEngine;

public class UIQuestGoal : MonoBehaviour {
	public UISelectButton one;
	public UISelectButton three;
	public UISelectButton five;
	public System.Action onChange;
	
	public int current { get; private set; }
	
	void OnEnable() {
		one.Init();
		three.Init();
		five.Init();
		// Every enable resets the choice to 3 without calling onChange.
		three.DispatchSelected();
		current = 3;
		one.onClick += OnOne;
		three.onClick += OnThree;
		five.onClick += OnFive;
	}
	
	void OnDisable() {
		one.onClick -= OnOne;
		three.onClick -= OnThree;
		five.onClick -= OnFive;
	}
	
	void OnFive() {
		one.DispatchIdle();
		three.DispatchIdle();
		current = 5;
		if (onChange != null) { onChange(); }
	}
	
	void OnThree() {
		one.DispatchIdle();
		five.DispatchIdle();
		current = 3;
		if (onChange != null) { onChange(); }
	}
	
	void OnOne() {
		three.DispatchIdle();
		five.DispatchIdle();
		current = 1;
		if (onChange != null) { onChange(); }
	}
}
