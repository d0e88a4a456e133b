// Stand-in for Unity's QualitySettings (UnityEngine): Unity's six default levels; the chosen one is plain state.
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		static readonly string[] m_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 5;

		public static string[] names { get { return (string[])m_Names.Clone(); } }

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			level = Mathf.Clamp(index, 0, m_Names.Length - 1);
		}

		internal static void Reset()
		{
			level = 5;
		}
	}
}
