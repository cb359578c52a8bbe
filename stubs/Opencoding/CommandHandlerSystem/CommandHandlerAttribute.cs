// Stand-in for the Opencoding console's [CommandHandler] attribute: marks a method as a console command.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandHandlerAttribute : Attribute
	{
		public string Description { get; set; }
	}
}
