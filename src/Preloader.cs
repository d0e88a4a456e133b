/*
 * Keeps one instance alive across scene loads and caches prefabs by resource path; callers add
 * paths first, then look them up, getting null for paths never added.
 */
using UnityEngine;
using System.Collections.Generic;

public class Preloader : MonoBehaviour {
	private static Preloader _instance;
	private Dictionary<string, GameObject> preloadedPrefabs = new Dictionary<string, GameObject> ();

	public static Preloader Instance {
		get { return _instance; }
	}
	
	void Awake() {
		// The first instance to wake claims the singleton, and later copies destroy their own
		// object.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (_instance != this) {
			Destroy(gameObject);
		}
	}

	public void AddPreloadedPrefab (string path) {
		GameObject prefab = (GameObject) Resources.Load (path, typeof(GameObject));
		AddPreloadedPrefab (path, prefab);
	}

	public void AddPreloadedPrefab (string path, GameObject go) {
		// Dictionary.Add throws if this path is already cached.
		preloadedPrefabs.Add (path, go);
	}

	public GameObject GetPreloadPrefabByPath (string path) {
		if (preloadedPrefabs.ContainsKey (path)) {
			return preloadedPrefabs [path];
		}

		return null;
	}
}
