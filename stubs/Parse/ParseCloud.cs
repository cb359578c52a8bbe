// Stand-in for the Parse SDK's ParseCloud: runs a cloud function of the local server stand-in (CloudCode).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		/// <summary>The parameters reach the function as they would over the wire (numbers as long or double).</summary>
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return Task.Run(() =>
			{
				var request = (IDictionary<string, object>)ParseCodec.Decode(ParseCodec.Encode(parameters));
				var user = ParseUser.CurrentUser;
				return ParseCodec.ConvertTo<T>(CloudCode.Run(name, request, user != null ? user.ObjectId : null));
			});
		}
	}
}
