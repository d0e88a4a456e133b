// Stand-in for 2D Toolkit's tk2dSprite: which sprite of a collection it shows, its colour and scale.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	// -1 when the name is not in the collection.
	public int GetSpriteIdByName(string name)
	{
		return Collection == null ? -1 : Collection.spriteNames.IndexOf(name);
	}
}
