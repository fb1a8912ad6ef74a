/*
 * Keeps a BoxCollider's size equal to a transform's local scale every frame, also in the editor.
 * mTrans defaults to this object's transform, and nothing happens without a BoxCollider.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Ex/UI/Stretch Collider")]
public class UIStretchCollider : MonoBehaviour
{
	public Transform mTrans;

	private BoxCollider mCollider;

	private void Awake()
	{
		if (mTrans == null)
		{
			mTrans = transform;
		}

		if (collider is BoxCollider)
		{
			mCollider = (BoxCollider)collider;
		}
	}

	private void Update()
	{
		if (mCollider == null)
		{
			return;
		}

		// The scale is copied as size, e.g. a local scale of (200, 40, 1) gives a 200 by 40 by 1
		// box.
		mCollider.size = mTrans.localScale;
	}
}
