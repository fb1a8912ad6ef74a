/*
 * Pushes a render queue onto every child Renderer's material on each physics step. The queue is
 * copied from a widget's draw call (one above for FRONT, one below for BACK), or taken from the
 * renderQueue field for MANUAL.
 */
using UnityEngine;

/// <summary>
/// Sample Script
///
/// You can attach this script to emitters, particles, geometry, transparent objects, etc.
/// If you attach the script to a UIPanel and drag a widget as the target, it will automatically
/// assign the proper render queue for the children inside. If instead you are using a UIPanel
/// and attach the script to children widgets, you would want type: RenderType.MANUAL
/// 
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
	public enum RenderType {
		FRONT,
		BACK,
		MANUAL
		}
	
	public RenderType m_type; 
	public int renderQueue = 3000;
	public UIWidget m_target;
	public bool debug;
	
	Renderer[] _renderers;
	int _lastQueue;

	void Start ()
	{
		// Collected once, so renderers added as children later are not updated.
		_renderers = GetComponentsInChildren<Renderer>();
	}

	void FixedUpdate ()
	{
		// automatically set the queue for children in the panel 
		if(m_type != RenderType.MANUAL)
		{
			if (m_target == null || m_target.drawCall == null)
			{
				if (debug) Debug.Log("No draw calls for target: " + m_target + " at: " + gameObject);
				return;
			}
			
			renderQueue = m_target.drawCall.renderQueue;
			// A draw call at 3000 gives 3001 for FRONT and 2999 for BACK.
			renderQueue += (m_type == RenderType.FRONT) ? 1 : -1;
		}
		
		// _lastQueue starts at 0, so any non-zero queue is applied on the first step; after that,
		// materials are touched only when the value changes.
		if(_lastQueue != renderQueue)
		{
			if (debug) Debug.Log("set render queue: " + renderQueue + " at: " + gameObject);
			_lastQueue = renderQueue;

			foreach (Renderer childRenderer in _renderers)
			{
				childRenderer.material.renderQueue = _lastQueue;
			}
		}
	}
}
