/*
 * Spawns prefab from the PathologicalGames pool named poolName at this transform, once at start
 * and then every spawnInterval seconds for as long as the coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
    public string poolName;
    public ParticleSystem prefab;

    public float spawnInterval = 1f;

    void Start()
    {
        StartCoroutine(ParticleSpawner());
    }

    IEnumerator ParticleSpawner()
    {
        while (true)
        {   
            PathologicalGames.PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);

            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
