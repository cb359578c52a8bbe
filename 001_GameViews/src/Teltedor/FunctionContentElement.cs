using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// A function in the content: its result is shown as text ("" for null), after whatever a
    /// called building block shows itself.
    /// </summary>
    public class FunctionContentElement : ContentElement {


        LogicFunction function;



        public FunctionContentElement(Dictionary<string, object> def){
            this.function = LogicFunction.CreateFunctionWithDefinition(def);
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            chunk.AppendString(this.function.EvaluateAsStringInContext(chunk.logicContext));
        }
    }
}
