// Stand-in for the Opencoding console's CommandHandlers: registers [CommandHandler] methods and runs typed command lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
	public static class CommandHandlers
	{
		class Handler
		{
			public MethodInfo method;
			public object target;
		}

		static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

		const BindingFlags AnyMethod = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

		/// <summary>
		/// Registers the [CommandHandler] methods, public or private, of an object (its static ones too)
		/// or, given a Type, the static ones of that type. A later registration of a name replaces the earlier.
		/// </summary>
		public static void RegisterCommandHandlers(object handlerObject)
		{
			var type = handlerObject as Type ?? handlerObject.GetType();
			var target = handlerObject is Type ? null : handlerObject;
			foreach (var method in type.GetMethods(AnyMethod))
			{
				if (method.IsDefined(typeof(CommandHandlerAttribute), true) && (target != null || method.IsStatic))
				{
					handlers[method.Name] = new Handler { method = method, target = method.IsStatic ? null : target };
				}
			}
		}

		public static void UnregisterCommandHandlers(object handlerObject)
		{
			var type = handlerObject as Type ?? handlerObject.GetType();
			foreach (var entry in handlers.Where(h => h.Value.method.DeclaringType.IsAssignableFrom(type)
				&& (h.Value.target == null || h.Value.target == handlerObject)).ToList())
			{
				handlers.Remove(entry.Key);
			}
		}

		/// <summary>
		/// Runs "Name arg1 arg2" (a "quoted argument" may hold spaces; extra words join the last string
		/// argument). Prints the return value if any. An unknown name, a wrong number of arguments or an
		/// argument that does not parse prints a message and returns false, as does a command that throws.
		/// </summary>
		public static bool RunCommandLine(string line)
		{
			var words = Regex.Matches(line ?? "", "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
			if (words.Count == 0)
			{
				return false;
			}
			if (!handlers.TryGetValue(words[0], out Handler handler))
			{
				Debug.Log("Unknown command: " + words[0]);
				return false;
			}
			var parameters = handler.method.GetParameters();
			var args = words.Skip(1).ToList();
			if (args.Count > parameters.Length && parameters.Length > 0 && parameters.Last().ParameterType == typeof(string))
			{
				args[parameters.Length - 1] = string.Join(" ", args.Skip(parameters.Length - 1));
				args.RemoveRange(parameters.Length, args.Count - parameters.Length);
			}
			if (args.Count != parameters.Length)
			{
				Debug.Log("Usage: " + Usage(handler.method));
				return false;
			}
			var values = new object[args.Count];
			for (int i = 0; i < args.Count; i++)
			{
				try
				{
					values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					Debug.Log("Invalid argument \"" + args[i] + "\" for " + parameters[i].Name + ". Usage: " + Usage(handler.method));
					return false;
				}
			}
			try
			{
				var result = handler.method.Invoke(handler.target, values);
				if (handler.method.ReturnType != typeof(void))
				{
					Debug.Log(result);
				}
				return true;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return false;
			}
		}

		static string Usage(MethodInfo method)
		{
			var attribute = method.GetCustomAttribute<CommandHandlerAttribute>(true);
			return method.Name + string.Concat(method.GetParameters().Select(p => " <" + p.Name + ": " + p.ParameterType.Name + ">"))
				+ (attribute.Description != null ? " (" + attribute.Description + ")" : "");
		}
	}
}
