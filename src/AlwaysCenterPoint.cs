using UnityEngine;

/// <summary>
/// A card destination that stays at the centre of its parent (the screen), so cards sent to it are
/// shown in the middle whatever the layout did to it.
/// </summary>
public class AlwaysCenterPoint : MonoBehaviour
{
	private void LateUpdate()
	{
		transform.localPosition = Vector3.zero;
	}
}
