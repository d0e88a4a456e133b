/*
 * Spawns one copy of the assigned prefab when this object starts.
 */
using UnityEngine;

public class LoadPrefabAtRuntime : MonoBehaviour 
{
	public GameObject prefab;
	
	void Start () 
	{
		Instantiate(prefab);
	}
	
}
