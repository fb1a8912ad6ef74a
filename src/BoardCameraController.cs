using System.Collections;
using UnityEngine;

/// <summary>
/// The rig of the board camera: flies to points of the board and switches the camera effects of
/// the game's modes (dice roll, bloom, desaturated background) and the camera gestures.
/// </summary>
public class BoardCameraController : MonoBehaviour
{
	public static BoardCameraController Get { get; private set; }

	public Vector3 viewOffset = new Vector3(0f, -20f, -30f);
	public float viewAngle = 45f;
	public float flyTime = 0.5f;

	public GlowEffect bloom;
	public PP_Vignette actionVignette;
	public NoiseEffect desaturate;
	public TapRecognizer tapRecognizer;
	public FastSwipeRecognizer swipeRecognizer;

	private Vector3 focus;

	private void Awake()
	{
		Get = this;
		desaturate.enabled = false;
		actionVignette.enabled = false;
	}

	/// <summary>
	/// A target within followRadius of the current focus does not move the camera; a negative
	/// radius always flies. changeViewAngle brings the camera back to its board angle.
	/// </summary>
	public void FlyTo(Vector3 target, int followRadius = 0, bool changeViewAngle = false)
	{
		if (followRadius >= 0 && (target - focus).magnitude <= followRadius)
		{
			return;
		}
		focus = target;
		if (changeViewAngle)
		{
			transform.eulerAngles = new Vector3(viewAngle, 0f, 0f);
		}
		StopCoroutine("Fly");
		StartCoroutine("Fly", target + viewOffset);
	}

	private IEnumerator Fly(Vector3 destination)
	{
		Vector3 start = transform.position;
		for (float t = 0f; t < flyTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, destination, t / flyTime);
			yield return null;
		}
		transform.position = destination;
	}

	public void FlyToCurrentCaracter()
	{
		FlyTo(GameStateController.Get.currentCharacter.transform.position);
	}

	public void SetActionMode(bool isActive)
	{
		actionVignette.enabled = isActive;
	}

	public void SetBloomMode(bool isActive)
	{
		bloom.enabled = isActive;
	}

	public void SetCameraGestures(bool isActive)
	{
		tapRecognizer.enabled = isActive;
		swipeRecognizer.enabled = isActive;
	}

	public void SetDesaturate(bool isActive)
	{
		desaturate.enabled = isActive;
	}
}
