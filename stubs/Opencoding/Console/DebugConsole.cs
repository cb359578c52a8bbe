// Stand-in for the Opencoding console's DebugConsole component (the console prefab); the lines it would take are typed to Host, which hands them to CommandHandlers.RunCommandLine.
using UnityEngine;

namespace Opencoding.Console
{
	public class DebugConsole : MonoBehaviour
	{
	}
}
