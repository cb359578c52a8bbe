// Stand-in for the Parse SDK's ParseFile: bytes saved by the local server stand-in, which hands back a file:// URL.
using System;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		byte[] _data;

		public ParseFile(string name, byte[] data)
		{
			Name = name;
			_data = data;
		}

		internal ParseFile(string name, Uri url)
		{
			Name = name;
			Url = url;
		}

		public string Name { get; private set; }

		/// <summary>Null until the file is saved.</summary>
		public Uri Url { get; private set; }

		public Task SaveAsync()
		{
			return Task.Run(() =>
			{
				Url = LocalParseServer.SaveFile(Name, _data);
			});
		}
	}
}
