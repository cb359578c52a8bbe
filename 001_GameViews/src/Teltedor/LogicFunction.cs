using System.Collections.Generic;

namespace Teltedor
{
	/// <summary>
	/// A function in the story data is a dictionary with one key naming it, and its parameters as
	/// the value: {"Add": [a, b]} (the binary operators), {"Increment": [variableName, amount]} and
	/// {"Decrement": [variableName, amount]} (amount a literal, 1 when left out; Increment by 0
	/// reads a variable), {"Log10": [a]}, {"Not": [a]}, {"BuildingBlock": [blockName,
	/// {paramName: argument}]}.
	/// </summary>
	public abstract class LogicFunction : LogicValue
	{
		public static bool DictionaryContainsFunction( Dictionary<string, object> dict )
		{
			return FunctionName( dict ) != null;
		}

		public static LogicFunction CreateFunctionWithDefinition( Dictionary<string, object> dict )
		{
			string funcName = FunctionName( dict );
			List<object> parameters = dict[funcName] as List<object>;

			if( BinaryLogicFunction.IsOperatorName( funcName ) )
			{
				return new BinaryLogicFunction( funcName, parameters );
			}
			if( funcName == "Increment" || funcName == "Decrement" )
			{
				int amount = ( parameters.Count > 1 ) ? System.Convert.ToInt32( parameters[1] ) : 1;
				return new IncrementLogicFunction( parameters, ( funcName == "Increment" ) ? amount : -amount );
			}
			if( funcName == "Log10" )
			{
				return new Log10LogicFunction( parameters );
			}
			if( funcName == "Not" )
			{
				return new NotLogicFunction( parameters );
			}
			return new BuildingBlockFunction( parameters[0] as string, ( parameters.Count > 1 ) ? parameters[1] as Dictionary<string, object> : new Dictionary<string, object>() );
		}

		static string FunctionName( Dictionary<string, object> dict )
		{
			foreach( string key in dict.Keys )
			{
				if( BinaryLogicFunction.IsOperatorName( key ) || key == "Increment" || key == "Decrement" || key == "Log10" || key == "Not" || key == "BuildingBlock" )
				{
					return key;
				}
			}
			return null;
		}
	}
}
