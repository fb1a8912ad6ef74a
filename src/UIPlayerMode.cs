/*
 * Three mutually exclusive buttons set a character's player mode to Local, AI or Disabled. Each
 * click idles the other two buttons and raises onChangePlayerMode with characterType and the
 * chosen mode.
 */
using UnityEngine;

public class UIPlayerMode : MonoBehaviour {
	public delegate void OnChangePlayerModeDelegate(Character.Type characterType, Character.PlayerMode playerMode);
	public event OnChangePlayerModeDelegate onChangePlayerMode;
	
	public UISelectButton human;
	public UISelectButton ai;
	public UISelectButton disabled;

	public Character.Type characterType;

	void OnEnable() {
		human.Init();
		ai.Init();
		disabled.Init();
		// Handlers are attached only after this, so the initial Human selection on each enable
		// raises no mode event here.
		human.DispatchSelected();
		human.onClick += OnHuman;
		disabled.onClick += OnDisabled;
		ai.onClick += OnAi;
	}

	void OnDisable() {
		human.onClick -= OnHuman;
		ai.onClick -= OnAi;
		disabled.onClick -= OnDisabled;
	}

	void OnDisabled() {
		human.DispatchIdle();
		ai.DispatchIdle();
		if (onChangePlayerMode != null) { onChangePlayerMode(characterType, Character.PlayerMode.Disabled); }
	}

	void OnAi() {
		human.DispatchIdle();
		disabled.DispatchIdle();
		if (onChangePlayerMode != null) { onChangePlayerMode(characterType, Character.PlayerMode.AI); }
	}

	void OnHuman() {
		disabled.DispatchIdle();
		ai.DispatchIdle();
		if (onChangePlayerMode != null) { onChangePlayerMode(characterType, Character.PlayerMode.Local); }
	}
}
