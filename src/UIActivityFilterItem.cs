/*
 * Pairs a filter toggle with the character type UIActivityFilter reports when it is on.
 */
using Assets.Model;

public class UIActivityFilterItem : UnityEngine.MonoBehaviour
{
	public Character.Type characterType;

	public UIToggle toggle;
}
