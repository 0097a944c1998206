/*
 * Spawns a pooled clone at a random XY point within 6 units of the origin and at once hands it to
 * LeanPool.Despawn with DespawnDelay.
 */
using Lean;
using UnityEngine;

public class SimpleDelayedPooling : MonoBehaviour
{
    public GameObject Prefab;

    public float DespawnDelay = 1.0f;

    public void SpawnPrefab()
    {
        Vector3   position = (Vector3)Random.insideUnitCircle * 6.0f;
        GameObject clone    = LeanPool.Spawn(Prefab, position, Quaternion.identity);
        LeanPool.Despawn(clone, DespawnDelay);
    }
}
