// We can't use Unity's built in tags since we don't have unlimited spaces
public class Tags
{
	/// <summary>
	/// Each string must match a tag name in the project exactly, including case.
	/// </summary>
	public const string UNTAGGED 					= "Untagged";
	public const string RESPAWN 					= "Respawn";
	public const string FINISH 						= "Finish";
	public const string EDITOR_ONLY 				= "EditorOnly";
	public const string MAIN_CAMERA 				= "MainCamera";
	public const string PLAYER 						= "Player";
	public const string GAME_CONTROLLER 	        = "GameController";
    /// <summary>
    /// These custom tags must also be added to the project's tag list.
    /// </summary>
    public const string FX_TEMPORAIRE               = "FxTemporaire";
    public const string PLAYER_CLICK_OCCLUDER       = "PlayerClickOccluder";
    public const string TEMP_NAV_MESH_ITEM_DESTROYABLE = "TempNavMeshItemDestroyable";
}
