/*
 * Holds public references to the torch and weather managers.
 */
using UnityEngine; 
using SmoothMoves;

public class WorldController : MonoBehaviour 
{
	#region Fields
	public TorchManager torchManager;
	public WeatherManager weatherManager;
	#endregion
}
