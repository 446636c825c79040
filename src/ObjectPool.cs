/*
 * Reuses deactivated clones: GetObjectForType finds the template by name and returns a parked
 * clone named with the "(Clone)" suffix if there is one, else instantiates the template unless
 * onlyPooled, else gives null. PoolObject deactivates an object and parks it. Awake makes the
 * latest pool the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;
	public GameObject[] objectPrefabs;
	List<GameObject> pooledObjects = new List<GameObject> ();

	void Awake () {
		instance = this;
	}

	public GameObject GetObjectForType (string objectType, bool onlyPooled) {
		foreach (GameObject prefab in objectPrefabs) {
			if (prefab.name == objectType) {
				GameObject pooled = pooledObjects.Find (o => o.name == prefab.name + "(Clone)");
				if (pooled != null) {
					pooledObjects.Remove (pooled);
					pooled.SetActive (true);
					return pooled;
				}
				if (!onlyPooled)
					return Instantiate (prefab);
			}
		}
		return null;
	}

	public void PoolObject (GameObject obj) {
		obj.SetActive (false);
		pooledObjects.Add (obj);
	}
}
