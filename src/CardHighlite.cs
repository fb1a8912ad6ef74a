/*
 * Drives a card highlight made of a star particle system and up to three legacy emitter layers.
 * Toggle, ToggleOn and ToggleOff switch each set layer's material tint between its default and
 * toggle color, and every enable starts untoggled. Start records base particle sizes, scales them
 * by the parent's x scale and pre-warms the emitters. UpdateSize can then be called again whenever
 * the parent's scale changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardHighlite : MonoBehaviour {
	public ParticleSystem stars;
	public ParticleEmitter emiterLayer1;
	public ParticleEmitter emiterLayer2;
	public ParticleEmitter emiterLayer3;
	public ParticleRenderer rendererLayer1;
	public ParticleRenderer rendererLayer2;
	public ParticleRenderer rendererLayer3;

	public Color defaultColorStars = Color.grey;
	public Color toggleColorStars = Color.red;
	public Color defaultColorLayer1 = Color.grey;
	public Color toggleColorLayer1 = Color.red;
	public Color defaultColorLayer2 = Color.grey;
	public Color toggleColorLayer2 = Color.red;
	public Color defaultColorLayer3 = Color.grey;
	public Color toggleColorLayer3 = Color.red;

	private bool toggle;
	/// <summary>
	/// Base sizes in fixed slots: stars, then min and max of layers 1, 2 and 3; an unset layer
	/// leaves its slots unused.
	/// </summary>
	private float[] particleSizes = new float[7];
	private Transform target;
	private ParticleSystem p;

	void OnEnable() {
		toggle = false;
		UpdateColor();
	}

	public void Toggle() {
		toggle = !toggle;
		UpdateColor();
	}
	public void ToggleOn() {
		toggle = true;
		UpdateColor();
	}

	public void ToggleOff() {
		toggle = false;
		UpdateColor();
	}

	public void UpdateColor() {
		if (stars != null) {
			SetColor(stars.renderer.material, toggle ? toggleColorStars : defaultColorStars);
		}
		if (rendererLayer1 != null) {
			SetColor(rendererLayer1.material, toggle ? toggleColorLayer1 : defaultColorLayer1);
		}	
		if (rendererLayer2 != null) {
			SetColor(rendererLayer2.material, toggle ? toggleColorLayer2 : defaultColorLayer2);
		}	
		if (rendererLayer3 != null) {
			SetColor(rendererLayer3.material, toggle ? toggleColorLayer3 : defaultColorLayer3);
		}	
	}


	public void SetColor(Material material, Color color) {
		material.SetColor("_TintColor",color);
	}

	/// <summary>
	/// Scales a stored base size by the parent's x scale: base 0.5 at scale 2 gives 1.
	/// </summary>
	private float getCurrentSize(int index) {
		return particleSizes[index] * target.localScale.x;
	}

	private bool started = false;

	/// <summary>
	/// Order matters here. started is set first so UpdateSize does not bail out, and Init must fill
	/// target and the base sizes before UpdateSize reads them.
	/// </summary>
	void Start() {
		started = true;
		Init();
		UpdateSize();

		// Advances each emitter so particles are already on screen when the card appears, instead
		// of building up from none.
		if (emiterLayer1 != null) {
			emiterLayer1.Simulate(1);
		}
		if (emiterLayer2 != null) {
			emiterLayer2.Simulate(0.1F);
		}
		if (emiterLayer3 != null) {
			emiterLayer3.Simulate(1);
		}
	}

	void Init () {
		target = this.transform.parent;

		if (stars != null) {
			particleSizes[0] = stars.startSize;
		}

		if (emiterLayer1 != null) {
			particleSizes[1] = emiterLayer1.minSize;
			particleSizes[2] = emiterLayer1.maxSize;
		}

		if (emiterLayer2 != null) {
			particleSizes[3] = emiterLayer2.minSize;
			particleSizes[4] = emiterLayer2.maxSize;
		}

		if (emiterLayer3 != null) {
			particleSizes[5] = emiterLayer3.minSize;
			particleSizes[6] = emiterLayer3.maxSize;
		}
	}

	public void UpdateSize() {
		// Before Start, target and the base sizes are not yet captured, so calls are ignored.
		if (!started) return;

		if (stars != null) {
			stars.startSize = getCurrentSize(0);
		}
		if (emiterLayer1 != null) {
			emiterLayer1.minSize = getCurrentSize(1);
		}
		if (emiterLayer1 != null) {
			emiterLayer1.maxSize = getCurrentSize(2);
		}	
		if (emiterLayer2 != null) {
			emiterLayer2.minSize = getCurrentSize(3);
		}
		if (emiterLayer2 != null) {
			emiterLayer2.maxSize = getCurrentSize(4);
		}	
		if (emiterLayer3 != null) {
			emiterLayer3.minSize = getCurrentSize(5);
		}
		if (emiterLayer3 != null) {
			emiterLayer3.maxSize = getCurrentSize(6);
		}	

		// New min and max sizes affect only new particles; this pushes the size onto the particles
		// already alive.
		resetParticleEmiter(emiterLayer1);
		resetParticleEmiter(emiterLayer2);
		resetParticleEmiter(emiterLayer3);
	}

	/// <summary>
	/// Sets every live particle to the emitter's max size and writes the edited array back through
	/// the particles property.
	/// </summary>
	private void resetParticleEmiter(ParticleEmitter emitter) {
		if (emitter == null) return;
		Particle[] particles = emitter.particles;
		for (int i =0;i<particles.Length;i++)
		{
			particles[i].size = emitter.maxSize;
		}
		emitter.particles = particles; 
	}
}
