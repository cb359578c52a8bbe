/*
 * A Unity component that, in Awake, parses a JSON story definition into a Knot tree and seeds a
 * StoryState with the variables declared along the root's first stitch. Begin and ContinueFrom
 * resolve a stitch path and build a StoryChunk on a copy of the state's current logic context. The
 * chunk evaluates stitch content, following diverts, into text, custom content and options. Unless
 * the run is silent, the chunk is then added to the state and its variable changes are collected.
 * StoryChunk can also save itself as a diff of its logic context against an earlier context and be
 * rebuilt from that token. Named actions let outside code register delegates and have them invoked
 * with user info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Teltedor
{
	public class Story : MonoBehaviour
	{
		public delegate void ActionDelegate(IDictionary<string, object> arguments);
		
		public TextAsset mainJSON;         
		public TextAsset indexedContentText; 

		/// <summary>
		/// Each action name has a set of delegates, so registering the same delegate twice for one
		/// name still calls it only once.
		/// </summary>
		private Dictionary<string, HashSet<ActionDelegate>> actionDelegates = new Dictionary<string, HashSet<ActionDelegate>>();       

		[HideInInspector]
		public StoryState state;	
		private Knot rootKnot;
		
		public Story(){
		}

		public void Awake(){
			// The order matters: the Knot tree is built first, and the state's initial variables
			// come from declarations collected through it. Only the built tree is kept; mainJSON
			// is cleared afterwards.
			Dictionary<string, object> storyDef = Utils.JSON.ToObject( Utils.JSON.Deserialise( mainJSON.text )) as Dictionary<string, object>;
			rootKnot = new Knot( storyDef, indexedContentText, this );
			state = new StoryState( rootKnot.FirstStitch.AllVariableDeclarations );

			mainJSON = null;
		}
		
		public void RegisterForAction( string inkActionName, ActionDelegate targetDelegate )
		{
			HashSet<ActionDelegate> actionDels = actionDelegates.GetOrDefault( inkActionName );
			if( actionDels == null )
			{
				actionDels = new HashSet<ActionDelegate>();
				actionDelegates[inkActionName] = actionDels;
			}
			
			actionDels.Add( targetDelegate );
		}
		
		public void TriggerAction( string inkActionName, Dictionary<string, object> userInfo )
		{
			// Triggering a name with no registrations does nothing. Delegates run in HashSet
			// enumeration order, which is unspecified.
			HashSet<ActionDelegate> delegateSet = actionDelegates.GetOrDefault( inkActionName );
			if( delegateSet != null )
			{
				foreach( ActionDelegate del in delegateSet )
				{
					del.Invoke( userInfo ); 
				}
			}
		}
		
		/// <summary>
		/// Begin with the starting chunk of the story.
		/// </summary>
		public void Begin()
		{
			ProcessNewChunkWithStitch( rootKnot.FirstStitch, false );
		}
		
		/// <summary>
		/// Continues from the specified stitch.
		/// </summary>
		/// <param name="stitchPath">Stitch path.</param>
		public StoryChunk ContinueFrom( string stitchPath, bool silently = false )
		{
			// A relative path is resolved against the exit stitch of the latest chunk. With no
			// chunks yet, currentStitchName stays null and the path is resolved from the root
			// knot.
			string currentStitchName = null;
			StoryChunk lastHead = state.LatestChunk;
			if( lastHead != null )
			{
				Stitch chunkHead = lastHead.ExitStitch;
				if( chunkHead != null )
				{
					currentStitchName = chunkHead.fullName;
				}
			}
			
			BaseStitch stitch = FindStitch( stitchPath, currentStitchName );
			if( stitch != null )
			{
				// A path naming a knot starts at that knot's first stitch.
				return ProcessNewChunkWithStitch( stitch.FirstStitch, silently );
			} else {
				Debug.LogError( "Warning: Could not start story from '" + stitchPath + "' because that stitch could not be found in the current context" );
			}

			return null;
		}

		/// <summary>
		/// Peeks the ahead chunk from the specified stitch.
		/// NOTE: Will not add or change anything in the story, so can be called at any time without affecting anything.
		/// </summary>
		/// <param name="stitchPath">Stitch path.</param>
		public StoryChunk PeekAheadFrom( string stitchPath )
		{
			// Peeking runs a full chunk on a copy of the current logic context. The chunk is not
			// added to the state and its variable changes are not collected.
			return ContinueFrom( stitchPath, true );
		}

		public void ResetAll()
		{
			Dictionary<string, object> collectedVariables = rootKnot.FirstStitch.AllVariableDeclarations;
			state.ResetWithLogicContextVariables(collectedVariables);
		}

		public bool IsFinished
		{
			get
			{
				// With no chunks the story is not finished. Otherwise it is finished when the
				// latest chunk has no options, because options stay null unless at least one was
				// appended or restored.
				if( state.NumberOfChunks > 0 )
				{
					return state.LatestChunk.Options == null;
				}
				return false;
			}
		}

		/// <summary>
		/// Processes the new chunk with stitch, starting in the current logic context of the story state.
		/// </summary>
		/// <param name="stitch">Stitch to start at.</param>
		/// <param name="silently">If true, the chunk is not added to the story state.</param>
		private StoryChunk ProcessNewChunkWithStitch( Stitch stitch, bool silently = false )
		{
			// The chunk copies the current logic context, so evaluation changes only its own copy
			// until CheckUpdatedVariables collects them.
			StoryChunk contextHead = new StoryChunk( stitch.fullName, state.CurrentLogicContext, this );
			contextHead.silent = silently;

			// The chunk is marked in progress only while ProcessResult runs. It is cleared below
			// on both the silent and the normal path.
			state.SetChunkInProgress( contextHead );
			contextHead.ProcessResult();

			if( !silently )
			{
				state.AddChunkInProgress();

				// After evaluating, collect any variable changes and store them in the story state.
				state.CheckUpdatedVariables();
			}

			state.SetChunkInProgress( null );

			return contextHead;
		}

		public BaseStitch FindStitch( string stitchPath, string parentPath )
		{
			// A path that begins with ':' is a full path and skips any relative lookup. An empty
			// path would throw here when its first character is indexed.
			if( stitchPath[0] == ':' )
			{
				// Full path, ignore knot seed
				return rootKnot.StitchWithPath( stitchPath );
			}

			if( parentPath != null )
			{
				BaseStitch parentStitch = rootKnot.StitchWithPath( parentPath );
				// When the parent path names a stitch rather than a knot, its containing knot is
				// used, so relative names resolve among that knot's stitches.
				if( !(parentStitch is Knot) )
				{
					parentStitch = parentStitch.parent;
				}
				Knot parentKnot = (parentStitch as Knot);
			
				return parentKnot.FindStitch( stitchPath );
			}
			else
			{
				return rootKnot.StitchWithPath( stitchPath );
			}
		}
	}

	public class StoryChunk
	{
		public bool silent;
		public Dictionary<string, object> extraData;
		public LogicContext logicContext;
		// Story this chunk is within.
		public Story parent;
		public string entryStitchFullName;
		/// <summary>
		/// Starts equal to the entry stitch and moves when SetStitch is called. ExitStitch resolves
		/// it again on each access.
		/// </summary>
		public string exitStitchFullName;
		
		// Data
		private string currentEvaluatedString;
		/// <summary>
		/// Holds strings and IStoryCustomContent objects in the order they were produced; the save
		/// path writes only these two kinds.
		/// </summary>
		private List<object> evaluatedContentObjects;
		/// <summary>
		/// Stays null until AppendOption adds the first option, and is reset to null at the start
		/// of ProcessResult.
		/// </summary>
		private List<StoryOption> options;

		// Variables
		private bool shouldBreakForDivert;
		/// <summary>
		/// True only during ProcessResult. While it is true, plain appended text collects in
		/// currentEvaluatedString instead of going straight into the content list.
		/// </summary>
		private bool processing;
		
		public StoryChunk( string stitchFullName, LogicContext logicContext, Story parent )
		{
			// Set up logic context for this chunk with all variables.
			if( logicContext != null )
			{
				// The owner is set to this chunk so that building-block calls evaluated in the
				// context run through this chunk.
				this.logicContext = logicContext.Copy();
				this.logicContext.contextOwner = this;
			} else {
				// With no context supplied, a new one is seeded with the variable declarations
				// visible from the named stitch.
				this.logicContext = new LogicContext( this );
				Stitch stitch = parent.FindStitch(stitchFullName, null).FirstStitch;
				this.logicContext.MergeWithVariablesFromDictionary( stitch.AllVariableDeclarations );
			}
			
			if( stitchFullName == null || parent.FindStitch( stitchFullName, null ) == null )
			{
				Debug.LogError("Entry stitch doesn't exist!");
			}
			entryStitchFullName = stitchFullName;
			exitStitchFullName = stitchFullName;
			extraData = new Dictionary<string, object>();
			
			if( parent == null )
			{
				Debug.LogError("All story chunks need a story pointer");
			}
			this.parent = parent;
			
			currentEvaluatedString = null;
			evaluatedContentObjects = new List<object>();
			shouldBreakForDivert = false;
			processing = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Teltedor.StoryChunk"/> class.
		/// </summary>
		/// <param name="token">Token.</param>
		/// <param name="initialContext">Initial context to compare with when reading in the token diff.</param>
		/// <param name="story">Story.</param>
		public StoryChunk( Newtonsoft.Json.Linq.JToken token, LogicContext initialContext, Story story ) 
		{
			// The diff is applied on top of a copy of initialContext. It must therefore be the
			// same context that was passed to TokenOfDataAsDiffFrom when the chunk was saved.
			logicContext = initialContext.Copy();
			logicContext.contextOwner = this;
			logicContext.ApplyDiffFromToken( token["LogicContextDiff"] );

			entryStitchFullName = token.ChildAsObject<string>("EntryStitchName");
			exitStitchFullName = token.ChildAsObject<string>("ExitStitchName");
			parent = story;
			extraData = token.ChildAsObject<Dictionary<string, object>>("ExtraData");

			evaluatedContentObjects = new List<object>();
			Newtonsoft.Json.Linq.JArray contentArray = token["ContentArray"] as Newtonsoft.Json.Linq.JArray;
			foreach( Newtonsoft.Json.Linq.JToken subtoken in contentArray )
			{
				// A string element is restored as text. An object element is restored as custom
				// content by creating its saved class name with its constructor that takes the saved
				// data. Other shapes are dropped.
				if( subtoken.Type == Newtonsoft.Json.Linq.JTokenType.String ) 
				{
					evaluatedContentObjects.Add( subtoken.ToObject<string>() );
				} 
				else if( subtoken is Newtonsoft.Json.Linq.JObject ) 
				{
					Newtonsoft.Json.Linq.JObject jObject = (Newtonsoft.Json.Linq.JObject)subtoken;
					Newtonsoft.Json.Linq.JObject storyCustomContent = jObject["StoryCustomContent"] as Newtonsoft.Json.Linq.JObject;
					if (storyCustomContent != null)
					{
						// The saved class name is resolved back to a type and instantiated with
						// the saved data token. The type therefore needs a public constructor that
						// accepts that token.
						System.Type type = System.Type.GetType(storyCustomContent.ChildAsObject<string>("className"));
						Newtonsoft.Json.Linq.JToken typeToken = storyCustomContent["data"];

						IStoryCustomContent contentObject = (IStoryCustomContent)System.Activator.CreateInstance(type, typeToken);						
						
						// Setting tokenOfData means that saving this chunk again writes the same
						// data back.
						contentObject.tokenOfData = typeToken;

						evaluatedContentObjects.Add( contentObject );
					}
				}
			}
			
			Newtonsoft.Json.Linq.JArray optionsArray = token["Options"] as Newtonsoft.Json.Linq.JArray;
			// A missing or empty options array leaves options null, so a restored chunk without
			// options makes IsFinished true.
			if( optionsArray != null && optionsArray.Count > 0 ) 
			{
				options = new List<StoryOption>();
				foreach( Newtonsoft.Json.Linq.JToken optionsToken in optionsArray )
				{
					StoryOption option = new StoryOption( optionsToken );
					options.Add( option );
				}
			}

			currentEvaluatedString = null;
			shouldBreakForDivert = false;
		}

		/// <summary>
		/// Gets the token of data as diff from the prviousContext provided.
		/// </summary>
		/// <value>The token of data as diff.</value>
		public Newtonsoft.Json.Linq.JToken TokenOfDataAsDiffFrom( LogicContext previousContext ) 
		{
			Newtonsoft.Json.Linq.JObject value = new Newtonsoft.Json.Linq.JObject();
			// Only the logic context is stored as a diff; the stitch names, extra data, content
			// and options are written out in full.
			value["LogicContextDiff"] = logicContext.TokenOfDataAsDiffFrom( previousContext );
			value["EntryStitchName"] = entryStitchFullName;
			value["ExitStitchName"] = exitStitchFullName;
			if( extraData != null )
			{
				value["ExtraData"] = Newtonsoft.Json.Linq.JToken.FromObject( extraData );
			}
			Newtonsoft.Json.Linq.JArray contentArray = new Newtonsoft.Json.Linq.JArray();
			// Strings are written as they are. Custom content is wrapped with its type's full name
			// and its tokenOfData, and any other object in the list is not saved.
			foreach( object contentObj in evaluatedContentObjects ) 
			{
				if( contentObj is string ) 
				{
					contentArray.Add( contentObj );
				} 
				else if( contentObj is IStoryCustomContent ) 
				{
					IStoryCustomContent customContent = (IStoryCustomContent)contentObj;

					Newtonsoft.Json.Linq.JObject storyCustomContent = new Newtonsoft.Json.Linq.JObject();
					Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();
					storyCustomContent["StoryCustomContent"] = data;

					data["className"] = customContent.GetType().FullName;
					data["data"] = customContent.tokenOfData;

					contentArray.Add( storyCustomContent );
				}
			}
			value["ContentArray"] = Newtonsoft.Json.Linq.JToken.FromObject( contentArray );
			
			if( options != null ) 
			{
				Newtonsoft.Json.Linq.JArray optionsArray = new Newtonsoft.Json.Linq.JArray();
				foreach( StoryOption option in options )
				{
					optionsArray.Add( option.tokenOfData );
				}
				value["Options"] = optionsArray;
			}

			return value;
		}

		// Content getters
		public List<StoryOption> Options
		{
			get {
				return options;
			}
		}

		public List<object> Content
		{
			get {
				return evaluatedContentObjects;
			}
		}

		public void ProcessResult()
		{
			processing = true;
			currentEvaluatedString = string.Empty;
			options = null;
	
			// Each pass evaluates the stitch that exitStitchFullName currently names and bumps its
			// read count. If content evaluation leaves ShouldBreakForDivert true, the loop runs
			// again on the stitch ExitStitch now resolves to. A stitch with null content ends the
			// loop, because the flag was cleared at the start of the pass.
			do
			{
				Stitch stitchForElement = ExitStitch;
				shouldBreakForDivert = false;
				if( stitchForElement.content != null )
				{
					IncrementStitchReadCount( stitchForElement );
					stitchForElement.content.EvaluateInChunk( this );
				}
			} while( shouldBreakForDivert );

			// Text still buffered after the last pass becomes the final content item.
			BankCurrentString();

			TrimWhitespace();

			processing = false;
		}

		public void SetStitch( Stitch stitch )
		{
			// Store name of stitch.
			this.exitStitchFullName = stitch.fullName;
		}
		public Stitch ExitStitch
		{
			get {
				// The stored name goes to Story.FindStitch with no parent path, so it is resolved
				// from the root on every access.
				return parent.FindStitch( exitStitchFullName, null ).FirstStitch;
			}
		}

		public Stitch EntryStitch
		{
			get {
				return parent.FindStitch( entryStitchFullName, null ).FirstStitch;
			}
		}

		public void AppendString( string str )
		{
			AppendString(str, false);
		}

		/// <summary>
		/// When newContentObj is true, pending buffered text is banked first so it stays ahead of
		/// str, which then becomes its own item. Otherwise str is added to the buffer during
		/// processing. Outside processing, it is joined onto the latest string item: content of
		/// ["Hi", custom] with " there" becomes ["Hi there", custom].
		/// </summary>
		public void AppendString( string str, bool newContentObj )
		{
			if( newContentObj )
			{
				if( processing )
				{
					BankCurrentString();
				}
				evaluatedContentObjects.Add( str );
			} 
			else 
			{
				if( processing )
				{
					currentEvaluatedString += str;
				} 
				else 
				{
					if( evaluatedContentObjects.Count == 0 )
					{
						evaluatedContentObjects.Add( str );
					} else {
						// Working from the back of content strings, find the most recent string and append
						for( int i = evaluatedContentObjects.Count - 1; i >= 0; i-- )
						{
							object contentObject = evaluatedContentObjects[i];
							if( contentObject is string )
							{
								string contentString = contentObject as string;
								string newContentString = contentString + str;
								evaluatedContentObjects[i] = newContentString;
								break;
							}
						}
					}
				}
			}
		}

		public void AppendOption( StoryOption option )
		{
			if( options == null )
			{
				options = new List<StoryOption>();
			}
			options.Add(option);
		}

		public void AppendCustomContent( IStoryCustomContent customContent )
		{
			// Banking first keeps any text produced before this custom content ahead of it in the
			// list.
			BankCurrentString();
			evaluatedContentObjects.Add( customContent );
		}

		/// <summary>
		/// Finds the named stitch within the context of the current executing stitch.
		/// </summary>
		/// <returns>The stitch.</returns>
		/// <param name="stitchPath">Stitch path.</param>
		public BaseStitch FindStitch( string stitchPath )
		{
			// Relative paths resolve from the stitch the chunk is currently at, not the one it
			// entered at.
			return parent.FindStitch( stitchPath, ExitStitch.fullName );
		}

		public bool ShouldBreakForDivert
		{
			get {
				return shouldBreakForDivert;
			}
			set {
				shouldBreakForDivert = value;
			}
		}

		void IncrementStitchReadCount( Stitch stitch )
		{
			int count = 0;
			// TryGetValue leaves count at 0 when the stitch is absent, so the first visit stores
			// 1.
			logicContext.ReadCounts.TryGetValue( stitch.fullName, out count );
			count++;
			logicContext.ReadCounts[stitch.fullName] = count;
		}

		/// <summary>
		/// For a knot, any read stitch inside it counts; for a stitch, only its own read count
		/// matters.
		/// </summary>
		public bool HasReadStitchNamed( string stitchPath )
		{
			BaseStitch foundStitch = FindStitch( stitchPath );
			if( foundStitch is Knot ) 
			{
				return HasReadKnot( foundStitch as Knot );
			} 
			else 
			{
				return HasReadStitch( foundStitch as Stitch );
			}
		}

		/// <summary>
		/// Recurses into nested knots and stops at the first stitch with a nonzero read count.
		/// </summary>
		public bool HasReadKnot( Knot knot )
		{
			List<string> stitchNames = knot.AllStitchNames;
			foreach( string name in stitchNames ) 
			{
				BaseStitch foundStitch = knot.StitchWithPath( name );
				if( foundStitch is Knot ) 
				{
					if( HasReadKnot( foundStitch as Knot ) )
					{
						return true;
					}
				} 
				else 
				{
					if( HasReadStitch( foundStitch as Stitch ) )
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool HasReadStitch( Stitch stitch )
		{
			int readCount = ReadCountForStitch( stitch.fullName );
			if( readCount > 0 ) 
			{
				return true;
			}
			return false;
		}

		public int ReadCountForStitch( string stitchPath )
		{
			// The path is resolved relative to the exit stitch, and the count is looked up under
			// the resolved stitch's first stitch. Read counts are keyed by that full name, as in
			// IncrementStitchReadCount.
			BaseStitch foundStitchObject = FindStitch( stitchPath );
			if( foundStitchObject != null )
			{
				foundStitchObject = foundStitchObject.FirstStitch;
				int count = 0;
				if( logicContext.ReadCounts.TryGetValue( foundStitchObject.fullName, out count ))
				{
					return count;
				}
				return 0;
			}

			// A path that cannot be resolved is logged and reported as never read.
			Debug.LogError("ReadCountForStitch error: stitch not found: " + stitchPath );
			return 0;
		}

		private void BankCurrentString()
		{
			// An empty buffer is not added, so banking never puts empty strings into the content
			// list.
			if( currentEvaluatedString != null && currentEvaluatedString.Length > 0 )
			{
				evaluatedContentObjects.Add( currentEvaluatedString );
			} 

			currentEvaluatedString = string.Empty;
		}

		private void TrimWhitespace()
		{
		}

		public void EvaluateBuildingBlock( string buildingBlockName )
		{
			ContentElement el = FindBuildingBlock( buildingBlockName );
			if( el != null )
			{
				el.EvaluateInChunk( this );
			} else {
				Debug.LogError("Could not find building block '" + buildingBlockName + "' in order to evaluate it.");
			}
		}

		public ContentElement FindBuildingBlock( string buildingBlockName )
		{
			// The search starts at the knot containing the entry stitch, not the exit stitch, and
			// walks outward to the root. A block in an inner knot therefore shadows one with the
			// same name further out.
			for( Knot p = EntryStitch.parent; p != null; p = p.parent )
			{
				ContentElement el = p.BuildingBlockWithName( buildingBlockName );
				if( el != null )
				{
					return el;
				}
			}

			return null;
		}

		public int SequenceIndexForSequenceId( string uniqueId )
		{
			// An id with no stored index starts at 0. Stored indices live in the chunk's logic
			// context, so they travel with that context's copies and diffs.
			if( logicContext.SequenceElementIndices.ContainsKey( uniqueId))
			{
				return logicContext.SequenceElementIndices[uniqueId];
			}
			
			return 0;
		}
		
		public void SetSequenceIndexForSequenceId( int index, string uniqueId )
		{
			logicContext.SequenceElementIndices[uniqueId] = index;
		}
	}
	
	public class StoryOption 
	{
		public string title;
		public string linkPath;
		/// <summary>
		/// Stays null with the title and path constructor. It is saved only when it has at least
		/// one entry, and is read back from the "UserInfo" key.
		/// </summary>
		public IDictionary<string, object> userInfo;

		public StoryOption( string title, string linkPath ) 
		{
			this.title = title;
			this.linkPath = linkPath;
		}

		public StoryOption( Newtonsoft.Json.Linq.JToken token )
		{
			string titleKey = "Title";
			string linkPathKey = "LinkPath";

			title = token.ChildAsObject<string>( titleKey );
			linkPath = token.ChildAsObject<string>( linkPathKey );
			userInfo = token.ChildAsObject<IDictionary<string,object>>( "UserInfo" );
		}

		public Newtonsoft.Json.Linq.JToken tokenOfData 
		{
			get {
				Newtonsoft.Json.Linq.JObject jToken = new Newtonsoft.Json.Linq.JObject();
				jToken["Title"] = title;
				jToken["LinkPath"] = linkPath;
				if( userInfo != null && userInfo.Count > 0 )
				{
					jToken["UserInfo"] = Newtonsoft.Json.Linq.JToken.FromObject( userInfo );
				}
				return jToken;
			}
		}

		public override string ToString ()
		{
			return "StoryOption: \"" + title + "\" -> " + linkPath;
		}
	}
}
