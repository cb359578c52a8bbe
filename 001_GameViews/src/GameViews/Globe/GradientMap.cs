/*
 * Keeps an ordered stack of gradient texture layers, each keyed by a usage name, and blends them
 * bottom to top into one composite texture. Shaders sample that composite by usage column and
 * time-of-day row. Replacing or removing a layer flags the old one as dying, so it fades to zero
 * alongside any replacement instead of vanishing at once. Each frame Update advances every layer's
 * opacity, drops dying layers that have reached zero, and rebuilds the composite only after
 * something changed. Position in the list follows prioritisedLayerUsageNames, and the default
 * layer added in Awake always sits at the bottom.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GameViews.Globe {
    
    public class GradientMap : MonoBehaviour, IGradientMap {
        //
        // Data classes
        //
        
        class InternalLayerInfo {
            public InternalLayerInfo(GradientLayerInfo layerInfo, GradientMap owner) {
                this.userLayerInfo = layerInfo;
                this.owner = owner;
            }
            
            public GradientLayerInfo userLayerInfo;
            
            /// <summary>
            /// Starts at zero, so a new layer fades in from nothing over its blend time; with a
            /// blend time of 0 it jumps to full on the first Update.
            /// </summary>
            public float currentOpacity = 0.0f;
            public bool  isDying = false;
            public float dyingFadeTime = 0.0f;
            
            /// <summary>
            /// Returns true while opacity is still moving, so the composite is rebuilt. The fade
            /// time left counts down, so the opacity reaches its target as it runs out.
            /// </summary>
            public bool Update(float deltaTime) {
                float desiredOpacity = isDying ? 0.0f : userLayerInfo.desiredOpacity;
                if(currentOpacity != desiredOpacity) {
                    
                    float fadeTime = isDying ? dyingFadeTime : userLayerInfo.desiredOpacityBlendTime;
                    
                    if(fadeTime > 0.0f) {
                        // Lerping by deltaTime over the time left makes the fade linear. For
                        // example, going from 0 to 1 over 0.5 s at 0.1 s frames gives 0.2, 0.4,
                        // 0.6, 0.8 and then 1.0, where the fraction clamps to 1.
                        currentOpacity = Mathf.Lerp(currentOpacity, desiredOpacity, Mathf.Clamp(deltaTime / fadeTime, 0.0f, 1.0f));
                        fadeTime = Mathf.Max(0.0f, fadeTime - deltaTime);
                        // Writes the remaining time back into the caller's GradientLayerInfo,
                        // because it is a shared reference. After a fade completes, its
                        // desiredOpacityBlendTime reads 0.
                        if(isDying) dyingFadeTime = fadeTime; else userLayerInfo.desiredOpacityBlendTime = fadeTime;
                    } else {
                        currentOpacity = desiredOpacity;
                    }
                    
                    // Also returned on the frame that snaps to the target, so a zero-time change
                    // still triggers a rebuild.
                    return true;
                }
                
                return false;
            }
            
            public Texture2D GetAssociatedGradientMap() {
                if(cachedGradientMap != null) {
                    return cachedGradientMap;
                } else {
                    // Resolves the texture by name from the owner's base list on each call; it
                    // gives null when no entry matches.
                    return owner.FindBaseGradientMapWithName(userLayerInfo.gradientMapName);
                }
            }
            
            private Texture2D cachedGradientMap = null;
            private GradientMap owner;
        }
        
        
        // Public interface
        public int numUsageTypes {
            get {
                // With the four UsageType values, each usage gets a quarter of the texture width.
                return System.Enum.GetValues(typeof(UsageType)).Length;
            }
        }
        
        public Texture currentGradient {
            get {
                // Builds the composite lazily if it is read before the first Update has run.
                if(combinedGradient == null) {
                    UpdateCompositeGradientMap();
                }
                return combinedGradient;
            }
        }
        
        
        public string defaultGradientMapName = "default";
        
        /// <summary>
        /// The default layer goes through the "no current layer" path of AddLayer and lands at
        /// index 0. Its zero blend time makes it reach full opacity on the first Update.
        /// </summary>
        public void Awake() {
            // add default gradient
            GradientLayerInfo gradientLayerInfo = new GradientLayerInfo();
            gradientLayerInfo.gradientMapName = defaultGradientMapName;
            gradientLayerInfo.desiredOpacity = 1.0f;
            gradientLayerInfo.desiredOpacityBlendTime = 0.0f;
            gradientLayerInfo.layerUsageName = defaultGradientMapLayerName;
            AddLayer(gradientLayerInfo);
        }
        
        public struct Range {
            /// <summary>
            /// A span of texture coordinates inside the composite gradient: the x range covers one
            /// usage column, and min and max share one y row.
            /// </summary>
            public Vector2 texCoordMin;
            public Vector2 texCoordMax;
        }
        
        public Range RangeForUsage(UsageType type, float timeOfDay) {
            Range range;
            
            range.texCoordMin = new Vector2();
            range.texCoordMax = new Vector2();
            
            float gradientWidth = 1.0f / numUsageTypes;
            int index = (int)type;
            
            Texture grad = currentGradient;
            // With no composite texture, both corners stay at (0,0).
            if(grad != null ) {
                float halfWidth = 0.5f / grad.width;
                float halfHeight = 0.5f / grad.height;
                // Mathf.Lerp clamps timeOfDay to 0..1, and the half-texel inset keeps the lookup
                // on texel centres.
                float heightLookup = Mathf.Lerp(halfHeight, 1.0f - halfHeight, timeOfDay);
                
                // Example: Sea (index 2) on a 64-texel-wide texture gives 0.5 + 0.0078 to 0.75 -
                // 0.0078. This keeps sampling inside the column so neighbouring gradients do not
                // bleed in.
                range.texCoordMin.x = (gradientWidth * index) + halfWidth;
                range.texCoordMax.x = gradientWidth * (index+1) - halfWidth;
                
                range.texCoordMin.y = heightLookup;
                range.texCoordMax.y = heightLookup;
            }
            
            return range;
        }
        
        public GradientLayerInfo GetLayerInfoForUsage(string layerUsageName) {
            int layerIndex = FindCurrentLayerIndexForUsageType(layerUsageName);
            // FindCurrentLayerIndexForUsageType returns Count for "not found", and dying layers
            // are never matched.
            if(layerIndex != layerInfos.Count) {
                return layerInfos[layerIndex].userLayerInfo;
            }
            return null;
        }
        
        public string GradientNameForUsage(string layerUsageName) {
            GradientLayerInfo layerInfo = GetLayerInfoForUsage(layerUsageName);
            return layerInfo != null ? layerInfo.gradientMapName : null;
        }
        
        public bool AddLayer(GradientLayerInfo layerInfo) {
            // The result reports whether a live layer with this usage already existed, not whether
            // anything actually changed.
            bool changedCurrentLayer = false;
            
            InternalLayerInfo newInternalLayer = new InternalLayerInfo(layerInfo, this);
            
            int currentLayerIndex = FindCurrentLayerIndexForUsageType(layerInfo.layerUsageName);
            if(currentLayerIndex != layerInfos.Count) {
                // we have a current layer with an identical usage
                changedCurrentLayer = true; 
                // When the new info is equivalent to the live one, the new wrapper is discarded
                // and the method still returns true.
                if(!AreLayerInfosEquiv(layerInfo, layerInfos[currentLayerIndex].userLayerInfo)) {
                    // if the new info is different
                    // move the current one to the "dying" state
                    layerInfos[currentLayerIndex].isDying = true;
                    // The old layer fades out over the new layer's blend time, so the two
                    // crossfade in step.
                    layerInfos[currentLayerIndex].dyingFadeTime = layerInfo.desiredOpacityBlendTime;
                    // Inserting at the old index puts the new layer just below the dying one,
                    // which then fades away on top of it.
                    layerInfos.Insert(currentLayerIndex, newInternalLayer);
                    MarkCompositeGradientMapDirty();
                }
                // otherwise do nothing, as there is no change
            } else {
                // no current layer of this type
                int layerIndex = CalculateUsageTypeLayerInsertLocation(layerInfo.layerUsageName);
                layerInfos.Insert(layerIndex, newInternalLayer);
                MarkCompositeGradientMapDirty();
            }
            return changedCurrentLayer;
        }
        
        public bool RemoveLayerWithUsage(string layerUsageName, float fadeTime) {
            bool hasLayerForUsage = false;
            
            int currentLayerIndex = FindCurrentLayerIndexForUsageType(layerUsageName);
            if(currentLayerIndex != layerInfos.Count) {
                hasLayerForUsage = true;
                // we have a current layer with this usage
                // move it to "dying" state
                layerInfos[currentLayerIndex].isDying = true;
                // Removal is deferred. With a fadeTime of 0, the next Update snaps the opacity to
                // zero and removes the layer in the same pass.
                layerInfos[currentLayerIndex].dyingFadeTime = fadeTime;
            }
            return hasLayerForUsage;
        }
        
        public string GetCurrentGradientNameForUsageLayer(string layerUsageName) {
            int currentLayerIndex = FindCurrentLayerIndexForUsageType(layerUsageName);
            if(currentLayerIndex != layerInfos.Count) {
                InternalLayerInfo currentLayer = layerInfos[currentLayerIndex];
                return currentLayer.userLayerInfo.gradientMapName;
            }
            // Returns an empty string when not found, whereas GradientNameForUsage returns null.
            return string.Empty;
        }
        
        public void SetOpacityOfLayer(string layerUsageName, float opacity, float fadeTime) {
            int layerIndex = FindCurrentLayerIndexForUsageType(layerUsageName);
            // A live layer with this usage must exist; otherwise the index equals Count and the
            // list indexer throws.
            InternalLayerInfo layerInfo = layerInfos[layerIndex];
            
            // Changes the shared info in place; Update then fades toward the new opacity over
            // fadeTime.
            layerInfo.userLayerInfo.desiredOpacity = opacity;
            layerInfo.userLayerInfo.desiredOpacityBlendTime = fadeTime;
        }
        
        public void Update() {
            // Opacities are advanced before the rebuild so this frame's composite reflects them.
            UpdateLayerInfos(Time.deltaTime);
            UpdateCompositeGradientMap();
        }
        
        //
        // Public struct for the editor, needs to be public so that the editor can access it and serializable to allow the editor to serialize it
        //
        
        [System.Serializable]
        public struct GradientMapEntry {
            public string name;
            public Texture2D gradientMap;
        }
        /// <summary>
        /// Filled in the editor. Lookup is a linear scan by name that takes the first match.
        /// </summary>
        public GradientMapEntry[] baseGradientMaps;
        
        /// <summary>
        /// The order of these values fixes each usage's column index in the gradient textures.
        /// </summary>
        public enum UsageType {
            Sky,
            Land,
            Sea,
            Landmark
        }
        
        public Texture2D FindBaseGradientMapWithName(string name) {
            foreach(GradientMapEntry entry in baseGradientMaps) {
                if(entry.name == name) {
                    return entry.gradientMap;
                }
            }
            return null;
        }
        
        // Internal details
        //
        
        private void UpdateLayerInfos(float deltaTime) {
            // Allocated only when something dies. Removal waits until after the loop, because
            // changing a List during foreach throws.
            IList<InternalLayerInfo> pendingRemoval = null;
            foreach(InternalLayerInfo layerInfo in layerInfos) {
                bool changed = layerInfo.Update(deltaTime);
                if(changed) {
                    MarkCompositeGradientMapDirty();
                }
                // invalid layers are those that are dying, and have finished fading
                if(layerInfo.isDying && layerInfo.currentOpacity == 0.0f) {
                    if(pendingRemoval == null) {
                        pendingRemoval = new List<InternalLayerInfo>();
                    }
                    pendingRemoval.Add(layerInfo);
                }
            }
            // remove these layers
            if(pendingRemoval != null) {
                foreach(InternalLayerInfo removalLayerInfo in pendingRemoval) {
                    layerInfos.Remove(removalLayerInfo);
                }
            }
        }
        
        private void UpdateCompositeGradientMap() {
            if(isCompositeGradientMapDirty) {
                if(layerInfos.Count > 0) {
                    // blend em all together, bottom to top, into one temporary
                    RenderTexture newRT;
                    
                    // Weights are built bottom to top in list order, using each layer's current
                    // opacity.
                    List<Utils.Texture.InputBlendTexture> textures = new List<Utils.Texture.InputBlendTexture>();
                    foreach(InternalLayerInfo layer in layerInfos) {
                        Utils.Texture.InputBlendTexture inputBlend = new Utils.Texture.InputBlendTexture();
                        inputBlend.blendWeight = layer.currentOpacity;
                        inputBlend.texture = layer.GetAssociatedGradientMap();
                        textures.Add(inputBlend);
                    }
                    
                    // The list is non-empty here, and the output size comes from the bottom
                    // layer's texture.
                    var firstTexture = textures.First().texture;
                    // we'll assume all the gradients are the same size
                    int width = firstTexture.width;
                    int height = firstTexture.height;
                    
                    RenderTexture existingRT = combinedGradient as RenderTexture;
                    // The existing render texture is reused only when its size matches; otherwise
                    // a new one is made.
                    if (existingRT == null || combinedGradient.width != width || combinedGradient.height != height) {
                        newRT = new RenderTexture(width, height, 0 /* no depth */);
                    } else {
                        newRT = existingRT;
                    }
                    
                    Utils.Texture.LayerTextures(textures.ToArray(), newRT);
                    combinedGradient = newRT;
                } else {
                    // With no layers at all, the default base texture is used directly, with no
                    // blending.
                    combinedGradient = FindBaseGradientMapWithName(defaultGradientMapName);
                }
                isCompositeGradientMapDirty = false;
            }
        }
        
        /// <summary>
        /// Gets priority -1 and insert index 0, so it always stays at the bottom.
        /// </summary>
        private string defaultGradientMapLayerName = "baseDefault";
        
        private List<InternalLayerInfo> layerInfos = new List<InternalLayerInfo>();
        
        private Texture combinedGradient = null;
        private bool isCompositeGradientMapDirty = true;
        
        /// <summary>
        /// Must be assigned before any non-default layer is added, because
        /// CalculatePriorityForUsageType reads its Length.
        /// </summary>
        public string[] prioritisedLayerUsageNames = null;
        
        /// <summary>
        /// Returns the first live layer with this usage, so there is at most one current layer per
        /// usage.
        /// </summary>
        private int FindCurrentLayerIndexForUsageType(string layerUsageType) {
            for(int i = 0; i < layerInfos.Count; i ++) {
                InternalLayerInfo layer = layerInfos[i];
                if(!layer.isDying && layer.userLayerInfo.layerUsageName == layerUsageType) {
                    return i;
                }
            }
            return layerInfos.Count; // "not found" value
        }
        
        private int CalculatePriorityForUsageType( string layerUsageType ) {
            if(layerUsageType == defaultGradientMapLayerName) {
                return -1; // always lowest
            }
            int priorityCount = prioritisedLayerUsageNames.Length;
            for(int i = 0; i < priorityCount; i ++) {
                if(layerUsageType == prioritisedLayerUsageNames[i]) {
                    // For example, with {"weather","event"} the priorities are: baseDefault -1,
                    // unlisted usages 0, weather 1, and event 2.
                    return i + 1; // priority levels are 1 to N, other items take priority level 0
                }
            }
            return 0; // default priority is "other"
        }
        
        private int CalculateUsageTypeLayerInsertLocation(string layerUsageType) {
            if(layerUsageType == defaultGradientMapLayerName) {
                return 0; // always the lowest priority
            }
            int insertPriority = CalculatePriorityForUsageType(layerUsageType);
            for(int i = 0; i < layerInfos.Count; i ++) {
                int currentLayerPriority = CalculatePriorityForUsageType(layerInfos[i].userLayerInfo.layerUsageName);
                // The new layer goes before the first layer of equal or higher priority. Given
                // [baseDefault, weather], an unlisted usage goes at index 1, and "event" goes at
                // the end.
                if(insertPriority <= currentLayerPriority) {
                    return i;
                }
            }
            return layerInfos.Count; // not inserting above any other layers, so place at the very end
        }
        
        private void MarkCompositeGradientMapDirty() {
            isCompositeGradientMapDirty = true;
        }
        
        /// <summary>
        /// Uses exact float equality. Update counts the stored blend time down, so once a fade has
        /// run, a fresh info with the same values and a nonzero blend time no longer matches and
        /// starts a crossfade.
        /// </summary>
        private bool AreLayerInfosEquiv(GradientLayerInfo lhs, GradientLayerInfo rhs) {
            bool equivalent = true;
            equivalent = equivalent && lhs.desiredOpacity == rhs.desiredOpacity;
            equivalent = equivalent && lhs.gradientMapName == rhs.gradientMapName;
            equivalent = equivalent && lhs.desiredOpacityBlendTime == rhs.desiredOpacityBlendTime;
            equivalent = equivalent && lhs.layerUsageName == rhs.layerUsageName;
            return equivalent;
        }
    }
}
