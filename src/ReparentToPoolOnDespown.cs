/*
 * On despawn, moves this object under the named PoolManager pool's group transform.
 */
using UnityEngine;
using PathologicalGames;

public class ReparentToPoolOnDespown : MonoBehaviour 
{
	public string PoolName = "Pool";
	void OnDespawned ()
	{
		transform.parent = PathologicalGames.PoolManager.Pools[PoolName].group;
	}
}
