using UnityEngine;

[ExecuteInEditMode]
public class ScalableParticleSystem : MonoBehaviour {
	private float startSize;
	private float currentSize;
	private float lastSize;

	public Transform target;
	private ParticleSystem p;

	private bool started = false;

	private bool useParentTarget = true;

	void Init() {
		if (target == null) {
			// Default target is the parent; with no parent it is this object itself.
			target = useParentTarget && transform.parent != null ? transform.parent : transform;
		}
		p = GetComponent<ParticleSystem>();
		if (p == null) {
			p = GetComponentInChildren<ParticleSystem>();
		}
		if (p != null) {
			startSize = p.startSize;
		}
	}

	void Start() {
		started = true;
		Init();
		UpdateSize();
	}
	
	public void UpdateSize() {
		if (!started) return;

		currentSize = startSize * target.localScale.x;
		// Skips writing when the scale is unchanged; the first call writes since lastSize starts
		// at zero unless startSize is zero.
		if (lastSize == currentSize) return;
		lastSize = currentSize;
		if (p != null) {
			p.startSize = currentSize;
		}
	}
}
