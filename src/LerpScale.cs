using UnityEngine;

public class LerpScale : MonoBehaviour
{
	/// <summary>
	/// The scale amount.
	/// </summary>
	public float scaleAmount = 1.1f;
	
	
	/// <summary>
	/// Pulses scale by scaleAmount, relative to the start scale, every 0.7 s, back and forth
	/// forever.
	/// </summary>
	private void Start()
	{
		// Create and start a looping scale tween.
		 Go.to( transform, 0.7f, new GoTweenConfig()
			.scale( scaleAmount, true )
			.setEaseType( GoEaseType.QuadInOut )
			.setIterations( -1, GoLoopType.PingPong )
		);
	}
}
