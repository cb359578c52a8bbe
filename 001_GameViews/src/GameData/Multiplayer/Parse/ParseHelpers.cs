using Parse;
using System.Threading.Tasks;

namespace GameData.Multiplayer.Parse
{
	public static class ParseHelpers
	{
		public static ParseACL defaultACL
		{
			get {
				var currentUser = ParseUser.CurrentUser;
				// The owner gets read and write access. With no user logged in, only public read
				// is granted, which leaves the object unwritable by anyone.
				ParseACL defACL = (currentUser != null) ? (new ParseACL(currentUser)) : (new ParseACL());
		        defACL.PublicReadAccess = true;
		        defACL.PublicWriteAccess = false; // Only write access to own data via the user ACL
				return defACL;
			}
		}


		public static void LogParseResponseErrors( Task parseResponse )
		{
			if (parseResponse.Exception == null)
			{
				return;
			}
			foreach(var e in parseResponse.Exception.InnerExceptions)
			{
				// Framework calls can fail for various reasons, these are being logged as warnings, and failing softly
				string errMessage =  e.Message != null ? e.Message : "No description provided";
				if (e is ParseException)
				{
					string errCode = (e as ParseException).Code.ToString();
					Utils.Log(Utils.LogType.Warning, string.Format("Parse call failed with ParseException: {0}: {1}", errCode, errMessage));
				}
				else
				{
					Utils.Log(Utils.LogType.Warning, string.Format("Parse call failed with Exception: {0}", errMessage));
				}
				// Only the first inner exception is logged, to keep a single warning per failed
				// call.
				break;
			}
		}
	}
}
