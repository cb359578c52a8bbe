/*
 * Built from one dictionary of the story data: the "action" key names the action and every other
 * key is copied into userInfo. Each evaluation passes both to the chunk's parent through
 * TriggerAction.
 */
using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"action": name, ...}: triggers the story's handlers of that action with the other keys.
    /// </summary>
    public class ActionContentElement : ContentElement {


        string actionName;
        Dictionary<string, object> userInfo = new Dictionary<string, object>();



        public ActionContentElement(Dictionary<string, object> def){
            foreach(KeyValuePair<string, object> kvp in def){
                if(kvp.Key == "action"){
                    // A missing or non-string "action" value leaves actionName null.
                    this.actionName = kvp.Value as string;
                } else {
                    this.userInfo[kvp.Key] = kvp.Value;
                }
            }
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            chunk.parent.TriggerAction(this.actionName, this.userInfo);
        }
    }
}
