// Stands in for the camera image effects (standard assets' GlowEffect, MotionBlur, NoiseEffect, ImageEffectBase; PP_Vignette, PP_Raindrops): components that draw nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour { }
public class GlowEffect : MonoBehaviour { }
public class MotionBlur : ImageEffectBase { }
public class NoiseEffect : MonoBehaviour { }
public class PP_Vignette : MonoBehaviour { }
public class PP_Raindrops : MonoBehaviour { }
