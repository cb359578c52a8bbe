/// <summary>
/// Three timer states, Stopped, Paused and Playing, numbered 0 to 2.
/// </summary>
public enum TimerState
{
	Stopped,
	Paused,
	Playing
}
