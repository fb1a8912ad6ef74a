using UnityEngine;

/// <summary>
/// Detects shakes by comparing raw acceleration against a low-pass filtered baseline.
/// </summary>
public class ShakeRecognizer : MonoBehaviour
{
	public delegate void VoidDelagate();
	public event VoidDelagate OnShake;

	private const string DefaultEventMessageName = "OnShake";

	public float accelerometerUpdateInterval = 1.0f / 60.0f;

	// How fast the low-pass filter factors with each iteration. 
	//
	// If this is 0.1s and the accelerometerUpdateInterval is (1.0f / 60.0f), then it is 6.


	public float lowPassKernelWidthInSeconds = 1.0f;

	public float shakeDetectionThreshold = 2.0f;

	public float shakeDetectionFrequncyLimit = 1.0f;

	// If true (default), invoke the EventMessageName on EventMessageTarget as 
	// gameObject.SendMessage(EventMessageName, ..., SendMessageOptions.DontRequireReceiver);
	//
	// Otherwise, EventMessageTarget and EventMessageName are ignored
	public bool UseSendMessage = true;

	public GameObject EventMessageTarget;
	public string EventMessageName;

	private float lowPassFilterFactor;

	private Vector3 lowPassValue = Vector3.zero;

	private float lastShakeDetectedTime = 0;
	private Vector3 acceleration;
	private Vector3 deltaAcceleration;
	
	void Start ()
	{
		// With the defaults, 1/60 divided by 1.0 gives a factor of about 0.0167 per step.
		lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;

		// Squared once so it can be compared with sqrMagnitude, avoiding a square root. Calling
		// Start again would square it twice; the default of 2 becomes 4.
		shakeDetectionThreshold *= shakeDetectionThreshold;
		
		lowPassValue = Input.acceleration;

        if (!EventMessageTarget) EventMessageTarget = gameObject;
		if (string.IsNullOrEmpty(EventMessageName)) EventMessageName = DefaultEventMessageName;
	}
	
	
	void FixedUpdate ()
	{
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
		
		deltaAcceleration = acceleration - lowPassValue;
		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
		{
			// Rate limit: with the default of 1, at most one shake is reported per second of game
			// time.
			if (lastShakeDetectedTime + shakeDetectionFrequncyLimit > Time.time) return;
			
			lastShakeDetectedTime = Time.time;
			
			if (UseSendMessage && EventMessageTarget && !string.IsNullOrEmpty(EventMessageName))
				EventMessageTarget.SendMessage(EventMessageName, SendMessageOptions.DontRequireReceiver);

			if (OnShake != null)
				OnShake();
		}
	}


}
