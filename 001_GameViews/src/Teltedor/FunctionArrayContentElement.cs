/*
 * Each definition is parsed into a LogicFunction once, when the element is built. Every evaluation
 * runs them in list order against the chunk's logic context and drops their results.
 */
using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"doFuncs": [function, ...]}: runs the functions for their effect, showing nothing.
    /// </summary>
    public class FunctionArrayContentElement : ContentElement {


        List<LogicFunction> functions = new List<LogicFunction>();



        public FunctionArrayContentElement(List<object> def){
            foreach(object d in def){
                // An entry that is not a dictionary reaches the factory as null.
                this.functions.Add(LogicFunction.CreateFunctionWithDefinition(d as Dictionary<string, object>));
            }
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            foreach(LogicFunction function in this.functions){
                function.EvaluateInContext(chunk.logicContext);
            }
        }
    }
}
