// Stand-in for the Parse SDK's ParseAnalytics: events are stored by the local server stand-in.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseAnalytics
	{
		public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions)
		{
			return Task.Run(() => LocalParseServer.TrackEvent(name, dimensions));
		}
	}
}
