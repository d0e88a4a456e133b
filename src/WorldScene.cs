using UnityEngine;

/// <summary>
/// Root of the world level; makes itself the active world scene.
/// </summary>
public class WorldScene : MonoBehaviour
{
	private void Awake()
	{
		GlobalStorage.Instance.WorldData.SetActiveWorldScene(this);
	}
}
