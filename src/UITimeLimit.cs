/*
 * Three mutually exclusive buttons pick a time limit of none, firstValue or secondValue, stored in
 * current. Each click idles the other two buttons, sets current and calls onChange.
 */
using UnityEngine;

public class UITimeLimit : MonoBehaviour {
	public UISelectButton none;
	public UISelectButton first;
	public UISelectButton second;
	public System.Action onChange;
	
	public float firstValue = 180F;
	public float secondValue = 60F;
	/// <summary>
	/// -1 marks no limit. firstValue and secondValue default to 180 and 60 and can be changed in
	/// the Inspector.
	/// </summary>
	public readonly float noneValue = -1;
	
	public float current { get; private set; }
	
	void OnEnable() {
		none.Init();
		first.Init();
		second.Init();
		// Every enable resets the choice to no limit without calling onChange.
		none.DispatchSelected();
		current = noneValue;
		none.onClick += OnNone;
		first.onClick += OnFirst;
		second.onClick += OnSecond;
	}
	
	void OnDisable() {
		none.onClick -= OnNone;
		first.onClick -= OnFirst;
		second.onClick -= OnSecond;
	}
	
	void OnSecond() {
		none.DispatchIdle();
		first.DispatchIdle();
		current = secondValue;
		if (onChange != null) { onChange(); }
	}
	
	void OnFirst() {
		none.DispatchIdle();
		second.DispatchIdle();
		current = firstValue;
		if (onChange != null) { onChange(); }
	}
	
	void OnNone() {
		first.DispatchIdle();
		second.DispatchIdle();
		current = noneValue;
		if (onChange != null) { onChange(); }
	}
}
