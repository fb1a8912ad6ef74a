/*
 * Requires a Camera and calls a profile-setup method at Start. Helper methods switch off the glow,
 * motion blur, noise, vignette and raindrop effect components on the same object when they are
 * present.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SetupPostprocessEffects : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		SetEfectsForProfile();
	}
	
	void disableAllPosPrcess () {
		GlowEffect glowEffect = this.GetComponent<GlowEffect>();
		MotionBlur motionBlurEffect = this.GetComponent<MotionBlur>();
		NoiseEffect noiseEffect = this.GetComponent<NoiseEffect>();
	
		// The bool cast uses Unity's object test, which is false for a missing or destroyed
		// component, so absent effects are skipped.
		if((bool)glowEffect){
			glowEffect.enabled = false;
		}
		if((bool)motionBlurEffect){
			motionBlurEffect.enabled = false;
		}
		if((bool)noiseEffect){
			noiseEffect.enabled = false;
		}
		
		disableVignettePosPrcess();
		disableRaindropsPosPrcess();
	}
	
	void disableVignettePosPrcess () {
		PP_Vignette vignetteEffect = this.GetComponent<PP_Vignette>();
		if((bool)vignetteEffect){
			vignetteEffect.enabled = false;
		}
	}
	void disableRaindropsPosPrcess () {
		PP_Raindrops raindropsEffect = this.GetComponent<PP_Raindrops>();
		if((bool)raindropsEffect){
			raindropsEffect.enabled = false;
		}
	}
	
	void SetEfectsForProfile(){
	}
}
