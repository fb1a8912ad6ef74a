/*
 * Shows a particle effect and then turns its own object off. Each enable after Start clears and
 * restores emission. If autoDeactivateAfterActivation is set, it then schedules DeactivateOwner
 * after deactivateDelay seconds. Deactivate hides the particles by zeroing alpha and size before
 * the same scheduling.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeactivableParticleSystem : MonoBehaviour {
	public bool autoDeactivateAfterActivation = true;
	public bool deactivateOwner = true;
	public float deactivateDelay = 1.5f;

	private float startSize;
	private bool started = false;

	public void Reset() {
		// Ignored before Start, since the base start size is captured only in Init.
		if (!started) return;

		CancelInvoke("DeactivateOwner");
		EnableEmission(true);

		if (autoDeactivateAfterActivation) {
			deactivateOwner = true;
			deactivateOwnerTrigger();
		}
	}

	public void Deactivate() {
		EnableEmission(false);
		deactivateOwnerTrigger();
	}

	public void Activate() {
		NGUITools.SetActive(gameObject, true);
	}

	void Init() {
		ParticleSystem p = GetComponent<ParticleSystem>();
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
		Reset();
	}

	void OnEnable() {
		Reset();
	}

	private void deactivateOwnerTrigger() {
		// Cancelling first keeps at most one deactivation pending. A delay of zero or less
		// deactivates at once.
		CancelInvoke("DeactivateOwner");
		if (deactivateOwner) {
			if (deactivateDelay > 0) {
				Invoke("DeactivateOwner", deactivateDelay);
			} else {
				DeactivateOwner();
			}
		}
	}

	private Color SetAlpha(Color c, float alpha) {
		c.a = alpha;
		return c;
	}

	private void EnableEmission(bool enabled) {
		ParticleSystem p = GetComponent<ParticleSystem>();

		float alpha = enabled ? 1 : 0;
		if (p != null) {
			if (enabled) {
				// Clearing on enable drops particles left over from the hidden phase.
				p.Clear();
			}
			p.enableEmission = enabled;
			p.startColor = SetAlpha(p.startColor, alpha);
			p.startSize = enabled ? startSize : 0;
		}

		ParticleSystem[] subSystems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in subSystems) {
			if (enabled) {
				ps.Clear();
			}
			ps.startColor = SetAlpha(ps.startColor, alpha);
			ps.enableEmission = enabled;
		}
	}

	private void DeactivateOwner() {
		NGUITools.SetActive(gameObject, false);
	}
}
