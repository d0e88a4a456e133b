using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area on the XZ plane. Its corners are the child transforms in order or, when it has no
/// children, the serialized points (local to this transform).
/// </summary>
public class Polygone : MonoBehaviour
{
	[SerializeField]
	private List<Vector3> points = new List<Vector3>();

	private List<Vector2> GetWorldPointsXZ()
	{
		List<Vector2> result = new List<Vector2>();
		if (transform.childCount > 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Vector3 p = transform.GetChild(i).position;
				result.Add(new Vector2(p.x, p.z));
			}
		}
		else
		{
			for (int i = 0; i < points.Count; i++)
			{
				Vector3 p = transform.TransformPoint(points[i]);
				result.Add(new Vector2(p.x, p.z));
			}
		}
		return result;
	}

	/// <summary>
	/// Even-odd rule on x and z; y is ignored.
	/// </summary>
	public bool WorldPointIsInPolygon(Vector3 worldPoint)
	{
		List<Vector2> poly = GetWorldPointsXZ();
		bool inside = false;
		for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
		{
			if ((poly[i].y > worldPoint.z) != (poly[j].y > worldPoint.z) &&
				worldPoint.x < (poly[j].x - poly[i].x) * (worldPoint.z - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
			{
				inside = !inside;
			}
		}
		return inside;
	}

	/// <summary>
	/// Returns the edge nearest to the (x, z) point as (x1, z1, x2, z2).
	/// </summary>
	public Vector4 GetClosestEdgeToPoint(Vector2 point)
	{
		List<Vector2> poly = GetWorldPointsXZ();
		Vector4 closestEdge = Vector4.zero;
		float closestDistance = Mathf.Infinity;
		for (int i = 0; i < poly.Count; i++)
		{
			Vector2 next = poly[(i + 1) % poly.Count];
			Vector4 edge = new Vector4(poly[i].x, poly[i].y, next.x, next.y);
			float distance = Vector2.Distance(GetClosestPointOnEdge(point, edge), point);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestEdge = edge;
			}
		}
		return closestEdge;
	}

	public Vector2 GetClosestPointOnEdge(Vector2 point, Vector4 edge)
	{
		Vector2 a = new Vector2(edge.x, edge.y);
		Vector2 b = new Vector2(edge.z, edge.w);
		Vector2 ab = b - a;
		float lengthSquared = ab.x * ab.x + ab.y * ab.y;
		if (lengthSquared == 0f)
		{
			return a;
		}
		float t = Mathf.Clamp(((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / lengthSquared, 0f, 1f);
		return a + ab * t;
	}
}
