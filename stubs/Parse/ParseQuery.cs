// Stand-in for the Parse SDK's ParseQuery<T>: filters the objects of one class kept by the local server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string _className;
		readonly IList<Func<JObject, bool>> _constraints = new List<Func<JObject, bool>>();

		internal ParseQuery(string className)
		{
			_className = className;
		}

		/// <summary>A new query that also requires the field to equal the value (pointers match by class and id).</summary>
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var encoded = ParseCodec.Encode(value);
			var query = new ParseQuery<T>(_className);
			foreach (var constraint in _constraints)
			{
				query._constraints.Add(constraint);
			}
			query._constraints.Add(row => row[key] != null && JToken.DeepEquals(row[key], encoded));
			return query;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.Run<IEnumerable<T>>(() => LocalParseServer.Find(_className, row => _constraints.All(c => c(row)))
				.Select(row => (T)ParseObject.FromServerRow(_className, row)).ToList());
		}

		/// <summary>Fails with ObjectNotFound when no object of the class has the id.</summary>
		public Task<T> GetAsync(string objectId)
		{
			return Task.Run(() => (T)ParseObject.FromServerRow(_className, LocalParseServer.Get(_className, objectId)));
		}
	}
}
