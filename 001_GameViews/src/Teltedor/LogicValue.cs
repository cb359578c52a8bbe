using UnityEngine;
using System.Collections.Generic;

namespace Teltedor
{
	/// <summary>
	/// Base for every evaluable node in story logic: literals, parameter references and functions.
	/// </summary>
	public abstract class LogicValue
	{
		protected LogicValue()
		{

		}

		/// <summary>
		/// Evaluates as the correct type as found in the context.
		/// </summary>
		/// <returns>The logic value.</returns>
		/// <param name="context">Context.</param>
		public abstract object EvaluateInContext( LogicContext context );

		/// <summary>
		/// Evaluates as a boolean, returning 0 or 1 if necessary.
		/// </summary>
		/// <returns>The as bool.</returns>
		/// <param name="context">Context.</param>
		public bool EvaluateAsBoolInContext( LogicContext context )
		{
			object result = EvaluateInContext( context );
			return System.Convert.ToBoolean( result );
		}

		/// <summary>
		/// Evaluates as string.
		/// </summary>
		/// <returns>The as string.</returns>
		/// <param name="context">Context.</param>
		public string EvaluateAsStringInContext( LogicContext context )
		{
			object result = EvaluateInContext( context );
			if( result == null )
			{
				return string.Empty;
			}
			return result.ToString();
		}

		/// <summary>
		/// Builds a node from parsed JSON. A dictionary becomes a function call or a parameter
		/// reference, and a string or number becomes a literal. Anything else, including a
		/// dictionary with neither form, gives null, which later evaluation will dereference.
		/// </summary>
		public static LogicValue CreateWithDefinition( object def )
		{
			if( def is Dictionary<string, object> )
			{
				Dictionary<string, object> hash = def as Dictionary<string, object>;
				if( LogicFunction.DictionaryContainsFunction( hash ))
				{
					return LogicFunction.CreateFunctionWithDefinition( hash );
				} 
				else 
				{
					if( hash.ContainsKey( "buildingBlockValue" ))
					{
						return new LogicBuildingBlockValue( hash["buildingBlockValue"] as string );
					}
				}
			} 
			else if( def is string || ObjectIsNumber( def ))
			{
				return new LogicLiteralValue( def );
			}

			return null;
		}

		/// <summary>
		/// Objects the is a primitive.
		/// </summary>
		/// <returns><c>true</c>, if is a primitive was objectd, <c>false</c> otherwise.</returns>
		/// <param name="obj">Object.</param>
		public static bool ObjectIsNumber( object obj )
		{
			// bool is accepted here so that true and false from the data become literals; the
			// binary operators then treat them as 1 and 0.
			return obj is long || obj is double || obj is int || obj is float || obj is bool;
		}
	}

	public class LogicLiteralValue : LogicValue
	{
		object value;

		public LogicLiteralValue( object val )
		{
			this.value = val;
		}

		public override object EvaluateInContext( LogicContext context )
		{
			return value;
		}
	}

	/// <summary>
	/// Reads a parameter of the innermost building block scope by name.
	/// </summary>
	public class LogicBuildingBlockValue : LogicValue
	{
		private string valueName;

		public LogicBuildingBlockValue( string val )
		{
			valueName = val;
		}

		public override object EvaluateInContext( LogicContext context )
		{
			return context.BuildingBlockValueForParamName( valueName );
		}
	}
}
