// Stand-in for Unity's TextAsset (UnityEngine): a text or binary file loaded through Resources.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), true))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
