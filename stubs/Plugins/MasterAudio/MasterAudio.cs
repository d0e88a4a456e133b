// Stand-in for Master Audio: the game only imports its namespace.
namespace DarkTonic.MasterAudio
{
	internal class MasterAudioPlaceholder
	{
	}
}
