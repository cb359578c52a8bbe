/*
 * Implements the function nodes of a small expression language used by the story logic. Each class
 * wraps its operands as LogicValue objects built from raw definitions at construction, then
 * computes its result in EvaluateInContext against a LogicContext. Binary operators coerce both
 * operands to 64-bit integers before comparing or computing. Increment reads a named context
 * variable, adds a fixed amount and writes it back. A building-block call evaluates its arguments
 * in the caller's scope, then pushes a new scope and binds them. It runs the named block through
 * the StoryChunk that owns the context, reads the context's return value and pops the scope.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Teltedor
{
	public class BinaryLogicFunction : LogicFunction
	{
		enum Operator { And, Or, Equals, NotEquals, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, Add, Subtract, Multiply, Divide, Mod }
		/// <summary>
		/// Maps the function name to its operator. The constructor indexes this dictionary
		/// directly, so an unknown name throws KeyNotFoundException; IsOperatorName lets callers
		/// check a name first.
		/// </summary>
		private static Dictionary<string, Operator> operatorNames = new Dictionary<string, Operator>{{"And", Operator.And}, {"Or", Operator.Or}, {"Equals", Operator.Equals }, {"NotEquals", Operator.NotEquals }, {"GreaterThan", Operator.GreaterThan }, {"GreaterThanOrEqualTo", Operator.GreaterThanOrEqualTo }, {"LessThan", Operator.LessThan }, {"LessThanOrEqualTo", Operator.LessThanOrEqualTo }, {"Add", Operator.Add },  {"Subtract", Operator.Subtract },  {"Multiply", Operator.Multiply },  {"Divide", Operator.Divide },  {"Mod", Operator.Mod }};

		private Operator op;
		private LogicValue value1;
		private LogicValue value2;

		public BinaryLogicFunction(string funcName, List<object> parameters)
		{
			op = operatorNames[funcName];
			// The parameter list needs at least two entries: index 0 is the left operand and index
			// 1 the right.
			value1 = LogicValue.CreateWithDefinition(parameters[0]);
			value2 = LogicValue.CreateWithDefinition(parameters[1]);
		}

		public static bool IsOperatorName( string operatorName )
		{
			return operatorNames.ContainsKey( operatorName );
		}

		public override object EvaluateInContext( LogicContext context )
		{
			object obj1 = value1.EvaluateInContext( context );
			object obj2 = value2.EvaluateInContext( context );

			// A null operand is logged and counts as 0, so GreaterThan with a null left operand
			// and 5 on the right yields false. Convert.ToInt64 rounds doubles to the nearest
			// integer with ties to even (2.5 becomes 2, 3.7 becomes 4), turns bools into 1 or 0,
			// and parses strings as integers.
			long val1 = 0;
            long val2 = 0;

			if (obj1 == null)
			{
				Debug.LogError("Argument to binary logic function don't exist");
			}
			else
			{
                val1 = System.Convert.ToInt64(obj1);    
			}

            if (obj2 == null)
            {
                Debug.LogError("Argument to binary logic function don't exist");
            }
            else
            {
                val2 = System.Convert.ToInt64(obj2);
            }

			// Equality compares the integer forms, so operands of 3.2 and 3 both become 3 and
			// count as equal.
			if(op == Operator.Equals || op == Operator.NotEquals)
			{
				bool equal = (val1 == val2);

				if(op == Operator.NotEquals) {
					return !equal;
				} else {
					return equal;
				}
			}
			else if(op == Operator.And || op == Operator.Or)
			{
				// Any nonzero value is true. Both operands were already evaluated above, so And
				// and Or never skip evaluating the second operand.
				bool canVal1 = (val1 != 0 ? true : false );
				bool canVal2 = (val2 != 0 ? true : false );

				if(op == Operator.And)
				{
					return canVal1 && canVal2;
				}
				else 
				{
					return canVal1 || canVal2;
				}
			}
			else if(op == Operator.GreaterThan || op == Operator.GreaterThanOrEqualTo || op == Operator.LessThan || op == Operator.LessThanOrEqualTo)
			{
				if(op == Operator.GreaterThan)
				{
					return val1 > val2;
				}
				else if(op == Operator.GreaterThanOrEqualTo)
				{
					return val1 >= val2;
				}
				else if(op == Operator.LessThan)
				{
					return val1 < val2;
				}
				else if(op == Operator.LessThanOrEqualTo)
				{
					return val1 <= val2;
				}
			}
			else if(op == Operator.Add || op == Operator.Subtract || op == Operator.Multiply || op == Operator.Divide || op == Operator.Mod )
			{
				// Results are boxed longs. Division truncates toward zero (-7 / 2 gives -3, -7 % 2
				// gives -1), and a zero right operand throws DivideByZeroException.
				if(op == Operator.Add)
				{
					return val1 + val2;
				}
				else if(op == Operator.Subtract)
				{
					return val1 - val2;
				}
				else if(op == Operator.Multiply)
				{
					return val1 * val2;
				}
				else if(op == Operator.Divide)
				{
					return val1 / val2;
				}
				else if(op == Operator.Mod)
				{
					return val1 % val2;
				}
			}

			// Every Operator member is handled above, so this is only a fallback that returns an
			// int 0.
			Debug.LogError("Operator not found?");
			return 0;
		}
	}

	public class IncrementLogicFunction : LogicFunction
	{
		LogicValue variableNameValue;
		int incValue;

		public IncrementLogicFunction( List<object> parameters, int amount )
		{
			variableNameValue = LogicValue.CreateWithDefinition( parameters[0] );
			incValue = amount;
		}

		public override object EvaluateInContext( LogicContext context )
		{
			// The first parameter evaluates to the variable's name, and the amount is fixed at
			// construction. With the variable at 4 and an amount of 1, it stores 5 and returns 5.
			string variableName = variableNameValue.EvaluateAsStringInContext( context );
			int variableVal = context.GetVariableAsInt(variableName);
			variableVal += incValue;
			context.SetVariable( variableName, variableVal );
			return variableVal;
		}
	}

	public class Log10LogicFunction : LogicFunction
	{
		LogicValue value;

		public Log10LogicFunction( List<object> parameters )
		{
			value = LogicValue.CreateWithDefinition( parameters[0] );
		}

		public override object EvaluateInContext( LogicContext context )
		{
			object obj = value.EvaluateInContext( context );

			float theValue = 0;
			
			if(obj == null) 
			{
				Debug.LogError("Argument to binary logic function don't exist");
			}
			else
			{
                theValue = Utils.Convert.ChangeType<float>(obj);
			}

			// Returns the floor of the base-10 logarithm: 250 gives log10 of about 2.398, so 2;
			// 0.05 gives about -1.301, so -2.
			return Mathf.FloorToInt(Mathf.Log10(theValue));
		}
	}

	public class NotLogicFunction : LogicFunction
	{
		LogicValue value;

		public NotLogicFunction( List<object> parameters )
		{
			value = LogicValue.CreateWithDefinition( parameters[0] );
		}

		public override object EvaluateInContext( LogicContext context )
		{
			// Convert.ToBoolean treats any nonzero number as true and accepts only "True" or
			// "False" text for strings.
			bool val = value.EvaluateAsBoolInContext( context );

			return !val;
		}
	}

	public class BuildingBlockFunction : LogicFunction
	{
		private string buildingBlockName;
		private Dictionary<string, LogicValue> parameters;

		public BuildingBlockFunction( string buildingBlockName, Dictionary<string, object> parameters )
		{
			this.buildingBlockName = buildingBlockName;
			// Each raw parameter definition is wrapped as a LogicValue under its parameter name,
			// ready to be evaluated on each call.
			this.parameters = new Dictionary<string, LogicValue>(parameters.Count);

			foreach( KeyValuePair<string, object> param in parameters )
			{
				this.parameters[param.Key] = LogicValue.CreateWithDefinition(param.Value);
			}
		}

		public override object EvaluateInContext( LogicContext context )
		{
			// Evaluate all arguments in the original context
			Dictionary<string, object> argumentsValues = new Dictionary<string, object>();
			// Arguments are evaluated before the new scope is pushed. This way, an argument that
			// refers to the caller's own building-block parameters reads the caller's values, not
			// the new bindings.
			foreach( KeyValuePair<string, LogicValue> kvp in parameters )
			{
				string paramName = kvp.Key;
				object argumentValue = kvp.Value.EvaluateInContext( context );
				argumentsValues[paramName] = argumentValue;
			}

			// Push a new scope so we don't break the existing one.
			context.PushBuildingBlockScope();

			// Set all parameters to their arguments as new scoped variables
			foreach( KeyValuePair<string, object> kvp in argumentsValues )
			{
				context.SetBuildingBlockValueForParamName( kvp.Value, kvp.Key );
			}
		
			// Evaluate the building block as if inside the existing context
			if( context.contextOwner != null )
			{
				// The block runs through the StoryChunk that owns this context. If there is no
				// owner, nothing runs, but ReturnValue is still read and the scope is still
				// popped.
				StoryChunk parentChunk = context.contextOwner as StoryChunk;
				parentChunk.EvaluateBuildingBlock( buildingBlockName );
			}

			// The result is read while the block's scope is still pushed. The pop afterwards makes
			// the caller's scope current again.
			object returnValue = context.ReturnValue;

			context.PopBuildingBlockScope();

			return returnValue;
		}
	}

}
