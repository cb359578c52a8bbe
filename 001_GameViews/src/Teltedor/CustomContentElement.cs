using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// {"storyCustomContentClass": className, ...}: each reading adds a new instance of the named
    /// IStoryCustomContent class, made with its constructor that takes this dictionary.
    /// </summary>
    public class CustomContentElement : ContentElement {


        Dictionary<string, object> definition;



        public CustomContentElement(Dictionary<string, object> def){
            this.definition = def;
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            string className = this.definition["storyCustomContentClass"] as string;
            System.Type type = System.Type.GetType(className);
            if(type == null){
                UnityEngine.Debug.LogError("Story custom content class not found: " + className);
                return;
            }

            chunk.AppendCustomContent((IStoryCustomContent)System.Activator.CreateInstance(type, new object[] { this.definition }));
        }
    }
}
