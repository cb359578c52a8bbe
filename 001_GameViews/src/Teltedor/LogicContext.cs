using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Teltedor
{
	/// <summary>
	/// The state that story logic reads and writes: variables, read counts of stitches, the
	/// current index of each sequence, and the scopes of the building blocks being run. Saved as
	/// {"Variables", "ReadCounts", "SequenceElementIndices"}, in full or as a diff.
	/// </summary>
	public class LogicContext
	{
		public object contextOwner;
		public Dictionary<string, object> variables = new Dictionary<string, object>();
		public Dictionary<string, int> ReadCounts = new Dictionary<string, int>();
		public Dictionary<string, int> SequenceElementIndices = new Dictionary<string, int>();

		private List<Dictionary<string, object>> buildingBlockScopes = new List<Dictionary<string, object>>();
		private List<object> returnValues = new List<object>();

		public LogicContext( object contextOwner = null )
		{
			this.contextOwner = contextOwner;
		}

		public LogicContext Copy()
		{
			LogicContext copy = new LogicContext( contextOwner );
			copy.variables = new Dictionary<string, object>( variables );
			copy.ReadCounts = new Dictionary<string, int>( ReadCounts );
			copy.SequenceElementIndices = new Dictionary<string, int>( SequenceElementIndices );
			return copy;
		}

		public void MergeWithVariablesFromDictionary( IDictionary<string, object> variablesToMerge )
		{
			foreach( KeyValuePair<string, object> kvp in variablesToMerge )
			{
				variables[kvp.Key] = kvp.Value;
			}
		}

		/// <summary>
		/// Null for a variable never set.
		/// </summary>
		public object GetVariable( string variableName )
		{
			return variables.GetOrDefault( variableName );
		}

		public void SetVariable( string variableName, object value )
		{
			variables[variableName] = value;
		}

		/// <summary>
		/// 0 for a variable never set; a bool gives 0 or 1.
		/// </summary>
		public int GetVariableAsInt( string variableName )
		{
			return System.Convert.ToInt32( GetVariable( variableName ) );
		}

		public JToken tokenOfData
		{
			get {
				return TokenOfDataAsDiffFrom( new LogicContext() );
			}
			set {
				variables.Clear();
				ReadCounts.Clear();
				SequenceElementIndices.Clear();
				ApplyDiffFromToken( value );
			}
		}

		/// <summary>
		/// Only the entries that are new or changed since previousContext. Nothing is ever removed
		/// from a context, so applying the diff to a copy of previousContext gives this one.
		/// </summary>
		public JToken TokenOfDataAsDiffFrom( LogicContext previousContext )
		{
			JObject token = new JObject();
			token["Variables"] = Diff( variables, previousContext.variables );
			token["ReadCounts"] = Diff( ReadCounts, previousContext.ReadCounts );
			token["SequenceElementIndices"] = Diff( SequenceElementIndices, previousContext.SequenceElementIndices );
			return token;
		}

		public void ApplyDiffFromToken( JToken token )
		{
			foreach( KeyValuePair<string, JToken> property in (JObject)token["Variables"] )
			{
				variables[property.Key] = Utils.JSON.ToObject( property.Value );
			}
			foreach( KeyValuePair<string, JToken> property in (JObject)token["ReadCounts"] )
			{
				ReadCounts[property.Key] = property.Value.ToObject<int>();
			}
			foreach( KeyValuePair<string, JToken> property in (JObject)token["SequenceElementIndices"] )
			{
				SequenceElementIndices[property.Key] = property.Value.ToObject<int>();
			}
		}

		static JObject Diff<T>( Dictionary<string, T> current, Dictionary<string, T> previous )
		{
			JObject diff = new JObject();
			foreach( KeyValuePair<string, T> kvp in current )
			{
				T previousValue;
				if( !previous.TryGetValue( kvp.Key, out previousValue ) || !Equals( previousValue, kvp.Value ) )
				{
					diff[kvp.Key] = new JValue( (object)kvp.Value );
				}
			}
			return diff;
		}

		/// <summary>
		/// Starts the parameter scope, and return value, of a building block that is called.
		/// </summary>
		public void PushBuildingBlockScope()
		{
			buildingBlockScopes.Add( new Dictionary<string, object>() );
			returnValues.Add( null );
		}

		public void PopBuildingBlockScope()
		{
			buildingBlockScopes.RemoveAt( buildingBlockScopes.Count - 1 );
			returnValues.RemoveAt( returnValues.Count - 1 );
		}

		/// <summary>
		/// A parameter of the innermost building block; null outside any block or for an unknown name.
		/// </summary>
		public object BuildingBlockValueForParamName( string paramName )
		{
			if( buildingBlockScopes.Count == 0 )
			{
				return null;
			}
			return buildingBlockScopes[buildingBlockScopes.Count - 1].GetOrDefault( paramName );
		}

		public void SetBuildingBlockValueForParamName( object value, string paramName )
		{
			buildingBlockScopes[buildingBlockScopes.Count - 1][paramName] = value;
		}

		/// <summary>
		/// The value the innermost building block returns; outside any block it is null and a set is ignored.
		/// </summary>
		public object ReturnValue
		{
			get {
				return ( returnValues.Count > 0 ) ? returnValues[returnValues.Count - 1] : null;
			}
			set {
				if( returnValues.Count > 0 )
				{
					returnValues[returnValues.Count - 1] = value;
				}
			}
		}
	}
}
