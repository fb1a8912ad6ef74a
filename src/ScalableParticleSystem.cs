/*
 * Keeps a particle system's start size proportional to a target transform's x scale, using the
 * size found at Start as the base. UpdateSize must be called again after the scale changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScalableParticleSystem : MonoBehaviour {
	private float startSize;
	private float currentSize;
	private float lastSize;

	public Transform target;
	private ParticleSystem particles;

	private bool started = false;

	private bool useParentTarget = true;

	void Init() {
		if (target == null) {
			// Default target is the parent; with no parent it is this object itself.
			target = useParentTarget && transform.parent != null ? transform.parent : transform;
		}
		particles = GetComponent<ParticleSystem>();
		if (particles == null) {
			particles = GetComponentInChildren<ParticleSystem>();
		}
		if (particles != null) {
			startSize = particles.startSize;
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
		// Skips unchanged sizes. lastSize starts at 0, so the first nonzero size is always
		// applied: base 0.4 at scale 3 gives 1.2.
		if (lastSize == currentSize) return;
		lastSize = currentSize;
		if (particles != null) {
			particles.startSize = currentSize;
		}
	}
}
