// Stand-in for Unity's renderers (UnityEngine): Renderer with Unity's per-renderer material copies, Mesh/Sprite/LineRenderer state, Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// The renderers here keep their settings, materials and line points as plain state and draw
	/// nothing, unlike Unity's renderers.
	/// </summary>
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		// The copies this renderer made or was given through material/materials; Unity copies the others on first get.
		[NonSerialized] private List<Material> owned = new List<Material>();

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterials = Replace(0, value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m != null && !Owned.Contains(m))
				{
					m = new Material(m);
					m.name = sharedMaterial.name + " (Instance)";
					sharedMaterials = Replace(0, m);
					Owned.Add(m);
				}
				return m;
			}
			set { sharedMaterial = value; Owned.Add(value); }
		}

		public Material[] materials
		{
			get
			{
				Material[] ms = sharedMaterials;
				for (int i = 0; i < ms.Length; i++)
				{
					if (ms[i] != null && !Owned.Contains(ms[i]))
					{
						Material copy = new Material(ms[i]);
						copy.name = ms[i].name + " (Instance)";
						ms[i] = copy;
						Owned.Add(copy);
					}
				}
				sharedMaterials = ms;
				return ms;
			}
			set { sharedMaterials = value; Owned.AddRange(m_Materials); }
		}

		private List<Material> Owned { get { return owned ?? (owned = new List<Material>()); } }

		private Material[] Replace(int index, Material m)
		{
			Material[] ms = new Material[Math.Max(m_Materials.Length, index + 1)];
			Array.Copy(m_Materials, ms, m_Materials.Length);
			ms[index] = m;
			return ms;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];
		private float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[count];
			Array.Copy(positions, p, Math.Min(count, positions.Length));
			positions = p;
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view when
		/// called from OnDrawGizmos.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
