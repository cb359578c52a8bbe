// Stand-in for the Parse SDK's ParseACL: who may read and write an object, stored with it on the local server stand-in.
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseACL
	{
		const string PublicKey = "*";

		JObject _access = new JObject();

		public ParseACL()
		{
		}

		/// <summary>The owner may read and write.</summary>
		public ParseACL(ParseUser owner)
		{
			_access[owner.ObjectId] = new JObject { ["read"] = true, ["write"] = true };
		}

		public bool PublicReadAccess
		{
			get { return GetAccess(PublicKey, "read"); }
			set { SetAccess(PublicKey, "read", value); }
		}

		public bool PublicWriteAccess
		{
			get { return GetAccess(PublicKey, "write"); }
			set { SetAccess(PublicKey, "write", value); }
		}

		bool GetAccess(string who, string what)
		{
			return (bool?)_access[who]?[what] ?? false;
		}

		void SetAccess(string who, string what, bool allowed)
		{
			var entry = _access[who] as JObject ?? new JObject();
			if (allowed)
			{
				entry[what] = true;
			}
			else
			{
				entry.Remove(what);
			}
			_access[who] = entry;
		}

		internal JObject Encode()
		{
			return (JObject)_access.DeepClone();
		}

		internal static ParseACL Decode(JObject access)
		{
			return new ParseACL { _access = (JObject)access.DeepClone() };
		}
	}
}
