using UnityEngine;

/// <summary>
/// Scene holder referenced by GameLogic; the code calls none of its members.
/// </summary>
public class GameLoader : MonoBehaviour
{
}
