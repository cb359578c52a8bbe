using UnityEngine;
using System.Collections.Generic;


namespace Teltedor
{
	public class Stitch : BaseStitch
	{
		public ContentElement content;

		/// <summary>
		/// Sequence elements built while the content is created are namespaced by this stitch's
		/// full name, so Begin and End must bracket creation even when the definition is a bare
		/// value rather than a dictionary.
		/// </summary>
		public Stitch(object definition, string name, Knot parent ) : base( name, parent, parent.story )
		{
			if( definition is Dictionary<string, object> )
			{
				Dictionary<string, object> defDict = definition as Dictionary<string, object>;
				object content = defDict.GetOrDefault("content");
				// A missing "content" key becomes an empty list, so a stitch with no body still
				// gets a content element.
				if( content == null ) {
					content = new List<object>();
				}
				
				SequenceContentElement.BeginNamespace( fullName );
				this.content = ContentElement.CreateWithDefinition( content );
				SequenceContentElement.EndNamespace();
			} else {
				SequenceContentElement.BeginNamespace( fullName );
				this.content = ContentElement.CreateWithDefinition( definition );
				SequenceContentElement.EndNamespace();
			}
		}

		public override Stitch FirstStitch
		{
			get {
				return this;
			}
		}


		/// <summary>
		/// Gets all variable declarations in the story dictionary with this scope taking precedence.
		/// </summary>
		/// <value>All variable declarations.</value>
		public Dictionary<string, object> AllVariableDeclarations
		{
			get {
				Dictionary<string, object> allVariables = new Dictionary<string, object>();

				// Walks from the nearest knot up to the root, so a name declared at two levels keeps
				// the inner scope's value.
				for( Knot p = parent; p != null; p = p.parent )
				{
					foreach( KeyValuePair<string, object> kvp in p.variableDeclarations )
					{
						allVariables.TryAdd( kvp.Key, kvp.Value );
					}
				}
				
				return allVariables;
			}
		}
	}
}
