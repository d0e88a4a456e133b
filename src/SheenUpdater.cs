using UnityEngine;

/// <summary>
/// Shows the shared sheen material on its renderer; WorldData turns all sheens off during
/// conversations.
/// </summary>
public class SheenUpdater : MonoBehaviour
{
	private Renderer sheenRenderer;

	private void Start()
	{
		sheenRenderer = GetComponent<Renderer>();
		if (SheenMaterialController.instance != null)
		{
			sheenRenderer.sharedMaterial = SheenMaterialController.instance.SheenMat;
		}
		GlobalStorage.Instance.WorldData.AddSheenUpdater(this);
	}

	public void SetState(bool state)
	{
		sheenRenderer.enabled = state;
	}
}
