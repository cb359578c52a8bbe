using Newtonsoft.Json.Linq;

namespace Teltedor
{
	/// <summary>
	/// Content other than text that a story chunk can hold, created by class name from the story
	/// data (see CustomContentElement). Its data is saved and restored with the chunk.
	/// </summary>
	public interface IStoryCustomContent
	{
		JToken tokenOfData { get; set; }
	}
}
