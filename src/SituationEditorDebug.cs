/// <summary>
/// Hooks for the situation editor's debug view. There is no editor here, so they do nothing.
/// </summary>
public static class SituationEditorDebug
{
	public static void VariableAdded(VariableObject variableObj, bool isLocal)
	{
	}

	public static void VariableRemoved(VariableObject variableObj, bool isLocal)
	{
	}

	public static void NotReadyForSituationEditor()
	{
	}

	public static void CleanupSituationEditor()
	{
	}
}
