/*
 * Holds a story's progress as an ordered list of committed chunks, each with a logic context of
 * variables, preceded by an initial context and optionally followed by one chunk in progress.
 * Variable reads and writes go to the newest of these contexts, and an optional observer is told
 * of writes and of differences found on reset or on request. Saving writes the initial context,
 * then each chunk as a diff from the one before, and loading rebuilds the chain in that same
 * order. The reset methods clear the committed chunks and pick a new initial context, from a
 * dictionary or from the variables in effect.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Teltedor
{
    public class StoryState
    {
        /// <summary>
        /// Told of every SetVariable call, even one that stores an unchanged value, and of the
        /// differences found by the reset and check methods.
        /// </summary>
        public IStoryVariableObserver storyVariableObserver;

        public StoryState(Dictionary<string, object> initialVariableDeclarations)
        {
            chunks = new List<StoryChunk>();
            initialLogicContext = new LogicContext (null);
            initialLogicContext.MergeWithVariablesFromDictionary (initialVariableDeclarations);
            finished = false;
        }

        public StoryState(LogicContext initialLogicContext)
        {
            chunks = new List<StoryChunk>();
            // Copied, so later changes to the caller's context don't reach this story's initial
            // state.
            this.initialLogicContext = initialLogicContext.Copy();
            finished = false;
        }

        /// <summary>
        /// Lookup order is the chunk in progress, then the latest committed chunk, then the initial
        /// context; the private currentLogicContext below skips the chunk in progress.
        /// </summary>
        public LogicContext CurrentLogicContext
        {
            get {
                if (chunkInProgress != null) {
                    return chunkInProgress.logicContext;
                } else if (NumberOfChunks > 0) {
                    return LatestChunk.logicContext;
                } else {
                    return initialLogicContext;
                }
            }
        }

        public object GetVariable (string variableName)
        {
            return CurrentLogicContext.GetVariable (variableName);
        }

        public void SetVariable (string variableName, object value)
        {
            // While a chunk is in progress, the change lives only in that chunk's context until
            // AddChunkInProgress commits it.
            CurrentLogicContext.SetVariable (variableName, value);
            if (storyVariableObserver != null) {
                storyVariableObserver.OnVariableChanged(variableName, value);
            }
        }

        public JToken tokenOfData {
            get {
                JObject token = new JObject ();

                token ["InitialLogicContext"] = initialLogicContext.tokenOfData;

                LogicContext previousLogicContext = initialLogicContext;

                JArray chunksTokensArray = new JArray ();
                foreach (StoryChunk chunk in chunks) {

                    // Each chunk is saved as a difference from the context before it, so the array
                    // reads back correctly only in this order, starting from the initial context.
                    JToken chunkToken = chunk.TokenOfDataAsDiffFrom (previousLogicContext);
                    previousLogicContext = chunk.logicContext;

                    chunksTokensArray.Add(chunkToken);
                }
                token ["Chunks"] = chunksTokensArray;

                token ["Finished"] = finished;

                return token;
            }
        }

        public void LoadFromToken (JToken token, Story story)
        {
            // The initial context is restored first because every chunk is rebuilt against its
            // predecessor's context, beginning with this one.
            initialLogicContext.tokenOfData = token ["InitialLogicContext"];

            LogicContext previousLogicContext = initialLogicContext;

            chunks.Clear ();
            JArray chunksTokensArray = (JArray)token ["Chunks"];
            foreach (JToken chunkToken in chunksTokensArray) {

                StoryChunk chunk = new StoryChunk (chunkToken, previousLogicContext, story);
                chunks.Add (chunk);
                previousLogicContext = chunk.logicContext;
            }

            finished = token.ChildAsObject<bool> ("Finished");
        }

        public StoryChunk LatestChunk {
            get {
                if (chunks.Count > 0) {
                    return chunks[chunks.Count - 1];
                }
                return null;
            }
        }

        public void SetChunkInProgress (StoryChunk chunk)
        {
            chunkInProgress = chunk;
        }

        public void AddChunkInProgress ()
        {
            // Once committed, the chunk becomes the latest, so CurrentLogicContext still returns
            // its context after the in-progress slot is cleared.
            chunks.Add (chunkInProgress);
            chunkInProgress = null;
        }

        public void ResetHistory ()
        {
            // The initial context and any chunk in progress are kept; only the committed chunks
            // and the finished flag are cleared.
            chunks.Clear ();
            finished = false;
        }

        /// <summary>
        /// Resets the history and variables to a virgin state, and notifies the observer of any variable entries that were different before this reset.
        /// </summary>
        public void ResetWithLogicContextVariables (IDictionary<string, object> variables)
        {
            // Taken before ResetHistory, from the latest committed chunk or the initial context,
            // ignoring any chunk in progress.
            LogicContext oldContext = currentLogicContext;
            ResetHistory ();

            initialLogicContext = new LogicContext ();
            initialLogicContext.MergeWithVariablesFromDictionary (variables);

            // Keeps new pairs whose key and value don't both appear in the old variables. For
            // example, old {a:1,b:2} and new {a:1,b:3} give {b:3}. Keys that exist only in the old
            // variables are not reported.
            IDictionary<string, object> preservedVariables = 
                variables
                    .Except (oldContext.variables)
                    .ToDictionary (p => p.Key, p => p.Value);

            // The observer hears only of new or changed values, after the new initial context is
            // already in place.
            NotifyObserverOfUpdatedVariables (preservedVariables);
        }

        /// <summary>
        /// Resets the chunks preserving the current state of the logic context variables as
        /// the new initial logic context.
        /// </summary>
        public void ResetChunksPreservingLogic() 
        {
            // Uses the public lookup, so a chunk in progress supplies the context if one is set;
            // that same object, not a copy, becomes the initial context.
            LogicContext originalContext = CurrentLogicContext;

            ResetHistory ();

            initialLogicContext = originalContext;
        }

        /// <summary>
        /// Removes the last storyChunk and tracks the originally added logic context. The previous chunk is adjusted to
        /// contain the modified logic context.
        /// </summary>
        public void RemoveLastChunkPreservingLogic()
        {
            if (chunks.Count > 0) 
            {
                // Example: chunks A and B with contexts cA and cB become just A holding cB, so the
                // variables stay as they were while the history loses one step.
                LogicContext lastContext = currentLogicContext;

                chunks.RemoveAt(chunks.Count-1);

                if (chunks.Count > 0) 
                {
                    StoryChunk chunk = chunks.Last ();
                    chunk.logicContext = lastContext;
                } 
                else 
                {
                    initialLogicContext = lastContext;
                }
            }
        }

        public int NumberOfChunks {
            get {
                return chunks.Count;
            }
        }

        /// <summary>
        /// Reports what changed between the last two committed contexts, or between the initial
        /// context and the only chunk; with no chunks nothing is reported.
        /// </summary>
        public void CheckUpdatedVariables() 
        {
            NotifyObserverOfUpdatedVariables(lastUpdatedVariables);
        }

        public bool Finished {
            get {
                return finished;
            }
        }

        void NotifyObserverOfUpdatedVariables(IDictionary<string, object> updatedVariables) 
        {
            // A null dictionary, which lastUpdatedVariables returns when there are no chunks,
            // means no notifications.
            if (storyVariableObserver != null && updatedVariables != null) 
            {
                foreach (KeyValuePair<string,object> pair in updatedVariables) 
                {
                    storyVariableObserver.OnVariableChanged(pair.Key, pair.Value);
                }
            }
        }
            
        #region Private properties

        StoryChunk latestChunk {
            get {
                if (chunks.Count>0) {
                    return chunks[chunks.Count-1];
                }
                return null;
            }
        }

        LogicContext currentLogicContext {
            get {
                if (chunks.Count > 0) {
                    return latestChunk.logicContext;
                } else {
                    return initialLogicContext;
                }
            }
        }

        IDictionary<string,object> lastUpdatedVariables {
            get {
                LogicContext priorLogicContext = null;
                int count = chunks.Count;
                if (count >= 2) {
                    priorLogicContext = chunks [count - 2].logicContext;
                } else if (count == 1) {
                    priorLogicContext = initialLogicContext;
                } else {
                    return null;
                }

                IDictionary<string, object> currentVariables = currentLogicContext.variables;
                IDictionary<string, object> priorVariables = priorLogicContext.variables;
                return currentVariables.DictionaryOfAdditionsFromBase(priorVariables);
            }
        }

        #endregion Private properties

        StoryChunk chunkInProgress;
        List<StoryChunk> chunks = new List<StoryChunk>();
        LogicContext initialLogicContext;
        bool finished;
    }
}
