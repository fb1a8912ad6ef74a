using System.Collections.Generic;
using UnityEngine;

namespace Assets.Model
{
	/// <summary>
	/// Lays its active children out in one row centred on itself, cellWidth apart, so hiding some
	/// of them keeps the rest centred.
	/// </summary>
	public class UICenterableContainer : MonoBehaviour
	{
		public float cellWidth = 100f;

		public void Reposition()
		{
			List<Transform> visible = new List<Transform>();
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf)
				{
					visible.Add(child);
				}
			}
			float x = -(visible.Count - 1) * cellWidth / 2f;
			foreach (Transform child in visible)
			{
				child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
				x += cellWidth;
			}
		}
	}
}
