// Stand-in for TextMesh Pro's TMPro.TextMeshPro: a text label with its own font material; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";

		private Material m_fontMaterial;

		// A per-instance copy, made on first use, as TextMesh Pro does.
		public Material fontMaterial
		{
			get
			{
				if (m_fontMaterial == null)
				{
					m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
				}
				return m_fontMaterial;
			}
		}

		public void ForceMeshUpdate()
		{
		}
	}
}
