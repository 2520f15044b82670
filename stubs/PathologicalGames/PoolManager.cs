// Stand-in for the PoolManager store asset, which no registry serves: a pool is a GameObject of its
// name holding a SpawnPool, made on first use, and Spawn makes a new object under it (no reuse).
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		public SpawnPool this[string poolName]
		{
			get
			{
				foreach (GameObject pool in PlayerLoop.objects)
				{
					SpawnPool spawnPool = pool.GetComponent<SpawnPool>();
					if (spawnPool && pool.name == poolName)
						return spawnPool;
				}
				return new GameObject(poolName).AddComponent<SpawnPool>();
			}
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public ParticleSystem Spawn (ParticleSystem prefab, Vector3 pos, Quaternion rot)
		{
			GameObject spawned = new GameObject(prefab.name);
			spawned.transform.position = pos;
			spawned.transform.rotation = rot;
			spawned.transform.parent = transform;
			return spawned.AddComponent<ParticleSystem>();
		}
	}
}
