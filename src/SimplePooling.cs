/*
 * Spawns pooled clones at random XY points within 6 units of the origin and records them in order.
 * DespawnPrefab returns the most recent one to LeanPool and does nothing when none remain.
 */
using System.Collections.Generic;
using Lean;
using UnityEngine;

public class SimplePooling : MonoBehaviour
{
	public GameObject Prefab;

	private List<GameObject> clones = new List<GameObject>();

	public void SpawnPrefab()
	{
		Vector3 position = (Vector3)Random.insideUnitCircle * 6.0f;
		GameObject clone = LeanPool.Spawn(Prefab, position, Quaternion.identity);
		clones.Add(clone);
	}

	public void DespawnPrefab()
	{
		if (clones.Count > 0)
		{
			int index = clones.Count - 1;
			GameObject clone = clones[index];
			clones.RemoveAt(index);
			LeanPool.Despawn(clone, 0.0f);
		}
	}
}
