// Stand-in for the Parse SDK's ParseInitializeBehaviour, the component of the prefab that starts the SDK; the local server stand-in needs no keys.
using UnityEngine;

namespace Parse
{
	public class ParseInitializeBehaviour : MonoBehaviour
	{
	}
}
