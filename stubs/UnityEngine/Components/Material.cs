// Stand-in for Unity's Material and Shader (UnityEngine): named shader properties kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		internal Shader() { }

		/// <summary>
		/// Any name gives a shader here, made once and then reused; Unity's Shader.Find gives null
		/// for a name it has no shader for.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = -1;
		// Replaced, never changed in place, so a field-by-field copy of the material keeps its own values.
		private Dictionary<string, object> props = new Dictionary<string, object>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			props = source.props;
			name = source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }

		private T Get<T>(string name, T missing)
		{
			object v;
			return props.TryGetValue(name, out v) && v is T ? (T)v : missing;
		}

		private void Set(string name, object value)
		{
			Dictionary<string, object> copy = new Dictionary<string, object>(props);
			copy[name] = value;
			props = copy;
		}
	}
}
