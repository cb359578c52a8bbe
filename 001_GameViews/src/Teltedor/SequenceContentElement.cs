using System.Collections.Generic;

namespace Teltedor{



    /// <summary>
    /// Shows one of its elements each time it is read, in order: a sequence then stays on its
    /// last element, a cycle starts again. The position is kept in the logic context under an id
    /// made of the namespace open when it was built (the stitch's full name) and its number in it.
    /// </summary>
    public class SequenceContentElement : ContentElement {


        public enum Type { Sequence, Cycle }

        static string currentNamespace = string.Empty;
        static int countInNamespace;

        string uniqueId;
        Type type;
        List<ContentElement> elements = new List<ContentElement>();



        public static void BeginNamespace(string name){
            currentNamespace = name;
            countInNamespace = 0;
        }



        public static void EndNamespace(){
            BeginNamespace(string.Empty);
        }



        public SequenceContentElement(List<object> def, Type type){
            this.uniqueId = currentNamespace + "#" + countInNamespace++;
            this.type = type;
            foreach(object d in def){
                this.elements.Add(ContentElement.CreateWithDefinition(d));
            }
        }



        public override void EvaluateInChunk(StoryChunk chunk){
            if(this.elements.Count == 0){
                return;
            }

            int index = chunk.SequenceIndexForSequenceId(this.uniqueId);
            if(this.elements[index] != null){
                this.elements[index].EvaluateInChunk(chunk);
            }

            int next = index + 1;
            if(next >= this.elements.Count){
                next = (this.type == Type.Cycle) ? 0 : this.elements.Count - 1;
            }
            chunk.SetSequenceIndexForSequenceId(next, this.uniqueId);
        }
    }
}
