/*
 * Draws one IMGUI entry per situation input each frame, showing the variable's value plus either
 * buttons that set it at once or a text field whose text is kept per variable between frames.
 * Start Situation writes the non-empty texts, clears the situation, disables this component,
 * restores Time.timeScale to 1 and notifies the SituationController.
 */
using System.Collections.Generic;
using UnityEngine;
using Situations;

/// <summary>
/// Testing overlay shown while a situation waits on its inputs: a button per choice (True/False
/// for Boolean inputs) or a text field, then "Start Situation" resumes the game.
/// </summary>
public class GUITestInputOverlay : MonoBehaviour
{
	SituationPrimaryObject situationPrimaryObj;
	Dictionary<VariableObject, string> enteredTexts = new Dictionary<VariableObject, string>();

	public void SetSituationPrimaryObj(SituationPrimaryObject situationPrimaryObj)
	{
		this.situationPrimaryObj = situationPrimaryObj;
		// Drops texts typed for an earlier situation.
		enteredTexts.Clear();
	}

	void OnGUI()
	{
		if (situationPrimaryObj == null)
		{
			return;
		}

		GUILayout.Label("Situation " + situationPrimaryObj.ID + " needs its inputs");
		foreach (SituationInputObject input in situationPrimaryObj.Inputs)
		{
			VariableObject varObj = input.VariableObj;
			GUILayout.Label(varObj.Name + " = " + (varObj.WasSet ? varObj.GetValObject().ToString() : "(unset)"));

			List<string> options = input.ChoiceOptions;
			if (varObj.ObjectType == VariableObject.VariableType.Boolean)
			{
				// Boolean variables always get True and False buttons, and any choice options they
				// carry are ignored.
				options = new List<string> { bool.TrueString, bool.FalseString };
			}

			if (options != null && options.Count > 0)
			{
				foreach (string option in options)
				{
					if (GUILayout.Button(varObj.Name + ": " + option))
					{
						varObj.SetValUsingExistingObjectType(option);
					}
				}
			}
			else
			{
				string text;
				// A new variable leaves text null, so its field starts empty.
				enteredTexts.TryGetValue(varObj, out text);
				GUI.SetNextControlName(varObj.Name);
				enteredTexts[varObj] = GUILayout.TextField(text ?? string.Empty);
			}
		}

		if (GUILayout.Button("Start Situation"))
		{
			foreach (KeyValuePair<VariableObject, string> entered in enteredTexts)
			{
				// Empty fields leave the variable unchanged, for example a value set earlier by a
				// button.
				if (entered.Value != string.Empty)
				{
					entered.Key.SetValUsingExistingObjectType(entered.Value);
				}
			}
			situationPrimaryObj = null;
			// Disabling the component stops OnGUI from drawing.
			enabled = false;
			Time.timeScale = 1;
			GlobalStorage.Instance.SitutationController.InputsReceived();
		}
	}
}
