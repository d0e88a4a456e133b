// Stand-in for the licence file server (StandaloneSecurity): always refuses; its settings file never holds the code that lets the game start.
namespace Servers
{
	public class LicenceServer
	{
		internal Reply Answer()
		{
			return Reply.Xml("<settings></settings>");
		}
	}
}
