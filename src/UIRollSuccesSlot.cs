using System;
using UnityEngine;

/// <summary>
/// One cell of a success row: a condition header, an "or" divider, or a slot waiting for a die of
/// its side. The cell's sprite is named after its type.
/// </summary>
public class UIRollSuccesSlot : MonoBehaviour
{
	/// <summary>
	/// Names are built by UIRollSuccesRow: "Header" + condition or hero, "Slot" + side name, and
	/// "SlotSuccess" + hero (+ side name for Yarpen).
	/// </summary>
	public enum Type
	{
		SlotEmpty,
		DiceResultOr,
		HeaderAttack,
		HeaderDefense,
		HeaderSpecial,
		HeaderGeralt,
		HeaderTriss,
		HeaderYarpen,
		HeaderDandelion,
		SlotSword,
		SlotShield,
		SlotDodge,
		SlotSign,
		SlotSpecial,
		SlotDoubleSword,
		SlotDoubleShield,
		SlotDoubleShieldSword,
		SlotDoubleShieldDodge,
		SlotSuccessGeralt,
		SlotSuccessTriss,
		SlotSuccessDandelion,
		SlotSuccessYarpenDoubleShield,
		SlotSuccessYarpenDoubleShieldDodge
	}

	public UISprite background;

	public UISprite placed;

	public UISprite highlite;

	public Action<GenericDiceSide, bool> onPlace;

	public GenericDiceSide ds { get; private set; }

	public bool available { get; private set; }

	private bool secondCondition;

	public void Init(Type type, bool secondCondition, GenericDiceSide ds)
	{
		this.secondCondition = secondCondition;
		this.ds = ds;
		background.spriteName = type.ToString();
		Clear();
	}

	/// <summary>
	/// Empties the slot; only slots with a side take dice.
	/// </summary>
	public void Clear()
	{
		available = ds != null;
		NGUITools.SetActive(placed.gameObject, false);
		SetHighlite(false, false);
	}

	/// <summary>
	/// Takes the die when the slot is free and the die shows the slot's side (elementar also
	/// accepts a part of the slot's side), then reports it to the row.
	/// </summary>
	public bool Place(GenericDiceSide side, bool elementar)
	{
		if (!available || ds == null || !side.matchWith(ds, elementar))
		{
			return false;
		}
		available = false;
		placed.spriteName = string.Format("DiceResult{0}", side);
		NGUITools.SetActive(placed.gameObject, true);
		SetHighlite(false, false);
		if (onPlace != null)
		{
			onPlace(side, secondCondition);
		}
		return true;
	}

	public void SetHighlite(bool active, bool selected)
	{
		NGUITools.SetActive(highlite.gameObject, active);
		highlite.color = selected ? Color.yellow : Color.white;
	}
}
