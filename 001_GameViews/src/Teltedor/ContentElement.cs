/*
 * Builds a tree of story content elements from parsed definition data and evaluates it into a
 * StoryChunk. CreateWithDefinition picks a subclass by the value's shape: lists become arrays,
 * dictionaries go through a fixed series of key tests, and strings or numbers become literals.
 * Evaluation appends text and options to the chunk. A divert sets the chunk's break flag, so an
 * enclosing array stops evaluating its remaining siblings.
 */
using System.Collections;
using System.Collections.Generic;

namespace Teltedor{



    public abstract class ContentElement {


        public abstract void EvaluateInChunk(StoryChunk chunk);



        /// <summary>
        /// The key tests run in a fixed order, so a dictionary with both "option" and "condition"
        /// becomes an option, and OptionContentElement reads the condition itself. Returns null for
        /// unrecognized input, including a "doFuncs" value that is not a list.
        /// </summary>
        public static ContentElement CreateWithDefinition(object def){
            if(def is List<object>){
                return new ArrayContentElement(def as List<object>);
            } else if(def is Dictionary<string, object>){
                Dictionary<string, object> dict = (Dictionary<string, object>)def;

                if(dict.ContainsKey("option")){
                    return new OptionContentElement(dict);
                } else if(dict.ContainsKey("divert")){
                    return new DivertContentElement(dict);
                } else if(LogicFunction.DictionaryContainsFunction(dict)){
                    return new FunctionContentElement(dict);
                } else if(dict.ContainsKey("buildingBlockValue")){
                    return new BuildingBlockValueContentElement(dict);
                } else if(dict.ContainsKey("return")){
                    return new ReturnContentElement(dict);
                } else if(dict.ContainsKey("condition")){
                    return new ConditionContentElement(dict);
                } else if(dict.ContainsKey("sequence")){
                    // A missing or non-list value passes null to the constructor.
                    List<object> sequenceDef = dict["sequence"] as List<object>;
                    return new SequenceContentElement(sequenceDef, SequenceContentElement.Type.Sequence);
                } else if(dict.ContainsKey("cycle")){
                    List<object> sequenceDef = dict["cycle"] as List<object>;
                    return new SequenceContentElement(sequenceDef, SequenceContentElement.Type.Cycle);
                } else if(dict.ContainsKey("action")){
                    return new ActionContentElement(dict);
                } else if(dict.ContainsKey("doFuncs")){
                    List<object> funcDefs = dict["doFuncs"] as List<object>;
                    if(funcDefs != null){
                        return new FunctionArrayContentElement(funcDefs);
                    }
                } else if(dict.ContainsKey("storyCustomContentClass")){
                    return new CustomContentElement(dict);
                }
            } else if(def is string || LogicValue.ObjectIsNumber(def)){
                return new LiteralValueContentElement(def);
            }

            return null;
        }
    }



    public class LiteralValueContentElement : ContentElement {


        LogicLiteralValue literalValue;



        public LiteralValueContentElement(object def){
            this.literalValue = new LogicLiteralValue(def);
        }



        /// <summary>
        /// Converts the literal to text in the chunk's logic context and appends it.
        /// </summary>
        public override void EvaluateInChunk(StoryChunk chunk){
            chunk.AppendString(this.literalValue.EvaluateAsStringInContext(chunk.logicContext));
        }
    }



    public class ArrayContentElement : ContentElement {


        public List<object> contentList;



        /// <summary>
        /// Children that fail to parse are dropped. An error is logged unless the entry is a
        /// dictionary marked debugOnlyOption, which is skipped silently.
        /// </summary>
        public ArrayContentElement(List<object> def){
            this.contentList = new List<object>();

            foreach(object d in def){
                ContentElement element = ContentElement.CreateWithDefinition(d);
                if(element != null){
                    this.contentList.Add(element);
                    continue;
                }

                bool isDebug = false;
                if(d is Dictionary<string, object>){
                    Dictionary<string, object> dd = d as Dictionary<string, object>;
                    if(dd.ContainsKey("debugOnlyOption")){
                        isDebug = true;
                    }
                }

                if(isDebug == false){
                    UnityEngine.Debug.LogError("Error: Unsupported content: " + d);
                }
            }
        }



        /// <summary>
        /// Stops after the first child that sets ShouldBreakForDivert, so content after a divert is
        /// not evaluated. The flag is left set for the caller.
        /// </summary>
        public override void EvaluateInChunk(StoryChunk chunk){
            foreach(ContentElement element in this.contentList){
                element.EvaluateInChunk(chunk);

                if(chunk.ShouldBreakForDivert){
                    break;
                }
            }
        }
    }



    public class OptionContentElement : ContentElement {


        public string title;
        public string linkPath;
        public Dictionary<string, object> userInfo;
        public LogicFunction condition;



        /// <summary>
        /// Every key other than option and linkPath, condition included, is copied into userInfo,
        /// which stays null if there are none.
        /// </summary>
        public OptionContentElement(IDictionary<string, object> def){
            foreach(KeyValuePair<string, object> kvp in def){
                if(kvp.Key == "option"){
                    this.title = kvp.Value as string;
                } else if(kvp.Key == "linkPath"){
                    this.linkPath = kvp.Value as string;
                } else {
                    if(this.userInfo == null){
                        this.userInfo = new Dictionary<string, object>();
                    }
                    this.userInfo.Add(kvp.Key, kvp.Value);
                }
            }

            object cond = null;
            // A condition that is not a dictionary is ignored, so the option is always shown.
            if(def.TryGetValue("condition", out cond)){
                if(cond is Dictionary<string, object>){
                    this.condition = LogicFunction.CreateFunctionWithDefinition(cond as Dictionary<string, object>);
                }
            }
        }


        /// <summary>
        /// Without a condition the option is always added, and a false condition drops it. The
        /// option shares this element's userInfo dictionary instead of copying it.
        /// </summary>
        public override void EvaluateInChunk(StoryChunk chunk){
            bool valid = true;

            if(this.condition != null){
                valid = this.condition.EvaluateAsBoolInContext(chunk.logicContext);
            }

            if(valid){
                StoryOption option = new StoryOption(this.title, this.linkPath);
                option.userInfo = this.userInfo;
                chunk.AppendOption(option);
            }
        }
    }



    public class DivertContentElement : ContentElement {


        string destinationPath;



        /// <summary>
        /// A non-string divert value leaves the path null.
        /// </summary>
        public DivertContentElement(IDictionary<string, object> def){
            this.destinationPath = def["divert"] as string;
        }


        /// <summary>
        /// Resolves the path through the chunk, sets the break flag, then moves the chunk to the
        /// stitch's FirstStitch rather than to the stitch itself.
        /// </summary>
        public override void EvaluateInChunk(StoryChunk chunk){
            BaseStitch stitch = chunk.FindStitch(this.destinationPath);
            if(stitch != null){
                chunk.ShouldBreakForDivert = true;
                chunk.SetStitch(stitch.FirstStitch);
            } else {
                // An unknown destination leaves the chunk at its stitch, and no break flag is set.
                UnityEngine.Debug.LogError("Divert stitch not found: " + this.destinationPath);
            }
        }
    }
}
