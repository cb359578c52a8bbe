namespace Teltedor
{
	/// <summary>
	/// Told by the story state of each variable that changes, with its new value.
	/// </summary>
	public interface IStoryVariableObserver
	{
		void OnVariableChanged( string variableName, object value );
	}
}
