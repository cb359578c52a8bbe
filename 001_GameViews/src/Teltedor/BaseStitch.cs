namespace Teltedor
{
	/// <summary>
	/// A named node of the story tree, a knot or a stitch. The full name is the path from the root
	/// knot, whose own full name is empty: ":character_levels:stylecheck".
	/// </summary>
	public abstract class BaseStitch
	{
		public string fullName;
		public Knot parent;
		public Story story;

		protected BaseStitch( string name, Knot parent, Story story )
		{
			this.parent = parent;
			this.story = story;
			fullName = ( parent == null ) ? string.Empty : parent.fullName + ":" + name;
		}

		/// <summary>
		/// The stitch where reading starts when this node is entered.
		/// </summary>
		public abstract Stitch FirstStitch { get; }
	}
}
