using UnityEngine;

/// <summary>
/// The bad fate marker effect of a region: shown while the region holds bad fate.
/// </summary>
public class FXRegionDispatcher : MonoBehaviour
{
	public DeactivableParticleSystem fateMarker;

	public void DispatchFate(bool isFate)
	{
		if (fateMarker == null)
		{
			return;
		}
		if (isFate)
		{
			fateMarker.Activate();
		}
		else
		{
			fateMarker.Deactivate();
		}
	}
}
