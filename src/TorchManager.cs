using UnityEngine;

/// <summary>
/// The torch burns while the story leaves conversations for it; situations set the count.
/// </summary>
public class TorchManager : MonoBehaviour
{
	[SerializeField]
	private GameObject torchFire;
	private int conversationsRemaining;

	public void SetConversationsRemaining(int count)
	{
		conversationsRemaining = count;
		torchFire.SetActive(conversationsRemaining > 0);
	}
}
