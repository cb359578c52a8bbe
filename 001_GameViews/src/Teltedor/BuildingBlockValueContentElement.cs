using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"buildingBlockValue": paramName} shows a parameter of the building block being run.
    /// </summary>
    public class BuildingBlockValueContentElement : ContentElement {


        LogicBuildingBlockValue value;



        public BuildingBlockValueContentElement(Dictionary<string, object> def){
            this.value = new LogicBuildingBlockValue(def["buildingBlockValue"] as string);
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            chunk.AppendString(this.value.EvaluateAsStringInContext(chunk.logicContext));
        }
    }
}
