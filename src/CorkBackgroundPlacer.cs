/*
 * Builds a horizontal cork background from randomly chosen middle pieces, closed by a right end
 * piece, and lays a row of slightly jittered lamps across the same span. The running x offsets for
 * pieces and lamps are fields. A second call to CreateMinWidth therefore continues each row from
 * where the last call stopped, instead of starting again at zero.
 */
using UnityEngine;

public class CorkBackgroundPlacer : MonoBehaviour 
{

	public Transform corkContainer;
	public GameObject bgL;
	public GameObject bgR;
	public GameObject[] bgMids;
	
	public GameObject lamp;
	public Transform lampContainer;
	
	float lampWidth=700;
	float midPieceWidth=242;
	float aggregateXPosLamp;
	float aggregateXPos;
	
	int lastRandomNumber;
	
	public float CreateMinWidth(float minWidth)
	{
		//Background has extremity walls, so account for that in triple spawn width
		minWidth -= 175f;
		// Worked example: minWidth 1000 becomes 825, and 825 / 242 = 3.41 rounds up to 4 pieces,
		// returning 968. Lamps are ceil(825 / 700) = 2.
		int numMidPiecesToSpawn = Mathf.CeilToInt(minWidth/midPieceWidth);
		SpawnMiddlePieces(numMidPiecesToSpawn);
		
		SpawnLamps(Mathf.CeilToInt(minWidth/lampWidth));
		
		// The result counts only whole middle pieces, so it can exceed the requested width minus
		// 175 by up to one piece.
		return numMidPiecesToSpawn*midPieceWidth;
	}

	void SpawnMiddlePieces(int numMidPiecesToSpawn)
	{
		for(int i=0;i<numMidPiecesToSpawn;i++)
		{
			
			// The integer Random.Range excludes its maximum, so the index always lies within
			// bgMids.
			GameObject go = Instantiate(bgMids[GenerateRandomNumber(0, bgMids.Length)]) as GameObject;
			go.transform.SetParent(corkContainer, false);
			Vector3 pos = go.transform.localPosition;
			pos.x+=aggregateXPos;
			go.transform.localPosition = pos;
			
			
			aggregateXPos+=midPieceWidth;
		}

		// The end piece sits at the offset just after the last middle piece, and that offset is
		// not advanced past it.
		GameObject endPiece = Instantiate(bgR) as GameObject;
		endPiece.transform.SetParent(corkContainer, false);
		Vector3 endPos = endPiece.transform.localPosition;
		endPos.x+=aggregateXPos;
		endPiece.transform.localPosition = endPos;
		
	}
	
	
	void SpawnLamps(int numLampsToSpawn)
	{
		for(int i=0;i<numLampsToSpawn;i++)
		{
			
			GameObject go = Instantiate(lamp) as GameObject;
			go.transform.SetParent(lampContainer, false);
			Vector3 pos = go.transform.localPosition;
			pos.x+=aggregateXPosLamp;
			// Each lamp gets a random lift of 0 to 15 units and a tilt of up to 2.5 degrees either
			// way.
			pos.y+=Random.Range(0f, 15f);
			go.transform.localPosition = pos;
			
			go.transform.localRotation = Quaternion.Euler(0,0, Random.Range(-2.5f, 2.5f));
			
			aggregateXPosLamp+=lampWidth;
		}
	}
	
	/// <summary>
	/// Rerolls until the result differs from the previous one, so the same middle piece is not
	/// picked twice in a row when there are at least two choices. For a range only one wide the
	/// repeat is accepted, which avoids endless recursion. lastRandomNumber starts at 0, so index 0
	/// cannot be the very first pick.
	/// </summary>
	int GenerateRandomNumber(int min, int max)
	{
		int randomNumber = Random.Range(min, max);
		
		if(randomNumber == lastRandomNumber && max - min > 1)
			return GenerateRandomNumber(min, max);
		else
		{
			lastRandomNumber = randomNumber;
			return 	randomNumber;
		}
	}

	
}
