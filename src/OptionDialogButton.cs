/*
 * Option button that shows its text on either a TextMeshPro or the inherited text mesh, choosing
 * one from GameLogic.USE_TEXT_MESH_PRO and hiding the other.
 */
using UnityEngine;

public class OptionDialogButton : tk2dUITextAndItem
{
	public tk2dSprite defaultSprite;
	public tk2dSprite hoverSprite;

	public TMPro.TextMeshPro textMeshPro;


	private bool wasSetup = false;

	private bool useTextMeshPro = true;

	/// <summary>
	/// The entry this button stands for; OptionsBubble reads it back to know which choice was made.
	/// </summary>
	public DialogEntryObject DialogEntryObj {get; set;}

	void Awake()
	{
		if(!wasSetup)
		{
			Setup();
		}
	}
	void Setup()
	{
		wasSetup = true;
		useTextMeshPro = GameLogic.USE_TEXT_MESH_PRO;
		if(textMeshPro!=null)
		{
			textMeshPro.gameObject.SetActive(useTextMeshPro);
		}
		if(textMesh!=null)
		{
			textMesh.gameObject.SetActive(!useTextMeshPro);
		}
    }
	public void SetOptionText(string text)
    {
		// SetOptionText may run before Awake; wasSetup makes sure the mode is read once, whichever
		// comes first.
		if(!wasSetup)
		{
			Setup();
		}
        if (!useTextMeshPro)
        {
            SetText(text);
        }
		else
		{
			textMeshPro.text = text;
		}
    }	
}
