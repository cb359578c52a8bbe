using UnityEngine;
using System.Collections.Generic;

namespace Teltedor
{
	/// <summary>
	/// A knot holds stitches, inner knots, building blocks and variable declarations. The story
	/// JSON is the root knot: {"variables": {name: default}, "first": name, "stitches": {name:
	/// index}, "knots": {name: knot}, "buildingBlocks": {name: index}}, every key optional. The
	/// definitions themselves live in the indexed content text, one JSON value a line, and the
	/// story JSON names them by line index (from 0). Without "first", a knot starts at its first
	/// stitch.
	/// </summary>
	public class Knot : BaseStitch
	{
		public Dictionary<string, object> variableDeclarations;

		private Dictionary<string, BaseStitch> children = new Dictionary<string, BaseStitch>();
		private Dictionary<string, ContentElement> buildingBlocks = new Dictionary<string, ContentElement>();
		private string firstName;

		public Knot( Dictionary<string, object> storyDef, TextAsset indexedContent, Story story )
			: this( storyDef, null, null, indexedContent.text.Split( '\n' ), story )
		{
		}

		private Knot( Dictionary<string, object> def, string name, Knot parent, string[] indexedContent, Story story )
			: base( name, parent, story )
		{
			variableDeclarations = def.GetOrDefault( "variables" ) as Dictionary<string, object> ?? new Dictionary<string, object>();
			firstName = def.GetOrDefault( "first" ) as string;

			Dictionary<string, object> stitchDefs = def.GetOrDefault( "stitches" ) as Dictionary<string, object>;
			if( stitchDefs != null )
			{
				foreach( KeyValuePair<string, object> kvp in stitchDefs )
				{
					children[kvp.Key] = new Stitch( IndexedDefinition( kvp.Value, indexedContent ), kvp.Key, this );
					firstName = firstName ?? kvp.Key;
				}
			}

			Dictionary<string, object> knotDefs = def.GetOrDefault( "knots" ) as Dictionary<string, object>;
			if( knotDefs != null )
			{
				foreach( KeyValuePair<string, object> kvp in knotDefs )
				{
					children[kvp.Key] = new Knot( kvp.Value as Dictionary<string, object>, kvp.Key, this, indexedContent, story );
				}
			}

			Dictionary<string, object> blockDefs = def.GetOrDefault( "buildingBlocks" ) as Dictionary<string, object>;
			if( blockDefs != null )
			{
				foreach( KeyValuePair<string, object> kvp in blockDefs )
				{
					SequenceContentElement.BeginNamespace( fullName + "#" + kvp.Key );
					buildingBlocks[kvp.Key] = ContentElement.CreateWithDefinition( IndexedDefinition( kvp.Value, indexedContent ) );
					SequenceContentElement.EndNamespace();
				}
			}
		}

		static object IndexedDefinition( object index, string[] indexedContent )
		{
			return Utils.JSON.ToObject( Utils.JSON.Deserialise( indexedContent[System.Convert.ToInt32( index )] ) );
		}

		public override Stitch FirstStitch
		{
			get {
				return children[firstName].FirstStitch;
			}
		}

		/// <summary>
		/// Finds a stitch or knot by a path of names below this knot ("knot:stitch"); a leading ':'
		/// is ignored. Null when not found.
		/// </summary>
		public BaseStitch StitchWithPath( string path )
		{
			BaseStitch found = this;
			foreach( string name in path.Split( new char[]{ ':' }, System.StringSplitOptions.RemoveEmptyEntries ) )
			{
				Knot knot = found as Knot;
				found = ( knot != null ) ? knot.children.GetOrDefault( name ) : null;
			}
			return found;
		}

		/// <summary>
		/// Finds a relative path in this knot, else in the knots around it out to the root.
		/// </summary>
		public BaseStitch FindStitch( string path )
		{
			for( Knot k = this; k != null; k = k.parent )
			{
				BaseStitch found = k.StitchWithPath( path );
				if( found != null )
				{
					return found;
				}
			}
			return null;
		}

		public List<string> AllStitchNames
		{
			get {
				return new List<string>( children.Keys );
			}
		}

		public ContentElement BuildingBlockWithName( string buildingBlockName )
		{
			return buildingBlocks.GetOrDefault( buildingBlockName );
		}
	}
}
