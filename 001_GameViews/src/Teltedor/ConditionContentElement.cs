using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"condition": value, "then": content, "else": content}: evaluates the content of the
    /// branch that the condition picks; either branch may be left out.
    /// </summary>
    public class ConditionContentElement : ContentElement {


        LogicValue condition;
        ContentElement thenContent;
        ContentElement elseContent;



        public ConditionContentElement(Dictionary<string, object> def){
            this.condition = LogicValue.CreateWithDefinition(def["condition"]);
            this.thenContent = ContentElement.CreateWithDefinition(def.GetOrDefault("then"));
            this.elseContent = ContentElement.CreateWithDefinition(def.GetOrDefault("else"));
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            ContentElement branch = this.condition.EvaluateAsBoolInContext(chunk.logicContext) ? this.thenContent : this.elseContent;
            if(branch != null){
                branch.EvaluateInChunk(chunk);
            }
        }
    }
}
