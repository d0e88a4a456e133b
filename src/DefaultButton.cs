using UnityEngine;

/// <summary>
/// Marks the Button that ScreenManager selects when its screen becomes current.
/// </summary>
public class DefaultButton : MonoBehaviour
{
}
