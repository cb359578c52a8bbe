using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"return": value} sets what the building block being run returns.
    /// </summary>
    public class ReturnContentElement : ContentElement {


        LogicValue value;



        public ReturnContentElement(Dictionary<string, object> def){
            this.value = LogicValue.CreateWithDefinition(def["return"]);
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            chunk.logicContext.ReturnValue = this.value.EvaluateInContext(chunk.logicContext);
        }
    }
}
